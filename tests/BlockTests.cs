/*
 * xUnit tests that drive the game scene through Host frames and input. They check chunk loading,
 * breaking and placing blocks, grass decoration, and dropped items. Host.Run advances time in
 * frames of Time.deltaTime. Static state, such as the chunk lists, Host.sounds and deltaTime,
 * outlives a single test, so a test that changes deltaTime sets it back.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BlockTests
{
	static DroppedItem[] Drops() { return Object.FindObjectsOfType<DroppedItem>(); }
	static Vector3 Up { get { return new Vector3(0, 0.5f, 0); } }

	[Fact]
	public void LoadingCountsTheChunksUpThenTheGameBegins()
	{
		Play.NewFolder();
		FM.SetOption("sight", "3");
		FM.SaveSeed(42, "Welt");
		FM.currentworldname = "Welt";
		Host.Load("game");
		Host.Run(0.5f);
		GUI.Widget label = Host.Widgets.Single(w => w.text.StartsWith("Generating..."));
		// After 0.5 s, which is ten frames at 0.05 s, the loading label must show between 1 and 19
		// of 29 chunks.
		Assert.Matches("^Generating...\n([1-9]|1[0-9]) / 29 Chunks$", label.text);
		Play.Until(() => PlayerIO.currentPlayerIO.Loaded);
		Assert.Equal(29, Chunk.chunks.Count(c => c.map != null));
		Play.Until(() => Play.Player.GetComponent<CharacterController>().isGrounded);
		Vector3 top = Play.Top();
		// Reading downward from the top, the layers match Generate: grass, three dirt, then stone.
		// The layer at y 0 must be bedrock.
		Assert.Equal(new byte[] { 3, 2, 2, 2, 1 }, Enumerable.Range(0, 5).Select(i => Play.Block(top - Vector3.up * i)));
		Assert.Equal(16, Play.Block(new Vector3(top.x, 0.5f, top.z)));
		Play.Player.transform.position += new Vector3(40, 0, 0);
		Host.Run(1);
		Assert.True(Chunk.chunks.Count > 29);
		Assert.NotNull(GameObject.Find("Chunk 48 0"));
	}

	[Fact]
	public void BreakingTakesTheBlocksTimeAndDropsIt()
	{
		PlayerIO io = Play.World();
		Vector3 grass = Play.Top(-1, 0);
		Play.Aim(grass + Up);
		Host.Hold(KeyCode.Mouse0);
		Host.Run(0.5f);
		Texture Stage() { return io.SelectedBlock.GetComponent<Renderer>().material.mainTexture; }
		Assert.Equal("Destroy stage 4", Stage().name);
		Host.Release(KeyCode.Mouse0);
		Host.Frame();
		// Released early, the break stage resets and the grass stays. A full 1.2 s hold breaks it,
		// and grass drops dirt (id 2).
		Assert.Equal("Destroy stage 0", Stage().name);
		Assert.Equal(3, Play.Block(grass));
		Play.HoldMouse(0, 1.2f);
		Assert.Equal(0, Play.Block(grass));
		Assert.Contains("one shot Break at volume 1 (FirstPersonCharacter)", Host.sounds);
		DroppedItem drop = Drops().Single();
		Assert.Equal(2, drop.ItemInfo.ItemId);
	}

	[Fact]
	public void ToolsBreakFasterOrChangeTheBlockAndBedrockStays()
	{
		PlayerIO io = Play.World();
		Vector3 block = Play.Top(-1, 0);
		Chunk chunk = Play.ChunkAt(block);
		io.AddItemToInventory(260, 1);
		io.AddItemToInventory(257, 1);
		Play.Aim(block + Up);
		Play.HoldMouse(0, 1.1f);
		// With the added items, the grass becomes dirt instead of breaking, and the drop is grass
		// (id 3).
		Assert.Equal(2, Play.Block(block));
		Assert.Equal(3, Drops().Single().ItemInfo.ItemId);

		chunk.SetBrick(1, block);
		Play.Key(KeyCode.Alpha3);
		Play.HoldMouse(0, 1.1f);
		// Stone survives 1.1 s with the item selected by key 3 but breaks with the one selected by
		// key 2. Bedrock survives a 3 s hold.
		Assert.Equal(1, Play.Block(block));
		Play.Key(KeyCode.Alpha2);
		Play.HoldMouse(0, 1.1f);
		Assert.Equal(0, Play.Block(block));

		block.y--;
		chunk.SetBrick(16, block);
		Play.HoldMouse(0, 3);
		Assert.Equal(16, Play.Block(block));
	}

	[Fact]
	public void BreakingGrassTakesItsGrassAndTheSpecialBlockOnTop()
	{
		Play.NewFolder();
		FM.SetOption("Show-Gras-Mode", "1");
		Play.World(newFolder: false);
		Vector3 grass = Play.Top(-2, 0);
		Play.ChunkAt(grass).SetBrick(0, Play.Top(-1, 0));
		// Grass objects are named by block coordinates, so the position from Top is shifted back
		// by 0.5 on each axis.
		string name = "Grass " + (grass.x - 0.5f) + " " + (grass.y - 0.5f) + " " + (grass.z - 0.5f);
		Assert.NotNull(GameObject.Find(name));
		Play.ChunkAt(grass).SetBrick(13, grass + Vector3.up);
		Host.Frame();
		Play.Aim(grass + new Vector3(0.5f, 0, 0));
		Play.HoldMouse(0, 1.1f);
		Assert.Null(GameObject.Find(name));
		Assert.Empty(Object.FindObjectsOfType<ItemChest>());
		Assert.Equal(new[] { 2, 13 }, Drops().Select(d => d.ItemInfo.ItemId).OrderBy(i => i));

		Host.Load("game");
		// brickHeight is set after Load but before the frame that starts the chunks, so they build
		// with half-high bricks. The grass then sits at (y + 1) × 0.5, so block y 20 gives 10.5.
		World.currentworld.brickHeight = 0.5f;
		Host.Frame();
		Play.Standing();
		Vector3 top = Play.Top(3, 0);
		GameObject halfHigh = GameObject.Find("Grass " + (top.x - 0.5f) + " " + (top.y - 0.5f) + " " + (top.z - 0.5f));
		Assert.Equal((top.y + 0.5f) * 0.5f, halfHigh.transform.position.y);
	}

	[Fact]
	public void RightClickPlacesTheSelectedBlock()
	{
		PlayerIO io = Play.World();
		io.AddItemToInventory(2, 5);
		Vector3 ground = Play.Top(-2, 0);
		Play.Aim(ground + Up);
		Play.Key(KeyCode.Mouse1);
		Assert.Equal(2, Play.Block(ground + Vector3.up));
		Assert.Equal(4, io.Inventory[0].Amount);
	}

	[Fact]
	public void DroppedItemsFallArePickedUpOrDespawn()
	{
		PlayerIO io = Play.World();
		io.AddItemToInventory(2, 3);
		Play.Key(KeyCode.Tab);
		Assert.Equal(2, io.Inventory[0].Amount);
		Host.Hold(KeyCode.LeftControl);
		Play.Key(KeyCode.Tab);
		Host.Release(KeyCode.LeftControl);
		Assert.Equal(0, io.Inventory[0].ItemId);
		// Tab dropped one item and Ctrl+Tab the remaining two, giving drops of 1 and 2.
		Assert.Equal(new[] { 1, 2 }, Drops().Select(d => d.ItemInfo.Amount).OrderBy(a => a));
		Host.Run(1);
		Assert.All(Drops(), d => Assert.InRange(d.transform.position.y, Play.Player.transform.position.y - 1, Play.Player.transform.position.y - 0.6f));
		Host.Run(1.5f);
		Assert.Empty(Drops());
		Assert.Equal(3, io.Inventory[0].Amount);
		Assert.Contains("one shot Pick up at volume 1 (FirstPersonCharacter)", Host.sounds);

		io.DropItem(2, 1, 0, null, Play.Top(-5, 0) + Vector3.up);
		Host.Run(5);
		Assert.Single(Drops());
		// With one-second frames, Run(600) runs 600 frames, and the distant drop must be gone by
		// then.
		Time.deltaTime = 1;
		Host.Run(600);
		Assert.Empty(Drops());

		// deltaTime is static and would carry over to later tests.
		Time.deltaTime = 0.05f;
		for (int i = 0; i < 24; i++)
			io.AddItemToInventory(258, 1);
		Host.sounds.Clear();
		// After 24 more items of id 258, a stone dropped at the player's feet must stay, and no
		// pick-up sound may play.
		io.DropItem(1, 1, 0, null, Play.Player.transform.position);
		Host.Run(3);
		Assert.Single(Drops());
		Assert.DoesNotContain(Host.sounds, s => s.Contains("Pick up"));
	}
}
