/*
 * Sets the static currentworld, loads the seed unless running as a network client, and puts
 * PlayerObj at its saved position. Each Update works out the player's chunk cell. It builds chunks
 * only when that cell or viewRange has changed since the last build.
 */
using UnityEngine;
using System.Collections.Generic;

public class World : MonoBehaviour
{
	public static World currentworld;
	public int chunkWidth = 16;
	public int chunkHeight = 64;
	public float brickHeight = 1;
	[HideInInspector]
	public int viewRange;
	[HideInInspector]
	public int seed;
	public Chunk chunkFab;

	private GameObject player;
	/// <summary>
	/// int.MinValue does not match the player's first cell, so the first Update always builds.
	/// </summary>
	private int lastX = int.MinValue;
	private int lastZ;
	private int lastRange;

	void Awake()
	{
		currentworld = this;
		if (!Network.isClient)
		{
			seed = FM.LoadSeed(FM.currentworldname);
		}
		player = GameObject.Find("PlayerObj");
		player.transform.position = FM.GetPlayerPos(FM.currentworldname);
	}

	// Keeps a chunk for every chunk position within viewRange of the player, the nearest made first.
	void Update()
	{
		int x = Mathf.FloorToInt(player.transform.position.x / chunkWidth);
		int z = Mathf.FloorToInt(player.transform.position.z / chunkWidth);
		if (x == lastX && z == lastZ && viewRange == lastRange)
		{
			return;
		}
		lastX = x;
		lastZ = z;
		lastRange = viewRange;
		// Counts whole chunks only: a viewRange of 40 with a chunkWidth of 16 gives 2, and
		// anything under 16 gives 0, which is just the player's own chunk.
		int range = viewRange / chunkWidth;
		List<Vector3> missing = new List<Vector3>();
		for (int dx = -range; dx <= range; dx++)
		{
			for (int dz = -range; dz <= range; dz++)
			{
				Vector3 pos = new Vector3((x + dx) * chunkWidth, 0, (z + dz) * chunkWidth);
				// Keeps a circle of cells: with range 2, dx 2 and dz 1 give 5, which is more than
				// 4, so that cell is left out. No chunk is made where one already sits.
				if (dx * dx + dz * dz <= range * range && !Chunk.chunks.Exists(c => c.transform.position == pos))
				{
					missing.Add(pos);
				}
			}
		}
		missing.Sort((a, b) => Vector3.Distance(a, player.transform.position).CompareTo(Vector3.Distance(b, player.transform.position)));
		foreach (Vector3 pos in missing)
		{
			Chunk chunk = (Chunk)Instantiate(chunkFab, pos, Quaternion.identity);
			chunk.gameObject.name = "Chunk " + pos.x + " " + pos.z;
		}
	}
}
