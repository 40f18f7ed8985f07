/*
 * Checks the game's rules and stored formats directly, calling FM, PlayerIO, ItemChest, Sign,
 * Entity, Language and Orientation without clicking through the GUI. Most tests load a world with
 * Play.World, then write data and read it back, or add and take items and check the amounts slot
 * by slot. The numbers in the asserts fix a stack limit of 99 for blocks, one tool per slot, 25
 * inventory slots and four chest slots.
 */
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests
{
	/// <summary>
	/// The state goes into AktuellerZustand, which the files write as the third field of
	/// id|amount|state.
	/// </summary>
	static ItemStack Stack(int id, int amount, int state = 0) { return new ItemStack { ItemId = id, Amount = amount, AktuellerZustand = state }; }

	// Sets a special block on the top block this far from the player and returns its script.
	static T Place<T>(byte id, float dx) where T : Object
	{
		// One above the top block is the first air cell, so the new block stands on the ground.
		Vector3 p = Play.Top(dx, 0) + new Vector3(0, 1, 0);
		Play.ChunkAt(p).SetBrick(id, p);
		// Two frames pass before the script is looked for; Single fails if there is none or more
		// than one.
		Host.Frame();
		Host.Frame();
		return Object.FindObjectsOfType<T>().Single();
	}

	[Fact]
	public void FilesReadBackWhatWasWritten()
	{
		Play.NewFolder();
		FM.SetOption("sight", "3");
		FM.SetOption("sound", "40");
		// Setting a key again replaces its value, and a key that was never set reads as an empty
		// string.
		FM.SetOption("sight", "7");
		Assert.Equal("7", FM.GetOption("sight"));
		Assert.Equal("40", FM.GetOption("sound"));
		Assert.Equal("", FM.GetOption("shadow"));

		FM.SaveSeed(-123, "W");
		Assert.Equal(-123, FM.LoadSeed("W"));

		// Slot i holds item i, amount 4i and state i mod 3, so all 25 slots differ.
		ItemStack[] inventory = Enumerable.Range(0, 25).Select(i => Stack(i, i * 4, i % 3)).ToArray();
		FM.saveInventory(inventory, "W");
		ItemStack[] back = FM.loadInventory("W");
		Assert.Equal(inventory.Select(s => s.ItemId + "|" + s.Amount + "|" + s.AktuellerZustand), back.Select(s => s.ItemId + "|" + s.Amount + "|" + s.AktuellerZustand));

		// With no saved position the result is (0, 300, 0); after a save, x and z come back but y
		// is still 300.
		Assert.Equal(new Vector3(0, 300, 0), FM.GetPlayerPos("W"));
		FM.SavePlayerPos(new Vector3(1.5f, -7, -2.25f), "W");
		Assert.Equal(new Vector3(1.5f, 300, -2.25f), FM.GetPlayerPos("W"));
	}

	[Fact]
	public void WorldObjectsReadBackWhatWasWritten()
	{
		Play.World();
		DayAndNight time = GameObject.Find("DayAndNightController").GetComponent<DayAndNight>();
		time.Stunden = 13;
		time.Minuten = 7.4f;
		FM.SaveTime(time, "Welt");
		// A world with no time file gives 5:55, and the saved 7.4 minutes come back as 7.
		FM.LoadTime(time, "Neu");
		Assert.Equal((5f, 55f), (time.Stunden, time.Minuten));
		FM.LoadTime(time, "Welt");
		Assert.Equal((13f, 7f), (time.Stunden, time.Minuten));

		ItemChest chest = Place<ItemChest>(13, -2);
		chest.OrientationOfChest = 2;
		chest.slots[1].ItemInSlot = Stack(257, 1, 7);
		FM.Save_Chest(chest, "Welt");
		chest.OrientationOfChest = 0;
		chest.slots[1].ItemInSlot = new ItemStack();
		FM.Load_Chest(chest, "Welt");
		Assert.Equal(2, chest.OrientationOfChest);
		Assert.Equal((257, 1, 7), (chest.slots[1].ItemInSlot.ItemId, chest.slots[1].ItemInSlot.Amount, chest.slots[1].ItemInSlot.AktuellerZustand));

		Sign sign = Place<Sign>(15, 2);
		sign.MyOrientation = 3;
		sign.SignFrontText = "Hallo\nWelt";
		sign.SignBackText = "hinten";
		FM.Save_Sign(sign, "Welt");
		sign.MyOrientation = 0;
		sign.SignFrontText = sign.SignBackText = "";
		FM.Load_Sign(sign, "Welt");
		Assert.Equal((3, "Hallo\nWelt", "hinten"), (sign.MyOrientation, sign.SignFrontText, sign.SignBackText));

		Chunk chunk = Play.ChunkAt(Play.Player.transform.position);
		// A chunk that was never saved loads as null.
		Assert.Null(FM.LoadChunkMap(Chunk.chunks.First(c => c != chunk), "Welt"));
		chunk.map[3, 1, 5] = 7;
		// SaveChunkMap is an iterator, so nothing runs until MoveNext; by the time that returns,
		// the file can be read back.
		IEnumerator save = FM.SaveChunkMap(chunk, "Welt");
		save.MoveNext();
		Assert.Equal(chunk.map, FM.LoadChunkMap(chunk, "Welt"));
		string file = FM.appdatapath + "/Worlds/Welt/Chunks/" + chunk.name + ".ChunkDat";
		Assert.Equal(chunk.map, FM.StringToMap(File.ReadAllText(file)));
	}

	[Fact]
	public void InventoryStacksBlocksKeepsToolsApartAndTakesOnlyWhatIsThere()
	{
		PlayerIO io = Play.World();
		Assert.True(io.AddItemToInventory(4, 150));
		Assert.True(io.AddItemToInventory(4, 60));
		// 150 of item 4 go in as 99 and 51. The 60 then fill slot 1 to 99 and put the last 12 in
		// slot 2.
		Assert.Equal(new[] { 99, 99, 12 }, io.Inventory.Take(3).Select(s => s.Amount));
		Assert.True(io.AddItemToInventory(257, 2));
		Assert.True(io.AddItemToInventory(258, 1));
		Assert.True(io.AddItemToInventory(260, 1));
		Assert.Equal(new[] { 257, 257, 258, 260 }, io.Inventory.Skip(3).Take(4).Select(s => s.ItemId));
		Assert.All(io.Inventory.Skip(3).Take(4), s => Assert.Equal(1, s.Amount));
		// Seven slots are in use, so 18 stacks of 99 fill the other 18 and any further add fails.
		Assert.True(io.AddItemToInventory(1, 18 * 99));
		Assert.False(io.AddItemToInventory(2, 1));
		// Slot 2 has room for 87, so 88 is refused whole and slot 2 keeps its 12.
		Assert.False(io.AddItemToInventory(4, 88));
		Assert.Equal(12, io.Inventory[2].Amount);

		Assert.False(io.RemoveItemFromInventory(4, 211));
		Assert.True(io.InventoryHasItem(4, 210));
		// Taking 150 of the 210 empties slot 0 (99) and takes 51 from slot 1, leaving 48. Taking
		// those 48 then clears slot 1 to id 0.
		Assert.True(io.RemoveItemFromInventory(4, 150));
		Assert.Equal(new[] { 0, 48, 12 }, io.Inventory.Take(3).Select(s => s.Amount));
		Assert.True(io.RemoveItemFromInventory(4, 48));
		Assert.Equal(new[] { 0, 0, 4 }, io.Inventory.Take(3).Select(s => s.ItemId));
		Assert.True(io.InventoryHasItem(4, 12));
		Assert.False(io.InventoryHasItem(4, 13));
	}

	[Fact]
	public void ChestStacksTheSameBlockButNoToolsAndRefusesWhenFull()
	{
		Play.World();
		ItemChest chest = Place<ItemChest>(13, -2);
		// The same block joins the first stack (5 + 5 = 10), each tool takes a slot of its own,
		// and once all four slots are used a new item is refused.
		Assert.True(chest.AddItem(Stack(4, 5)));
		Assert.True(chest.AddItem(Stack(4, 5)));
		Assert.True(chest.AddItem(Stack(257, 1)));
		Assert.True(chest.AddItem(Stack(257, 1)));
		Assert.True(chest.AddItem(Stack(1, 1)));
		Assert.False(chest.AddItem(Stack(2, 1)));
		Assert.Equal(new[] { 4, 257, 257, 1 }, chest.slots.Select(s => s.ItemInSlot.ItemId));
		Assert.Equal(10, chest.slots[0].ItemInSlot.Amount);
	}

	[Fact]
	public void EntitiesHaveTheLifeOfTheirType()
	{
		Play.World();
		Entity bunny = GameObject.Find("Hase").GetComponent<Entity>();
		Assert.Equal(5, bunny.Leben);
		// Life by EntityType index 0 to 7; the first value matches the 5 the bunny starts with.
		int[] life = { 5, 15, 20, 15, 50, 150, 150, 100 };
		for (int i = 0; i < life.Length; i++)
		{
			bunny.EntityTyp = (Entity.EntityType)i;
			bunny.SetMaxLife();
			Assert.Equal(life[i], bunny.Leben);
		}
	}

	[Fact]
	public void LanguagesLoadOrFallBack()
	{
		Play.NewFolder();
		Assert.True(Language.LoadLanguage("english"));
		// An unknown language returns false and leaves the English already loaded in place.
		Assert.False(Language.LoadLanguage("klingonisch"));
		Assert.Equal("Singleplayer", Language.GetText("singleplayer_button"));
		Assert.Equal("", Language.GetText("no_such_text"));
		Assert.Equal("Einzelspieler", Language.GetText("deutsch", "singleplayer_button"));

		// An unknown language saved in the options is replaced by english once the menu has run
		// past its intro.
		FM.SetOption("language", "klingonisch");
		Language.isLoaded = false;
		Host.Load("menü");
		Host.Frame();
		Play.Key(KeyCode.Space);
		Host.Frame();
		Assert.Equal("english", FM.GetOption("language"));
		Assert.True(Play.Shows("Singleplayer"));

		Play.NewFolder();
		FM.SaveSeed(42, "Welt");
		FM.currentworldname = "Welt";
		// In a fresh folder with no language option, the game scene names item 0 Stein.
		Host.Load("game");
		Assert.Equal("Stein", Camera.main.GetComponent<PlayerIO>().Items[0].ItemName);
	}

	[Fact]
	public void TheSeedMakesTheLand()
	{
		Vector3 p = Play.World("Welt", 42).transform.position;
		byte[,,] first = Play.ChunkAt(p).map;
		// Each World call makes a new folder, so the same seed must build the same chunk again and
		// another seed a different one.
		Play.World("Welt", 42);
		Assert.Equal(first, Play.ChunkAt(p).map);
		Play.World("Welt", 7);
		Assert.NotEqual(first, Play.ChunkAt(p).map);
	}

	[Fact]
	public void OrientationIsTheNearestQuarterTurnAndSignsCutTheirText()
	{
		// Each angle goes to the nearest quarter turn, numbered 1 to 4 from 0°: 100 is nearest 90
		// and gives 2, -80 is 280 and gives 4, and -190 is 170 and gives 3.
		Assert.Equal(new[] { 1, 2, 3, 4, 1, 4, 3 }, new[] { 0f, 100, 170, 280, 350, -80, -190 }.Select(Orientation.FloatToOrientation));
		// 260 gives 4, and OrientationToFloat takes the number one lower: 3 maps to 270.
		Assert.Equal(270f, Orientation.OrientationToFloat(Orientation.FloatToOrientation(260) - 1));

		Sign sign = new GameObject("Schild").AddComponent<Sign>();
		// The first line is cut to 15 characters and only four lines are kept, while a short text
		// passes unchanged.
		Assert.Equal("abcdefghijklmno\n2\n3\n4", sign.CheckText("abcdefghijklmnopqrstuvwxyz\n2\n3\n4\n5"));
		Assert.Equal("kurz", sign.CheckText("kurz"));
	}
}
