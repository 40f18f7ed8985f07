using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts the game's scenes as the start does, each test in a folder of its own.
public static class Play
{
	/// <summary>
	/// Tests share the game's static state, so they never run in parallel; scenes are registered
	/// before the first Host.Load.
	/// </summary>
	static Play() { Scenes.Register(); }

	public static string NewFolder()
	{
		// A fresh folder for each test keeps saved worlds and settings from carrying over; the
		// language files are read from it.
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir + "/language");
		foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "language")))
			File.Copy(file, Path.Combine(dir, "language", Path.GetFileName(file)));
		FM.appdatapath = dir;
		Language.isLoaded = false;
		Network.Disconnect();
		Screen.SetResolution(1280, 720, false);
		// 0.05 seconds a frame: Host.Run(1) runs about 20 frames.
		Time.deltaTime = 0.05f;
		Host.log.Clear();
		Host.sounds.Clear();
		return dir;
	}

	// The main menu, with or without its intro.
	public static MainMenu Menu(bool intro = false)
	{
		NewFolder();
		// Sets the menu's private Loaded flag; true skips the intro.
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
		// Seed and start only go to a new world, so reloading with newFolder false keeps what was
		// saved.
		if (!FM.HasSeedFile(name))
		{
			FM.SaveSeed(seed, name);
			FM.SavePlayerPos(new Vector3(8.5f, 80, 8.5f), name);
		}
		FM.currentworldname = name;
		Host.Load("game");
		Host.Frame();
		return Standing();
	}

	// Runs until the game has loaded and the player stands on the ground.
	public static PlayerIO Standing()
	{
		Until(() => PlayerIO.currentPlayerIO.Loaded && Player.GetComponent<CharacterController>().isGrounded);
		return PlayerIO.currentPlayerIO;
	}

	/// <summary>
	/// Stops silently after 400 frames, 20 seconds at 0.05; the caller's assertions catch a wait
	/// that never ended.
	/// </summary>
	public static void Until(Func<bool> done, int frames = 400)
	{
		for (int i = 0; i < frames && !done(); i++)
			Host.Frame();
	}

	public static GameObject Player { get { return GameObject.Find("PlayerObj"); } }
	public static bool Shows(string text) { return Host.Widgets.Any(w => w.text == text); }
	public static string Text(int field) { return Host.Widgets.Where(w => w.kind == "textfield").ElementAt(field).text; }

	// Turns the player and its camera so that the cross-hair is on this point.
	public static void Aim(Vector3 point)
	{
		Transform camera = Camera.main.transform;
		Vector3 d = point - camera.position;
		// Yaw from atan2(x, z), as 0 degrees faces +z; pitch is negated, as a positive x rotation
		// looks down.
		Player.transform.eulerAngles = new Vector3(0, (float)(Math.Atan2(d.x, d.z) * 180 / Math.PI), 0);
		camera.localEulerAngles = new Vector3((float)(-Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * 180 / Math.PI), 0, 0);
	}

	// The middle of the highest block of the column this far from the player.
	public static Vector3 Top(float dx = 0, float dz = 0)
	{
		Vector3 p = Player.transform.position + new Vector3(dx, 0, dz);
		// Scans down from 63.5, so blocks at 64 and above are never found.
		p = new Vector3(Mathf.FloorToInt(p.x) + 0.5f, 63.5f, Mathf.FloorToInt(p.z) + 0.5f);
		while (Block(p) == 0)
			p.y--;
		return p;
	}

	public static Chunk ChunkAt(Vector3 p)
	{
		// Chunks are 16 wide in x and z, placed at their lowest corner.
		return Chunk.chunks.First(c => c.transform.position.x <= p.x && p.x < c.transform.position.x + 16 && c.transform.position.z <= p.z && p.z < c.transform.position.z + 16);
	}
	public static byte Block(Vector3 p) { return ChunkAt(p).GetByte(p); }

	public static void HoldMouse(int button, float seconds)
	{
		// Mouse buttons follow Mouse0 in KeyCode order.
		Host.Hold(KeyCode.Mouse0 + button);
		Host.Run(seconds);
		Host.Release(KeyCode.Mouse0 + button);
		Host.Frame();
	}

	public static void Key(KeyCode key)
	{
		Host.Press(key);
		Host.Frame();
	}
}
