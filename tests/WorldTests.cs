/*
 * Plays whole-world behaviour: saving on the way to the menu and on quit, the day clock and the
 * sun, settings read when a world loads, screenshots, mouse look, animals and a client joining a
 * GameServer. Host.Run advances time in frames of the 0.05 s that Play.NewFolder sets. The clock
 * moves one game minute for each second, so 10 s take a fresh 5:55 world past 6:00.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests
{
	static DayAndNight Clock { get { return GameObject.Find("DayAndNightController").GetComponent<DayAndNight>(); } }

	[Fact]
	public void TheWorldIsSavedOnTheWayToTheMenuAndLoadedAgain()
	{
		PlayerIO io = Play.World();
		Assert.Equal(5, Clock.Stunden);
		Vector3 block = Play.Top(-1, 0);
		Play.Aim(block + new Vector3(0, 0.5f, 0));
		// Holding the left button for 1.1 s breaks the block next to the player.
		Play.HoldMouse(0, 1.1f);
		Play.Player.transform.position += new Vector3(-3, 0, 0);
		io.AddItemToInventory(4, 3);
		// Deleting the inventory file means that finding the items later proves it was written
		// again on the way to the menu.
		File.Delete(FM.appdatapath + "/Worlds/Welt/Inventory.data");
		Host.Run(10);
		Vector3 position = Play.Player.transform.position;
		Play.Key(KeyCode.Escape);
		Assert.True(Play.Shows("Close menu"));
		Host.Click("Close menu");
		Assert.False(Play.Shows("Close menu"));
		Play.Key(KeyCode.Escape);
		Host.Click("Back to main menu");
		Assert.Equal("menü", Host.scene);
		// The saved time starts with 6: because ten seconds passed from 5:55.
		Assert.StartsWith("6:", File.ReadAllText(FM.appdatapath + "/Worlds/Welt/time.WorldData"));

		Host.Click("Singleplayer");
		Host.Click("Welt");
		Host.Frame();
		Play.Until(() => PlayerIO.currentPlayerIO.Loaded);
		// The broken block, the items, the x position and the hour must all come back from the
		// files.
		Assert.Equal(0, Play.Block(block));
		Assert.True(PlayerIO.currentPlayerIO.InventoryHasItem(4, 3));
		Assert.Equal(position.x, Play.Player.transform.position.x, 2);
		Assert.Equal(6, Clock.Stunden);
	}

	[Fact]
	public void EscapeMenuPausesTheFireAndQuitsSavingTheInventory()
	{
		PlayerIO io = Play.World();
		io.AddItemToInventory(4, 7);
		File.Delete(FM.appdatapath + "/Worlds/Welt/Inventory.data");
		Play.ChunkAt(Play.Top(-2, 0)).SetBrick(12, Play.Top(-2, 0) + Vector3.up);
		Play.Key(KeyCode.Escape);
		// The escape menu stops the fire's particle system, the only one in the scene.
		Assert.False(Object.FindObjectsOfType<ParticleSystem>().Single().isPlaying);
		Host.Click("Quit game");
		Assert.True(Host.quit);
		Assert.Equal("4|7|0", File.ReadAllLines(FM.appdatapath + "/Worlds/Welt/Inventory.data")[0]);
	}

	[Fact]
	public void DayTurnsTheLightAndBirdsSingAsTheSettingsSay()
	{
		Play.NewFolder();
		FM.SetOption("sound", "40");
		FM.SetOption("shadow", "off");
		Play.World(newFolder: false);
		Transform sun = GameObject.Find("Licht").transform;
		Assert.Equal(LightShadows.None, sun.GetComponent<Light>().shadows);
		Host.sounds.Clear();
		float minutes = Clock.Stunden * 60 + Clock.Minuten;
		Host.Run(7);
		// Sound 40 plays the bird at volume 0.4.
		Assert.Contains("one shot Bird 1 at volume 0.4 (AmbientSound)", Host.sounds);
		Assert.InRange(Clock.Stunden * 60 + Clock.Minuten - minutes, 6.9f, 7.1f);
		Clock.Stunden = 11;
		// One frame of 0.05 s moves 11:59.99 past noon, and at 12 the sun stands at 90° on x.
		Clock.Minuten = 59.99f;
		Host.Frame();
		Assert.Equal(12, Clock.Stunden);
		Assert.Equal(90, sun.eulerAngles.x, 0);
	}

	[Fact]
	public void F12TakesScreenshotsAndTheFpsAreShown()
	{
		Play.World();
		Play.Key(KeyCode.F12);
		Play.Key(KeyCode.F12);
		Assert.True(File.Exists(FM.appdatapath + "/Screenshots/Screenshot 1.png"));
		Assert.True(Play.Shows("FPS: 19"));
	}

	[Fact]
	public void TheMouseTurnsTheViewByTheSavedSensitivity()
	{
		Play.NewFolder();
		FM.SetOption("mouse_sensitivity", "6");
		Play.World(newFolder: false);
		float yaw = Play.Player.transform.eulerAngles.y;
		Host.Look(45, 0);
		Host.Frame();
		// With sensitivity 6, a look of 45 turns the player 90° about y.
		Assert.Equal(yaw + 90, Play.Player.transform.eulerAngles.y, 2);
	}

	[Fact]
	public void AnimalsTakeHitsHopAwayAndDropTheirMeat()
	{
		PlayerIO io = Play.World();
		GameObject bunny = GameObject.Find("Hase");
		bunny.transform.position = Play.Top(-2, 0) + new Vector3(0, 0.8f, 0);
		Host.Frame();
		Play.Aim(bunny.transform.position);
		Play.Key(KeyCode.Mouse0);
		// The first hit takes the bunny from 5 life to 4 and makes it hop: over ten frames it
		// rises more than 0.2 and ends over a block away.
		Assert.Equal(4, bunny.GetComponent<Entity>().Leben);
		Vector3 hit = bunny.transform.position;
		float highest = hit.y;
		for (int i = 0; i < 10; i++, Host.Frame())
			highest = Mathf.Max(highest, bunny.transform.position.y);
		Assert.True(highest > hit.y + 0.2f && Vector3.Distance(hit, bunny.transform.position) > 1);

		// With item 258 given, the next hit kills the bunny, which leaves a single dropped item
		// 259.
		io.AddItemToInventory(258, 1);
		bunny.transform.position = hit;
		Host.Frame();
		Play.Aim(bunny.transform.position);
		Play.Key(KeyCode.Mouse0);
		Assert.Null(GameObject.Find("Hase"));
		Assert.Equal(259, Object.FindObjectsOfType<DroppedItem>().Single().ItemInfo.ItemId);
	}

	static PlayerIO Join()
	{
		Play.Menu();
		FM.SetOption("sight", "3");
		// The client takes the last host listed under GoB-Server and runs 0.1 s to connect.
		MasterServer.RequestHostList("GoB-Server");
		Host.Frame();
		Network.Connect(MasterServer.PollHostList().Last());
		Host.Run(0.1f);
		return Play.Standing();
	}

	[Fact]
	public void AClientPlaysOnTheServersGroundAndGetsItsInventoryBack()
	{
		new GameServer("Server", string.Empty);
		Join().AddItemToInventory(4, 10);
		Assert.Contains("Player: hat den Server betreten!", Host.log);
		Assert.Contains("RPC to Server: SetInventorySlot(Player, 0, 4, 10)", Host.log);
		// On the server's ground the top block under the player is at y 20.5 and has id 3.
		Assert.Equal(new Vector3(0.5f, 20.5f, 0.5f), Play.Top(0.5f, 0.5f));
		Assert.Equal(3, Play.Block(Play.Top(0.5f, 0.5f)));

		// A second join gets the 10 items back from the server.
		Assert.Equal(10, Join().Inventory[0].Amount);
		Application.Quit();
		Host.Frame();
		Assert.Contains("Player: hat den Server verlassen!", Host.log);
	}

	[Fact]
	public void BlockDisplayStepsThroughTheBlockTextures()
	{
		Play.NewFolder();
		Host.Load("blockdisplay");
		Host.Frame();
		Assert.True(Play.Shows("1"));
		Host.Click("+");
		Host.Click("+");
		Host.Click("-");
		// The + and - clicks take the display from block 1 to block 2, which moves the cube's
		// texture offset on the block atlas.
		Assert.True(Play.Shows("2"));
		Material cube = GameObject.Find("Cube").GetComponent<MeshRenderer>().material;
		Assert.Equal(new Vector2(0.0625f, 0.9375f), cube.GetTextureOffset("_MainTex"));
		Assert.Equal("Block atlas", cube.mainTexture.name);
	}
}
