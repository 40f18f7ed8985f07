/*
 * Reads one command per line from standard input until Host.quit is set or input ends. Do maps the
 * first word to Host input calls, and most commands then run one frame. Print lists the current
 * widgets, then only the log and sound entries added since the last print; logShown and
 * soundsShown hold how many have already been printed.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

// The start: does the host's part of Unity. It builds the scenes, runs the frames and takes typed lines
// as the player's input; after each line it prints the screen, the log and the sounds.
static class Program
{
	static int logShown, soundsShown;

	static void Main(string[] args)
	{
		Directory.SetCurrentDirectory(AppContext.BaseDirectory);
		FM.appdatapath = AppContext.BaseDirectory;
		Scenes.Register();
		new GameServer("Block World", "Flat ground on this machine");
		// The first command-line argument names the scene to load; with none, "menü" is loaded.
		Host.Load(args.Length > 0 ? args[0] : "menü");
		Host.Frame();
		Print();
		string line;
		while (!Host.quit && (line = Console.ReadLine()) != null)
		{
			Do(line.Trim());
			Print();
		}
	}

	static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }
	static KeyCode Key(string name)
	{
		KeyCode key;
		if (!Enum.TryParse(name, true, out key))
			Console.WriteLine("unknown key: " + name);
		// For an unknown name TryParse leaves the default KeyCode value, so the command still runs
		// with that key after the message.
		return key;
	}

	static void Do(string line)
	{
		string[] words = line.Split(' ');
		// Everything after the first space, kept whole so button texts and typed text may contain
		// spaces.
		string rest = words.Length > 1 ? line.Substring(words[0].Length + 1) : string.Empty;
		float x;
		switch (words[0])
		{
			case "": Host.Frame(); break;
			case "show": break;
			case "wait": Host.Run(Number(rest)); break;
			case "click":
				// Exactly three words with a numeric second word click at a point, as in "click
				// 100 200". Anything else is button text, so "click Play 2" calls Click("Play 2").
				bool clicked = words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x) ? Host.ClickAt(x, Number(words[2])) : Host.Click(rest);
				if (!clicked)
					Console.WriteLine("(no button took the click)");
				break;
			// Field numbers in commands start at 1, so "type 1 abc" calls Type(0, "abc"). A
			// literal backslash-n in the text becomes a newline.
			case "type": Host.Type(int.Parse(words[1]) - 1, rest.Substring(words[1].Length).Trim().Replace("\\n", "\n")); Host.Frame(); break;
			case "slide": Host.Slide(int.Parse(words[1]) - 1, Number(words[2])); Host.Frame(); break;
			case "key": Host.Press(Key(rest)); Host.Frame(); break;
			case "hold": Host.Hold(Key(rest)); Host.Frame(); break;
			case "release": Host.Release(Key(rest)); Host.Frame(); break;
			case "point": Host.MoveMouse(Number(words[1]), Number(words[2])); Host.Frame(); break;
			case "look": Host.Look(Number(words[1]), Number(words[2])); Host.Frame(); break;
			case "scroll": Host.Scroll(Number(rest)); Host.Frame(); break;
			case "quit": Application.Quit(); Host.Frame(); break;
			default: Console.WriteLine("unknown line: " + line); break;
		}
	}

	static void Print()
	{
		Console.WriteLine("--- " + Host.scene + ", frame " + Host.frame + " ---");
		foreach (GUI.Widget w in Host.Widgets)
			Console.WriteLine(w);
		for (; logShown < Host.log.Count; logShown++)
			Console.WriteLine("log: " + Host.log[logShown]);
		for (; soundsShown < Host.sounds.Count; soundsShown++)
			Console.WriteLine("sound: " + Host.sounds[soundsShown]);
	}
}
