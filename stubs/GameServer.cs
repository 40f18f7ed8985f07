// Stand-in for the game's server program, which is not rebuilt: the start runs it in the same process. It lists
// itself as a "GoB-Server" host on this machine and answers the client's server RPCs as a server would, through
// the client's own [RPC] methods: flat ground for each chunk asked for, the inventory slots it keeps for each
// player, and the chat lines in the log.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class GameServer
{
	Dictionary<string, SortedDictionary<int, int[]>> inventories = new Dictionary<string, SortedDictionary<int, int[]>>();
	string ground;

	public GameServer(string name, string comment)
	{
		MasterServer.RegisterHost("GoB-Server", name, comment);
		Network.server = Answer;
	}

	void Answer(NetworkView client, string name, object[] args)
	{
		switch (name)
		{
			case "RequestChunk": client.Receive("SetChunkMap", Ground()); break;
			case "SetInventorySlot": Slots((string)args[0])[(int)args[1]] = new int[] { (int)args[2], (int)args[3] }; break;
			case "GetInventory":
				foreach (KeyValuePair<int, int[]> slot in Slots((string)args[0]))
					client.Receive("SetInventorySlot", args[0], slot.Key, slot.Value[0], slot.Value[1]);
				break;
			case "SubmitMessage": Debug.Log(args[0] + ": " + args[1]); break;
		}
	}

	SortedDictionary<int, int[]> Slots(string player)
	{
		if (!inventories.ContainsKey(player))
			inventories[player] = new SortedDictionary<int, int[]>();
		return inventories[player];
	}

	// A chunk's map as FM.StringToMap reads it, one number a line, y outermost, then x, then z (16 wide, 64 high):
	// bedrock at the bottom, stone, three of dirt, grass on top at height 20.
	string Ground()
	{
		if (ground == null)
		{
			StringBuilder map = new StringBuilder();
			for (int y = 0; y < 64; y++)
				for (int i = 0; i < 16 * 16; i++)
					map.Append(y == 0 ? 16 : y < 17 ? 1 : y < 20 ? 2 : y == 20 ? 3 : 0).Append('\n');
			ground = map.ToString(0, map.Length - 1);
		}
		return ground;
	}
}
