using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Starts the player on a fresh data folder, as `dotnet run --project player` would, and keeps what it prints.
public abstract class Play : IDisposable
{
	// One folder for all tests of a run: the game keeps the cache path it first saw in a static field.
	protected static readonly string Data = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
	protected readonly StringWriter Log = new StringWriter();

	// A new process's game: its data folder empty (or kept), its singletons not yet made.
	protected void Fresh(bool keepData = false)
	{
		if (!keepData && Directory.Exists(Data)) Directory.Delete(Data, true);
		EngineHost.Reset();
		Debug.Out = Log;
		Application.persistentDataPath = Data;
		Application.temporaryCachePath = Path.Combine(Data, "cache");
		Directory.CreateDirectory(Application.temporaryCachePath);
		// Paths first: a type's static fields take them when it is first touched.
		foreach (Type t in typeof(ELNETROScenario).Assembly.GetTypes())
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (!f.IsLiteral && !f.IsInitOnly && (f.FieldType == t || f.Name == "_data" || f.Name == "_localStrings"))
					f.SetValue(null, null);
				// The objects kept across scenes mark themselves made.
				if (f.Name == "isCreated") f.SetValue(null, false);
			}
		DefineValues.targets = new Targets();
		// The store stand-in keeps its purchases in memory: a new process starts with none.
		typeof(Billing).GetField("nextPurchasePaid", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		((System.Collections.Generic.HashSet<string>)typeof(Billing).GetField("owned", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
	}

	protected void Start(params string[] args)
	{
		Fresh();
		TextWriter console = Console.Out;
		Console.SetOut(Log);
		try { Player.Start(new[] { "--data", Data }.Concat(args).ToArray()); }
		finally { Console.SetOut(console); }
	}

	// Runs player commands, one a line, and returns what they printed.
	protected string Do(params string[] commands)
	{
		int from = Log.GetStringBuilder().Length;
		TextWriter console = Console.Out;
		Console.SetOut(Log);
		try
		{
			foreach (string c in commands) Player.Do(c);
		}
		finally { Console.SetOut(console); }
		return Log.ToString().Substring(from);
	}

	protected static GameObject Find(string name)
	{
		return EngineHost.SceneObjects().LastOrDefault(g => g.name == name && g.activeInHierarchy);
	}

	public void Dispose()
	{
		Debug.Out = Console.Out;
	}
}
