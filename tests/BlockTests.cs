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
		Assert.Matches("^Generating...\n([1-9]|1[0-9]) / 29 Chunks$", label.text);
		Play.Until(() => PlayerIO.currentPlayerIO.Loaded);
		Assert.Equal(29, Chunk.chunks.Count(c => c.map != null));
		Play.Until(() => Play.Player.GetComponent<CharacterController>().isGrounded);
		Assert.Equal(3, Play.Block(Play.Top()));
	}

	[Fact]
	public void BreakingTakesTheBlocksTimeAndDropsIt()
	{
		PlayerIO io = Play.World();
		Vector3 grass = Play.Top(-1, 0);
		Play.Aim(grass + Up);
		Play.HoldMouse(0, 0.5f);
		Assert.Equal(3, Play.Block(grass));
		Play.HoldMouse(0, 1.2f);
		Assert.Equal(0, Play.Block(grass));
		Assert.Contains("one shot Break at volume 1 (FirstPersonCharacter)", Host.sounds);
		DroppedItem drop = Drops().Single();
		Assert.Equal(2, drop.ItemInfo.ItemId);
	}
}
