using System;
using System.IO;
using System.Linq;
using UnityEngine;

// Starts the player on a fresh data folder, as `dotnet run --project player` would, and keeps what it prints.
public abstract class Play : IDisposable
{
	protected readonly string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	protected readonly StringWriter Log = new StringWriter();

	protected void Start(params string[] args)
	{
		Debug.Out = Log;
		Player.Start(new[] { "--data", Data }.Concat(args).ToArray());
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
		return EngineHost.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
	}

	public void Dispose()
	{
		Debug.Out = Console.Out;
		if (Directory.Exists(Data)) Directory.Delete(Data, true);
	}
}
