/*
 * Holds one chunk's block ids in a width × height × width byte map. A client asks the server for
 * the map through an RPC and waits for SetChunkMap to fill it; otherwise the map is loaded from
 * the world's save, or generated from Perlin noise when none is saved. The static chunkWaiting
 * queue makes builds run in turn: Start queues a chunk and starts it only if it is at the head,
 * and each finished Build starts the next head. BuildMesh turns non-special blocks into one mesh
 * shared by the filter and the collider. Special block ids instead become child objects kept in
 * specialObjects, which SetBrick replaces before it rebuilds the mesh and saves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider))]
public class Chunk : MonoBehaviour
{
	/// <summary>
	/// Every chunk from its Start until its OnDestroy, whether or not its map has arrived yet.
	/// </summary>
	public static List<Chunk> chunks = new List<Chunk>();
	/// <summary>
	/// Queue of chunks still to build; only the head runs Build.
	/// </summary>
	public static List<Chunk> chunkWaiting = new List<Chunk>();
	/// <summary>
	/// Indexed [x, y, z] with x and z below chunkWidth and y below chunkHeight. It is null until
	/// received, loaded or generated, and GetByte and SetBrick treat a null map as outside the
	/// chunk.
	/// </summary>
	public byte[,,] map;

	/// <summary>
	/// Keyed by Index, so there is at most one object per cell.
	/// </summary>
	private Dictionary<int, GameObject> specialObjects = new Dictionary<int, GameObject>();
	/// <summary>
	/// Unit normals whose components BuildMesh casts to int to step to the neighbouring cell.
	/// </summary>
	private static readonly Vector3[] faces = { Vector3.up, Vector3.down, Vector3.left, Vector3.right, Vector3.forward, Vector3.back };

	private void Start()
	{
		chunks.Add(this);
		chunkWaiting.Add(this);
		// If the queue already held chunks, a running Build starts this one once those ahead of it
		// finish.
		if (chunkWaiting[0] == this)
		{
			StartCoroutine(Build());
		}
	}

	public void OnDestroy()
	{
		chunks.Remove(this);
		chunkWaiting.Remove(this);
	}

	// Chunks are built one after another, one a frame.
	public IEnumerator Build()
	{
		// Client path: Build asks the server for this chunk by name, then checks once a frame
		// until SetChunkMap sets the map.
		if (Network.isClient)
		{
			GetComponent<NetworkView>().RPC("RequestChunk", RPCMode.Server, gameObject.name);
			while (map == null)
			{
				yield return 0;
			}
		}
		else
		{
			// A saved map takes precedence; Generate runs only when none is found.
			map = FM.LoadChunkMap(this, FM.currentworldname);
			if (map == null)
			{
				Generate();
			}
		}
		BuildMesh();
		int w = World.currentworld.chunkWidth;
		int h = World.currentworld.chunkHeight;
		for (int x = 0; x < w; x++)
		{
			for (int y = 0; y < h; y++)
			{
				for (int z = 0; z < w; z++)
				{
					if (SpecialBlocks.IsSpecialBlock(map[x, y, z]))
					{
						SpawnSpecialBlock(x, y, z);
					}
					else if (map[x, y, z] == 3 && (y + 1 == h || map[x, y + 1, z] == 0) && PlayerIO.currentPlayerIO.GrasMode != 0)
					{
						// Decoration goes only on grass (id 3) with air or the chunk's top above
						// it, and only when GrasMode is not 0. Mode 1 picks the 2D prefab and any
						// other mode the 3D one.
						GameObject gras = PlayerIO.currentPlayerIO.GrasMode == 1 ? SpecialBlocks.currentSpecialBlocksManager.Grass2D : SpecialBlocks.currentSpecialBlocksManager.Grass3D;
						Vector3 pos = transform.position + new Vector3(x, y, z);
						// It sits centred in x and z on the block's top face, scaled by
						// brickHeight: for y 20 and brickHeight 0.5 that is 10.5 above the chunk.
						// The name uses unscaled block coordinates, so a chunk at (16, 0, 0) with
						// x 3, y 20, z 5 gives "Grass 19 20 5".
						GameObject grass = (GameObject)Instantiate(gras, transform.position + new Vector3(x + 0.5f, (y + 1) * World.currentworld.brickHeight, z + 0.5f), Quaternion.identity);
						grass.name = "Grass " + pos.x + " " + pos.y + " " + pos.z;
						grass.transform.parent = transform;
					}
				}
			}
		}
		// Waiting one frame before the hand-off means the next chunk's Build starts no earlier
		// than the next frame.
		yield return 0;
		chunkWaiting.Remove(this);
		if (chunkWaiting.Count > 0)
		{
			chunkWaiting[0].StartCoroutine(chunkWaiting[0].Build());
		}
	}

	[RPC]
	public void SetChunkMap(string mapstring)
	{
		// Setting the map ends Build's wait loop on a client.
		map = FM.StringToMap(mapstring);
	}

	// Perlin-noise heights from the world's seed: bedrock (16) at the bottom, stone (1), three of dirt (2), grass (3) on top.
	private void Generate()
	{
		int w = World.currentworld.chunkWidth;
		int h = World.currentworld.chunkHeight;
		map = new byte[w, h, w];
		// The offsets depend only on the seed, and the samples use world positions, so the heights
		// join up across chunk borders.
		System.Random random = new System.Random(World.currentworld.seed);
		float offsetX = random.Next(10000);
		float offsetZ = random.Next(10000);
		for (int x = 0; x < w; x++)
		{
			for (int z = 0; z < w; z++)
			{
				float noise = Mathf.PerlinNoise((transform.position.x + x + offsetX) / 24f, (transform.position.z + z + offsetZ) / 24f);
				// Heights range from 0.2h to 0.7h, clamped to [1, h-2]. For h 64 and noise 0.5, 64
				// × 0.45 = 28.8 rounds to 29. The clamp keeps y 0 as bedrock and at least the top
				// layer as air.
				int top = Mathf.Clamp(Mathf.RoundToInt(h * (0.2f + 0.5f * noise)), 1, h - 2);
				for (int y = 0; y <= top; y++)
				{
					// If top is 3 or less, dirt reaches down to y 1: for top 2, y 1 is dirt and y
					// 2 grass.
					map[x, y, z] = (byte)(y == 0 ? 16 : y == top ? 3 : y >= top - 3 ? 2 : 1);
				}
			}
		}
	}

	private bool Inside(int x, int y, int z)
	{
		int w = World.currentworld.chunkWidth;
		return x >= 0 && z >= 0 && y >= 0 && x < w && z < w && y < World.currentworld.chunkHeight;
	}

	private int Index(int x, int y, int z)
	{
		// Gives a distinct integer for every cell inside the chunk: x + w(y + hz).
		return x + World.currentworld.chunkWidth * (y + World.currentworld.chunkHeight * z);
	}

	private bool IsSolid(int x, int y, int z, bool[] special)
	{
		// Cells outside the chunk and special blocks count as not solid, so faces on chunk borders
		// and next to special blocks are drawn.
		return Inside(x, y, z) && map[x, y, z] != 0 && !special[map[x, y, z]];
	}

	// The faces between solid blocks and air, seen from the air, with the block's place on the atlas.
	public void BuildMesh()
	{
		// Ids are checked once here, and each cell then reads this table.
		bool[] special = new bool[256];
		for (int i = 0; i < 256; i++)
		{
			special[i] = SpecialBlocks.IsSpecialBlock(i);
		}
		List<Vector3> verts = new List<Vector3>();
		List<Vector2> uvs = new List<Vector2>();
		List<int> tris = new List<int>();
		Vector3 brick = new Vector3(1, World.currentworld.brickHeight, 1);
		int w = World.currentworld.chunkWidth;
		for (int x = 0; x < w; x++)
		{
			for (int y = 0; y < World.currentworld.chunkHeight; y++)
			{
				for (int z = 0; z < w; z++)
				{
					if (!IsSolid(x, y, z, special))
					{
						continue;
					}
					Rect uv = PlayerIO.currentPlayerIO.GetTexturePosByItemID(map[x, y, z]);
					foreach (Vector3 n in faces)
					{
						if (IsSolid(x + (int)n.x, y + (int)n.y, z + (int)n.z, special))
						{
							continue;
						}
						// The face spans v and u = n × v: v is up for the four side faces and
						// forward for the top and bottom.
						Vector3 v = n.y == 0 ? Vector3.up : Vector3.forward;
						Vector3 u = Vector3.Cross(n, v);
						// This is the centre of the face, the cell's corner plus half of (1,1,1) +
						// n. For n up it is (x+0.5, y+1, z+0.5).
						Vector3 c = new Vector3(x, y, z) + (Vector3.one + n) / 2;
						int index = verts.Count;
						// Scaling by brick multiplies only y, by brickHeight.
						verts.Add(Vector3.Scale(c - u / 2 - v / 2, brick));
						verts.Add(Vector3.Scale(c - u / 2 + v / 2, brick));
						verts.Add(Vector3.Scale(c + u / 2 + v / 2, brick));
						verts.Add(Vector3.Scale(c + u / 2 - v / 2, brick));
						// The uv corners follow the vertex order, so the block's atlas rectangle
						// covers the quad. The quad is split into two triangles sharing index and
						// index+2.
						uvs.Add(new Vector2(uv.x, uv.y));
						uvs.Add(new Vector2(uv.x, uv.y + uv.height));
						uvs.Add(new Vector2(uv.x + uv.width, uv.y + uv.height));
						uvs.Add(new Vector2(uv.x + uv.width, uv.y));
						tris.AddRange(new int[] { index, index + 1, index + 2, index, index + 2, index + 3 });
					}
				}
			}
		}
		Mesh mesh = new Mesh();
		mesh.vertices = verts.ToArray();
		mesh.uv = uvs.ToArray();
		mesh.triangles = tris.ToArray();
		mesh.RecalculateNormals();
		GetComponent<MeshFilter>().mesh = mesh;
		// The same mesh is given to the collider.
		GetComponent<MeshCollider>().sharedMesh = mesh;
	}

	private void SpawnSpecialBlock(int x, int y, int z)
	{
		byte id = map[x, y, z];
		// y is scaled by brickHeight, and each id adds its own offset.
		Vector3 pos = transform.position + new Vector3(x, y * World.currentworld.brickHeight, z) + SpecialBlocks.GetSpecialBlockOffset(id);
		GameObject block = (GameObject)Instantiate(SpecialBlocks.GetSpecialBlock(id), pos, Quaternion.identity);
		block.transform.parent = transform;
		// The ChunkBlock added here points back to this chunk.
		block.AddComponent<ChunkBlock>().myChunk = this;
		specialObjects[Index(x, y, z)] = block;
	}

	private bool ToLocal(Vector3 worldPosition, out int x, out int y, out int z)
	{
		// Positions are floored relative to the chunk: world x 17.3 in a chunk at x 16 gives x 1.
		// y is not divided by brickHeight here.
		x = Mathf.FloorToInt(worldPosition.x - transform.position.x);
		y = Mathf.FloorToInt(worldPosition.y - transform.position.y);
		z = Mathf.FloorToInt(worldPosition.z - transform.position.z);
		return map != null && Inside(x, y, z);
	}

	// The block at a world position (y already divided by brickHeight); 0 outside this chunk.
	public byte GetByte(Vector3 worldPosition)
	{
		int x, y, z;
		if (!ToLocal(worldPosition, out x, out y, out z))
		{
			return 0;
		}
		return map[x, y, z];
	}

	public bool SetBrick(byte brick, Vector3 worldPosition)
	{
		int x, y, z;
		if (!ToLocal(worldPosition, out x, out y, out z))
		{
			return false;
		}
		int index = Index(x, y, z);
		GameObject special;
		// The old object is taken out of specialObjects first. A chest goes through
		// DestroyTheChest instead of Destroy, and a sign's saved data is cleared before its object
		// is destroyed.
		if (specialObjects.TryGetValue(index, out special))
		{
			specialObjects.Remove(index);
			if (SpecialBlocks.IsSpecialBlockAChest(map[x, y, z]))
			{
				special.GetComponent<ItemChest>().DestroyTheChest();
			}
			else
			{
				if (SpecialBlocks.IsSpecialBlockASign(map[x, y, z]))
				{
					FM.ClearSignData(special.GetComponent<Sign>(), FM.currentworldname);
				}
				Destroy(special);
			}
		}
		// The old id is checked above before it is overwritten here, so this order is needed.
		map[x, y, z] = brick;
		if (SpecialBlocks.IsSpecialBlock(brick))
		{
			SpawnSpecialBlock(x, y, z);
		}
		// Every edit rebuilds the whole chunk mesh.
		BuildMesh();
		if (!Network.isClient)
		{
			// Only a non-client saves the chunk.
			StartCoroutine(FM.SaveChunkMap(this, FM.currentworldname));
		}
		return true;
	}
}
