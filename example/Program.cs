// The engine's part, and no more: builds the scene that the game expects, runs frames with the
// scripted input, and prints the text on the screen whenever it changes.
//
//   dotnet run --project example -- FRAMES [SCRIPT]
//   dotnet run --project example -- effects SCRIPT    (the battle effect components: Effects.cs)
//
// A script line is "FRAME ACTION ...": "key NAME" presses a key for one frame, "hold NAME" and
// "release NAME" press and let go, "tap X Y" touches the game screen (960 by 640, y down) for
// six frames, as long as a finger rests on a tap. Lines starting with # are comments. The saved
// data live in GAME_DATA_DIR (default: game-data in the temporary folder); remove it for a first
// start.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		if (args.Length > 1 && args[0] == "effects")
		{
			foreach (var line in Effects.Run(File.ReadAllLines(args[1]))) Console.WriteLine(line);
			return 0;
		}
		int frames = args.Length > 0 ? int.Parse(args[0]) : 300;
		var script = args.Length > 1 ? File.ReadAllLines(args[1]) : new string[0];
		foreach (var (frame, text) in Host.Run(frames, script))
		{
			Console.WriteLine($"--- frame {frame}" + (text == null ? ": quit" : ""));
			if (!string.IsNullOrEmpty(text)) Console.WriteLine(text);
		}
		return 0;
	}
}

/// <summary>Runs the game frame by frame and reports each screen whose text changed.</summary>
public static class Host
{
	/// <summary>Where the game fetches its external data from (gameSystem.Download.cs).</summary>
	public const string DownloadAddress = "https://downloads.example/";

	/// <summary>The frame and the screen's text, each time it changes; a null text when the game quit.</summary>
	public static IEnumerable<(int frame, string text)> Run(int frames, IEnumerable<string> script)
	{
		var steps = new List<(int frame, string[] words)>();
		foreach (var raw in script)
		{
			var line = raw.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			steps.Add((int.Parse(words[0]), words));
		}

		// The download server that the game's fixed address names is the stand-in on this
		// machine, unless WWW_REDIRECT points it elsewhere.
		DownloadServer server = null;
		if (Environment.GetEnvironmentVariable("WWW_REDIRECT") == null)
		{
			server = new DownloadServer(DownloadServer.DefaultFolder);
			WWW.redirect[DownloadAddress] = server.Url;
		}
		try
		{
			Engine.Reset();
			Scene.Build();
			string last = null;
			var releases = new List<(int frame, Action act)>();
			for (int f = 0; f < frames; f++)
			{
				foreach (var (frame, w) in steps)
					if (frame == f) Apply(w, f, releases);
				foreach (var r in releases.FindAll(r => r.frame == f)) r.act();
				Engine.Frame();
				var text = string.Join("\n", ScreenText.Lines());
				if (text != last) yield return (f, text);
				last = text;
				if (Application.isQuit) { yield return (f, null); yield break; }
			}
		}
		finally { server?.Dispose(); }
	}

	static void Apply(string[] w, int f, List<(int, Action)> releases)
	{
		switch (w[1])
		{
			case "key":
				var k = Enum.Parse<KeyCode>(w[2]);
				Input.SetKey(k, true);
				releases.Add((f + 1, () => Input.SetKey(k, false)));
				break;
			case "hold": Input.SetKey(Enum.Parse<KeyCode>(w[2]), true); break;
			case "release": Input.SetKey(Enum.Parse<KeyCode>(w[2]), false); break;
			case "tap":
				var pos = new Vector2(float.Parse(w[2]), Screen.height - float.Parse(w[3]));
				Input.SetTouch(0, pos, TouchPhase.Began);
				releases.Add((f + 6, () => Input.SetTouch(0, pos, TouchPhase.Ended)));
				break;
			default: throw new ArgumentException("unknown action: " + string.Join(" ", w));
		}
	}
}

/// <summary>The scene that the game finds: its camera, the light and the particle object.</summary>
public static class Scene
{
	public static GameObject Build()
	{
		var light = new GameObject("Directional light");
		light.AddComponent<Light>();
		var particle = new GameObject("Particle2");
		particle.AddComponent<ParticleScript2>();
		var main = new GameObject("Main Camera") { tag = "MainCamera" };
		main.AddComponent<Camera>();
		main.AddComponent<clear>();
		main.AddComponent<gameSystem>();
		return main;
	}
}
