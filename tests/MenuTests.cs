/*
 * Runs the main menu scene through its screens by clicking widgets by their text, typing into text
 * fields by index and stepping frames. It then checks the shown texts, the scene that gets loaded
 * and the files written under FM.appdatapath. Each test starts from Play.Menu, which gives it a
 * fresh folder, so files from one test never reach another. Buttons with no text, such as quit and
 * back, are found as the only empty button and clicked one pixel inside their rectangle.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void IntroRunsItsTimeOrEndsOnAnyKey()
	{
		Play.Menu(intro: true);
		// After five seconds the intro is still the only widget; another 5.5 s ends it and starts
		// the menu music.
		Host.Run(5);
		Assert.Equal("Intro", Host.Widgets.Single().text);
		Host.Run(5.5f);
		Assert.True(Play.Shows("Singleplayer"));
		Assert.Contains("play Menu music at volume 1 (MainMenu)", Host.sounds);

		Play.Menu(intro: true);
		// A key ends the intro at once, without waiting out its time.
		Play.Key(KeyCode.Space);
		Host.Frame();
		Assert.True(Play.Shows("Singleplayer"));
	}

	[Fact]
	public void MainMenuLeadsToItsScreensAndQuits()
	{
		Play.Menu();
		Assert.True(Host.Click("Settings"));
		Assert.True(Play.Shows("Graphics quality: Fastest"));
		Host.Click("Back");
		Assert.True(Host.Click("Credits"));
		Assert.Contains(Host.Widgets, w => w.kind == "box" && w.text.StartsWith("Block World"));
		Host.Click("Back");
		Assert.True(Host.Click("Singleplayer"));
		Assert.True(Play.Shows("Create world"));
		Host.Click("Back");
		GUI.Widget quit = Host.Widgets.Single(w => w.kind == "button" && w.text == "");
		Host.ClickAt(quit.rect.x + 1, quit.rect.y + 1);
		Assert.True(Host.quit);
	}

	[Fact]
	public void SettingsAreSavedOnBack()
	{
		MainMenu menu = Play.Menu();
		Host.Click("Settings");
		// Clicking the quality button steps it on: Fastest becomes Fast, which is saved as LOD=1.
		Host.Click("Graphics quality: Fastest");
		Host.Click("Show 3D items: On");
		Host.Click("Grass: Off");
		Host.Click("Shadows: On");
		Host.Click("Full screen");
		Host.Click("Resolution");
		Host.Click("1024x768");
		// Sliders go by index: 0 is sight, 1 sound and 2 mouse sensitivity, as the saved keys
		// show. Sound 40 gives the menu's AudioSource a volume of 0.4.
		Host.Slide(0, 7);
		Host.Slide(1, 40);
		Host.Slide(2, 6);
		Host.Frame();
		Assert.Equal(0.4f, menu.GetComponent<AudioSource>().volume);
		Assert.True(Play.Shows("Graphics quality: Fast"));
		Host.Click("Back");
		string[] settings = File.ReadAllLines(FM.appdatapath + "/settings.txt");
		foreach (string option in new[] { "LOD=1", "show3dItems=false", "Show-Gras-Mode=1", "shadow=off", "Fullscreen=true", "width=1024", "height=768", "sight=7", "sound=40", "mouse_sensitivity=6" })
			Assert.Contains(option, settings);
	}

	[Fact]
	public void CreateWorldRefusesBadInputThenLoadsTheWorld()
	{
		Play.Menu();
		Host.Click("Singleplayer");
		Host.Click("Create world");
		// An empty name is checked before the seed; a seed that is not a number is refused next.
		Host.Click("Create");
		Assert.True(Play.Shows("Please enter a world name"));
		Host.Type(0, "Welt");
		Host.Type(1, "viele");
		Host.Frame();
		Host.Click("Create");
		Assert.True(Play.Shows("The seed must be a number"));
		Host.Type(1, "42");
		Host.Frame();
		Host.Click("Create");
		Host.Frame();
		Assert.Equal("game", Host.scene);
		Assert.Equal("42", File.ReadAllText(FM.appdatapath + "/Worlds/Welt/seed.WorldData").Trim());

		// Back in the menu, the name Welt now has a folder, so creating it again must be refused.
		Host.Load("menü");
		Host.Frame();
		Host.Click("Singleplayer");
		Host.Click("Create world");
		Host.Type(0, "Welt");
		Host.Type(1, "7");
		Host.Frame();
		Host.Click("Create");
		Assert.True(Play.Shows("A world with this name already exists"));
	}

	[Fact]
	public void WorldListLoadsAWorldAndDeletesOneAfterConfirmation()
	{
		Play.Menu();
		FM.SaveSeed(1, "Alt");
		FM.SaveSeed(2, "Neu");
		Host.Click("Singleplayer");
		// World names are shown with a newline before and after, so the whole label must match.
		Assert.True(Play.Shows("\nAlt\n") && Play.Shows("\nNeu\n"));
		Host.Click("Delete world");
		Host.Click("Alt");
		Assert.True(Play.Shows("Do you really want to delete this world?"));
		// No must keep the folder; only Yes deletes it.
		Host.Click("No");
		Assert.True(Directory.Exists(FM.appdatapath + "/Worlds/Alt"));
		Host.Click("Singleplayer");
		Host.Click("Delete world");
		Host.Click("Alt");
		Host.Click("Yes");
		Assert.False(Directory.Exists(FM.appdatapath + "/Worlds/Alt"));
		Host.Click("Singleplayer");
		Assert.False(Play.Shows("\nAlt\n"));
		Host.Click("Neu");
		Host.Frame();
		Assert.Equal("game", Host.scene);
		Assert.Equal("Neu", FM.currentworldname);
	}

	[Fact]
	public void LanguageChoiceSwitchesTheTextsAndIsKept()
	{
		Play.Menu();
		Host.Click("Settings");
		Host.Click("Language");
		Assert.True(Play.Shows("English") && Play.Shows("Deutsch"));
		Host.Click("Deutsch");
		Host.Click("Zurück");
		Assert.True(Play.Shows("Grafikqualität: Am schnellsten"));
		Assert.Contains("language=deutsch", File.ReadAllLines(FM.appdatapath + "/settings.txt"));
	}

	static void OpenServerList()
	{
		// Shift and S are held together for one frame to open the server list, and both are
		// released before the next frame.
		Host.Hold(KeyCode.LeftShift);
		Host.Hold(KeyCode.S);
		Host.Frame();
		Host.Release(KeyCode.LeftShift);
		Host.Release(KeyCode.S);
		Host.Frame();
	}

	[Fact]
	public void ServerListConnectsToAHostOnThisMachine()
	{
		Play.Menu();
		// The host is registered under the game type GoB-Server. Its button text carries the name,
		// a player count of 0 out of 32 and the comment.
		MasterServer.RegisterHost("GoB-Server", "Testserver", "Hallo");
		OpenServerList();
		Host.Click("Aktualisieren");
		Host.Click("Favoriten");
		Host.Click("Serverliste");
		Assert.True(Host.Click("Testserver [0 / 32] \nHallo"));
		Host.Frame();
		Assert.Equal("game", Host.scene);
		Assert.True(Network.isClient);

		Play.Menu();
		// Here the host list is asked for another game type, and the connection goes by the typed
		// address instead.
		MasterServer.RequestHostList("Other game");
		OpenServerList();
		Host.Click("Direkt verbinden");
		Host.Type(0, "localhost:25000");
		Host.Frame();
		Host.Click("Connect");
		Host.Frame();
		Assert.Equal("game", Host.scene);
		Assert.Contains("Founded Server!", Host.log);

		Host.Load("menü");
		OpenServerList();
		// In the server list the empty button goes back, and it must also end the client
		// connection.
		GUI.Widget back = Host.Widgets.Single(w => w.kind == "button" && w.text == "");
		Host.ClickAt(back.rect.x + 1, back.rect.y + 1);
		Assert.False(Network.isClient);
		Assert.True(Play.Shows("Singleplayer"));
	}
}
