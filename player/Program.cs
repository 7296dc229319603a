// The start: plays Unity's part for the game's scripts. It builds each scene in code (Scenes.cs), loads scene 0,
// runs frames and takes one command a line from standard input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Player
{
	public static void Main(string[] args)
	{
		Start(args);
		string line;
		while ((line = Console.ReadLine()) != null)
			if (!Do(line)) break;
	}

	// Sets the engine up from the options and loads the first scene.
	public static void Start(params string[] args)
	{
		string data = Path.Combine(Path.GetTempPath(), "game-data");
		int scene = 0;
		Prime31.FacebookCombo.Account = null;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--data") data = args[++i];
			else if (args[i] == "--lang") Application.systemLanguage = args[++i] == "ru" ? SystemLanguage.Russian : SystemLanguage.English;
			else if (args[i] == "--scene") scene = int.Parse(args[++i]);
			else if (args[i] == "--user") Prime31.FacebookCombo.Account = args[++i];
		}
		Gamedonia.Backend.GamedoniaBackend.Offline = args.Contains("--offline");
		EngineHost.Reset();
		Application.persistentDataPath = Path.GetFullPath(data);
		Application.temporaryCachePath = Path.Combine(Application.persistentDataPath, "cache");
		Directory.CreateDirectory(Application.temporaryCachePath);
		Scenes.Register();
		EngineHost.LoadScene(scene);
		EngineHost.Frame();
	}

	public static bool Do(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		Func<int, float> f = i => float.Parse(w[i], CultureInfo.InvariantCulture);
		switch (w[0])
		{
			case "quit":
				return false;
			case "wait":
				EngineHost.Run(f(1));
				break;
			case "touch":
				Input.Tap(f(1), f(2));
				Drain();
				break;
			case "swipe":
				Input.Swipe(f(1), f(2), f(3), f(4));
				Drain();
				break;
			case "key":
				Input.PressKey(KeyCode.Escape);
				Drain();
				break;
			case "focus":
				EngineHost.SendFocus(w[1] == "on");
				EngineHost.Frame();
				break;
			case "click":
				Click(line.Trim().Substring(6));
				break;
			case "show":
				Show();
				break;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
		}
		return true;
	}

	static void Drain()
	{
		while (Input.Pending > 0) EngineHost.Frame();
		EngineHost.Frame();
	}

	// Presses the active button or toggle of that name, as a tap on it would; the newest is in front.
	public static void Click(string name)
	{
		tk2dUIItem item = EngineHost.SceneObjects().Where(g => g.activeInHierarchy && g.name == name)
			.Select(g => g.GetComponent<tk2dUIItem>()).LastOrDefault(i => i != null);
		if (item == null)
			Console.WriteLine("no button " + name);
		else
			item.SimulateClick();
		EngineHost.Frame();
	}

	public static void Show()
	{
		foreach (GameObject go in EngineHost.SceneObjects().Where(g => g.transform.parent == null && g.activeInHierarchy))
			Show(go.transform, "");
	}
	static void Show(Transform t, string indent)
	{
		GameObject go = t.gameObject;
		string s = indent + go.name;
		UnityEngine.UI.Text text = go.GetComponent<UnityEngine.UI.Text>();
		if (text != null && text.enabled) s += " \"" + text.text + "\"";
		TextMesh mesh = go.GetComponent<TextMesh>();
		if (mesh != null) s += " \"" + mesh.text + "\"";
		tk2dBaseSprite sprite = go.GetComponent<tk2dBaseSprite>();
		if (sprite != null && sprite.SpriteName != null) s += " [" + sprite.SpriteName + "]";
		SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
		if (sr != null && sr.sprite != null && sr.enabled) s += " [" + sr.sprite.name + "]";
		UnityEngine.UI.Image image = go.GetComponent<UnityEngine.UI.Image>();
		if (image != null && image.sprite != null && image.enabled) s += " [" + image.sprite.name + "]";
		Animator anim = go.GetComponent<Animator>();
		if (anim != null) s += anim.State;
		Console.WriteLine(s + " @ " + (Vector2)t.position);
		foreach (Transform c in t)
			if (c.gameObject.activeSelf) Show(c, indent + "  ");
	}
}
