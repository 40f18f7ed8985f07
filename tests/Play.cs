using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts the game's scenes as the start does, each test in a folder of its own.
public static class Play
{
	static Play() { Scenes.Register(); }

	public static string NewFolder()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir + "/language");
		foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "language")))
			File.Copy(file, Path.Combine(dir, "language", Path.GetFileName(file)));
		FM.appdatapath = dir;
		Language.isLoaded = false;
		Network.Disconnect();
		Screen.SetResolution(1280, 720, false);
		Host.log.Clear();
		Host.sounds.Clear();
		return dir;
	}

	// The main menu, with or without its intro.
	public static MainMenu Menu(bool intro = false)
	{
		NewFolder();
		typeof(MainMenu).GetField("Loaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, !intro);
		Host.Load("menü");
		Host.Frame();
		return GameObject.Find("MainMenu").GetComponent<MainMenu>();
	}

	// A world of this seed, loaded in the game scene with the smallest view range, the player standing on it.
	public static PlayerIO World(string name = "Welt", int seed = 42, bool newFolder = true)
	{
		if (newFolder)
			NewFolder();
		Language.LoadLanguage("english");
		FM.SetOption("sight", "3");
		if (!FM.HasSeedFile(name))
			FM.SaveSeed(seed, name);
		FM.currentworldname = name;
		Host.Load("game");
		Until(() => PlayerIO.currentPlayerIO.Loaded && Player.GetComponent<CharacterController>().isGrounded);
		return PlayerIO.currentPlayerIO;
	}

	public static void Until(Func<bool> done, int frames = 400)
	{
		for (int i = 0; i < frames && !done(); i++)
			Host.Frame();
	}

	public static GameObject Player { get { return GameObject.Find("PlayerObj"); } }
	public static bool Shows(string text) { return Host.Widgets.Any(w => w.text == text); }
	public static string Text(int field) { return Host.Widgets.Where(w => w.kind == "textfield").ElementAt(field).text; }

	public static void Key(KeyCode key)
	{
		Host.Press(key);
		Host.Frame();
	}
}
