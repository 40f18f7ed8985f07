/*
 * Drives the hotbar and the inventory window in the game scene, mostly through the GUI host: keys,
 * the mouse wheel, typing into text fields by index and clicking the slot positions worked out by
 * Slot. The checks then read the PlayerIO slots, the hand model and the saved inventory file.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class InventoryTests
{
	// The middle of an inventory slot on screen: slot 0 is at the bottom left of the window.
	static Vector2 Slot(int slot)
	{
		// Screen.height is an int, so at the 720-pixel height that Play sets, size is 720 / 4 * 3
		// = 540 and step about 100.9.
		float size = Screen.height / 4 * 3, step = size / 5.35f;
		// Columns are 5 wide and the row counts down from 4: slot 7 is column 2, row 3, so x is
		// about 33.75 + 201.9 + 1.8 + 30 = 267.4.
		return new Vector2(size / 16 + slot % 5 * step + size / 300 + 30, size / 16 + (4 - slot / 5) * step + size / 300 + 30);
	}
	static void ClickSlot(int slot) { Host.ClickAt(Slot(slot).x, Slot(slot).y); }

	[Fact]
	public void HotbarKeysAndWheelChooseTheItemInHand()
	{
		PlayerIO io = Play.World();
		io.AddItemToInventory(2, 5);
		io.AddItemToInventory(258, 1);
		Host.Frame();
		Transform hand = GameObject.Find("Hand").transform;
		Assert.Equal("ItemInHand", hand.GetChild(0).name);
		Play.Key(KeyCode.Alpha5);
		Assert.Equal(4, io.selectedSlot);
		// Scrolling down moves to the next slot and wraps, so from slot 4 it lands on 0 and then
		// on 1.
		Host.Scroll(-1);
		Host.Frame();
		Assert.Equal(0, io.selectedSlot);
		Host.Scroll(-1);
		Host.Frame();
		Host.Frame();
		Assert.Equal(1, io.selectedSlot);
		Assert.Equal(io.ItemTexture, hand.GetChild(0).GetComponent<MeshRenderer>().material.mainTexture);
		Host.Scroll(1);
		Host.Frame();
		Host.Frame();
		Assert.Equal(io.BlockTexture, hand.GetChild(0).GetComponent<MeshRenderer>().material.mainTexture);
		Assert.Contains(Host.Widgets, w => w.text == "x5");
	}

	[Fact]
	public void InventoryGivesMovesStacksAndSwapsItems()
	{
		PlayerIO io = Play.World();
		Play.Key(KeyCode.I);
		Assert.True(Play.Shows("Inventory"));
		// Field 0 takes the item id and field 1 the amount; Set gives them to the first free slot.
		Host.Type(0, "2");
		Host.Type(1, "5");
		Host.Frame();
		Host.Click("Set");
		Host.Type(0, "258");
		Host.Type(1, "1");
		Host.Frame();
		Host.Click("Set");
		Assert.Equal(new[] { 2, 258 }, io.Inventory.Take(2).Select(s => s.ItemId));

		Host.MoveMouse(Slot(1).x, Slot(1).y);
		Host.Frame();
		Assert.True(Play.Shows("Sword x1"));
		Assert.True(Play.Shows("Damage: 5"));
		ClickSlot(1);
		ClickSlot(7);
		Assert.Equal(258, io.Inventory[7].ItemId);
		Assert.Equal(0, io.Inventory[1].ItemId);

		ClickSlot(0);
		ClickSlot(7);
		Assert.Equal(new[] { 258, 2 }, new[] { io.Inventory[0].ItemId, io.Inventory[7].ItemId });

		// Slot 7 holds five of item 2, so this add fills it to 99 and puts the other 5 in the
		// first free slot, which is 1; the two clicks then move the full stack to slot 1.
		io.AddItemToInventory(2, 99);
		ClickSlot(7);
		ClickSlot(1);
		Assert.Equal(99, io.Inventory[1].Amount);
		Assert.Equal(5, io.Inventory[7].Amount);
		// The first line of the file matches slot 0 as id|amount|state.
		Assert.Equal("258|1|0", System.IO.File.ReadAllLines(FM.appdatapath + "/Worlds/Welt/Inventory.data")[0]);

		// An empty item id must be refused without an exception reaching the log.
		Host.Type(0, "");
		Host.Frame();
		Host.Click("Set");
		Assert.DoesNotContain(Host.log, l => l.Contains("Exception"));
		Play.Key(KeyCode.I);
		Assert.False(Play.Shows("Inventory"));
	}

	[Fact]
	public void NoclipFliesAFreeCameraUntilEscape()
	{
		Play.World();
		Play.Key(KeyCode.I);
		// Typing noclip as the id makes Set create the free camera instead of giving an item.
		Host.Type(0, "noclip");
		Host.Frame();
		Host.Click("Set");
		GameObject cam = GameObject.Find("Noclip-Cam");
		Vector3 start = cam.transform.position;
		Host.Hold(KeyCode.E);
		Host.Run(1);
		Host.Release(KeyCode.E);
		Assert.True(cam.transform.position.y > start.y + 1);
		Play.Key(KeyCode.Escape);
		Assert.Null(GameObject.Find("Noclip-Cam"));
	}
}
