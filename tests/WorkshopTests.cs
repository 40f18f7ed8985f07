/*
 * Plays the crafting screen, chests and signs through the game scene. PlayerIO gives the items,
 * hotbar keys pick them, Play.Aim turns the view and the mouse keys place, use or break blocks.
 * PlaceWest puts a block two columns west of the player and returns where it stands, and the later
 * aims are offsets from that point. Chests and signs are checked again after leaving to the main
 * menu and loading the same folder with newFolder set to false.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorkshopTests
{
	static void OpenCrafting()
	{
		Play.Key(KeyCode.I);
		// With the inventory open, its only button without text opens crafting.
		GUI.Widget button = Host.Widgets.Single(w => w.kind == "button" && w.text == "");
		Host.ClickAt(button.rect.x + 1, button.rect.y + 1);
	}

	// Places the block of this slot on the ground two blocks west of the player (or south of that).
	static Vector3 PlaceWest(int slot, float dz = 0)
	{
		Vector3 at = Play.Top(-2, dz) + Vector3.up;
		// Alpha1 + slot picks that hotbar slot, so slot 0 is key 1.
		Play.Key(KeyCode.Alpha1 + slot);
		// Aiming half a block below puts the cross-hair on the top face of the block underneath,
		// which the right click then builds on.
		Play.Aim(at - new Vector3(0, 0.5f, 0));
		Play.Key(KeyCode.Mouse1);
		Host.Frame();
		return at;
	}

	[Fact]
	public void CraftingShowsTheRecipesOfThePlaceAndCrafts()
	{
		PlayerIO io = Play.World();
		OpenCrafting();
		Assert.True(Play.Shows("Crafting") && Play.Shows("Fire place"));
		// With no station near, the list shows Fire place but not Chest; next to the workbench it
		// is the other way round.
		Assert.False(Play.Shows("Chest"));
		Host.Click("Workbench");
		Assert.True(Play.Shows("Resources needed:\nWood x4"));
		// While the wood is missing, Craft is drawn as a box; it becomes a button once four of
		// item 4 are there.
		Assert.Contains(Host.Widgets, w => w.kind == "box" && w.text == "Craft");
		io.AddItemToInventory(4, 4);
		Host.Frame();
		Assert.True(Host.Click("Craft"));
		Assert.True(io.InventoryHasItem(14, 1));
		Assert.False(io.InventoryHasItem(4, 1));
		Host.Click("Back");
		Play.Key(KeyCode.I);

		Vector3 bench = PlaceWest(1);
		Play.Aim(bench + new Vector3(0, 0.2f, 0));
		Play.Key(KeyCode.Mouse1);
		Assert.True(Play.Shows("Chest") && Play.Shows("Pickaxe"));
		Assert.False(Play.Shows("Fire place"));

		Play.Key(KeyCode.I);
		io.AddItemToInventory(12, 1);
		Vector3 fire = PlaceWest(0, -1);
		// Right-clicking the fire shows its own recipes instead.
		Play.Aim(fire - new Vector3(0, 0.1f, 0));
		Play.Key(KeyCode.Mouse1);
		Assert.True(Play.Shows("Cooked meat"));
		Assert.False(Play.Shows("Chest"));
	}

	[Fact]
	public void ChestsTakeItemsKeepThemAndDropThemWhenBroken()
	{
		PlayerIO io = Play.World();
		io.AddItemToInventory(13, 1);
		io.AddItemToInventory(2, 5);
		Vector3 at = PlaceWest(0);
		ItemChest chest = Object.FindObjectsOfType<ItemChest>().Single();
		// The chest is placed turned 270° around y, checked to one decimal place.
		Assert.Equal(270, chest.transform.eulerAngles.y, 1);
		Play.Key(KeyCode.Alpha2);
		Play.Aim(at);
		Play.Key(KeyCode.Mouse1);
		Assert.Equal(0, io.Inventory[1].ItemId);
		// Putting item 2 in writes the chest file at once, and its second line holds slot 0 as
		// id|amount|state.
		Assert.Equal("2|5|0", File.ReadAllLines(FM.appdatapath + "/Worlds/Welt/Chests/" + chest.ChestName + ".data")[1]);
		Host.Frame();
		// Each filled chest slot shows its item as a DroppedItem; right-clicking that takes the
		// stack back.
		DroppedItem shown = chest.slots[0].ItemInChestAsDropped;
		Play.Aim(shown.transform.position + new Vector3(0, 0.1f, 0));
		Play.Key(KeyCode.Mouse1);
		Assert.True(io.InventoryHasItem(2, 5));
		Assert.Equal(0, chest.slots[0].ItemInSlot.ItemId);

		Play.Key(KeyCode.Alpha1);
		Play.Aim(at);
		Play.Key(KeyCode.Mouse1);
		Play.Key(KeyCode.Escape);
		Host.Click("Back to main menu");
		Play.World(newFolder: false);
		chest = Object.FindObjectsOfType<ItemChest>().Single();
		Host.Frame();
		Assert.Equal(2, chest.slots[0].ItemInSlot.ItemId);
		Assert.NotNull(chest.slots[0].ItemInChestAsDropped);

		// Holding the left button for 1.2 s breaks the chest: its file goes, and both its content
		// and the chest itself drop as items.
		Play.Aim(at - new Vector3(0, 0.3f, 0.44f));
		Play.HoldMouse(0, 1.2f);
		Assert.Empty(Object.FindObjectsOfType<ItemChest>());
		Assert.Empty(Directory.GetFiles(FM.appdatapath + "/Worlds/Welt/Chests"));
		Assert.Equal(new[] { 2, 13 }, Object.FindObjectsOfType<DroppedItem>().Select(d => d.ItemInfo.ItemId).OrderBy(i => i));

		Chunk chunk = Play.ChunkAt(at);
		// Three chest blocks stacked and the top one removed leave two chest files and none left
		// in ItemChest.ItemChestWaiting.
		for (int i = 0; i < 3; i++)
			chunk.SetBrick(13, at + Vector3.up * i);
		Host.Frame();
		chunk.SetBrick(0, at + Vector3.up * 2);
		Host.Run(0.2f);
		Assert.Equal(2, Directory.GetFiles(FM.appdatapath + "/Worlds/Welt/Chests").Length);
		Assert.Empty(ItemChest.ItemChestWaiting);
	}

	[Fact]
	public void SignsAreWrittenKeptAndEditsCanBeDropped()
	{
		PlayerIO io = Play.World();
		io.AddItemToInventory(15, 1);
		Vector3 at = PlaceWest(0);
		Play.Aim(at);
		Play.Key(KeyCode.Mouse1);
		Host.Type(0, "Willkommen\nin der Welt");
		Host.Type(1, "Rückseite");
		Host.Frame();
		Host.Click("Done");
		Sign sign = Object.FindObjectsOfType<Sign>().Single();
		Assert.Equal("Willkommen\nin der Welt", sign.SignFrontMesh.text);
		Assert.Equal("Rückseite", sign.SignBackMesh.text);

		Play.Key(KeyCode.Escape);
		Host.Click("Back to main menu");
		Play.World(newFolder: false);
		Host.Frame();
		sign = Object.FindObjectsOfType<Sign>().Single();
		Assert.Equal("Willkommen\nin der Welt", sign.SignFrontMesh.text);
		Play.Aim(at);
		Play.Key(KeyCode.Mouse1);
		Host.Type(0, "Anders");
		Host.Frame();
		// Back leaves the sign editor without keeping the new text.
		Host.Click("Back");
		Assert.Equal("Willkommen\nin der Welt", sign.SignFrontText);
	}
}
