// Stand-in for the analytics service: reports each session start and event with its values.
using System;
using System.Collections.Generic;
using System.Linq;

public static class Analytics
{
	public static void StartSession(string apiKey)
	{
		Console.WriteLine("Analytics: session started with key " + apiKey);
	}

	public static void LogEvent(string eventName, Dictionary<string, string> values)
	{
		Console.WriteLine("Analytics: " + eventName + " " + string.Join(", ", values.Select(v => v.Key + "=" + v.Value)));
	}
}
