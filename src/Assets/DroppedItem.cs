/*
 * Runs an item lying in the world or shown in a chest slot. Start sizes and textures the object by
 * id like DisplayItem: blocks get a BlockGrid tile or a special block's mesh, and items get an
 * ItemGrid tile as a flat card or, with Show3DItem, a voxel mesh from CreateVisualMesh,
 * IsTransparent and BuildFace. Loose items are parented under DroppedItems, and Update makes them
 * fall, spin, respawn, despawn and be picked up. Static items, which ItemChest spawns for its
 * slots, get a collider and skip Update entirely.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DroppedItem : MonoBehaviour
{
	/// <summary>
	/// Stack this object stands for; Amount is lowered in place when the player takes only part of
	/// it.
	/// </summary>
	public ItemStack ItemInfo;

	public Texture BlockGrid;
	public Texture2D ItemGrid;

	private Vector3 spawnpoint;
	/// <summary>
	/// Found by name once and shared by every DroppedItem for the pickup distance check.
	/// </summary>
	public static GameObject Player;

	/// <summary>
	/// Seconds counted only while the cursor is locked; pickup starts at 2 and the item despawns at
	/// 600.
	/// </summary>
	private float isLaying;
	private bool IsAlreadyGenerated;
	[HideInInspector]
	public bool staticItem;
	protected Mesh visualMesh;
	protected MeshRenderer meshRenderer;
	protected MeshFilter meshFilter;
	public Texture2D TextureToShow;
	public float alphaCutoff = 0.3f;
	public int ItemResolution = 32;
	void Start()
	{
		spawnpoint = transform.position;

		// Destroy takes effect after this frame, so the rest of Start still runs for an empty
		// stack.
		if (ItemInfo.ItemId == 0)
		{
			Destroy(gameObject);
		}
		if (Player == null)
		{
			Player = GameObject.Find("PlayerObj");
		}


		if (!staticItem)
		{
			// Needs an object named DroppedItems in the scene.
			transform.parent = GameObject.Find("DroppedItems").transform;
		}

		MeshRenderer goR = GetComponent<MeshRenderer>();
		goR.material.shader = Shader.Find("Transparent/Cutout/Diffuse");
		goR.material.SetFloat("_Cutoff", 0.1f);
		goR.material.SetTextureScale("_MainTex", new Vector2(0.0625f, 0.0625f)); //1/16

		int itemid = ItemInfo.ItemId;
		// Same split as DisplayItem: above 256 is an item tile in ItemGrid, 256 and below a block
		// tile in BlockGrid.
		if (ItemInfo.ItemId > 256)
		{
			itemid = itemid - 256;
			if (PlayerIO.currentPlayerIO.Show3DItem)
			{
				transform.localScale = new Vector3(0.01f, 0.01f, 0.02f);
				meshRenderer = GetComponent<MeshRenderer>();
				meshFilter = GetComponent<MeshFilter>();
				TextureToShow = new Texture2D(ItemResolution, ItemResolution);
				float ta = DisplayItem.RoundFloatDown((itemid / 16f));
				float tb = itemid - (ta * 16) - 1;
				float x = Mathf.Abs(0.0625f * tb); //1/16 
				float y = Mathf.Abs(1 - 0.0625f * (DisplayItem.RoundFloatDown((itemid / 16f)) + 1)); //1/16 
				for (int i = 0; i < TextureToShow.width; i++)
				{
					for (int j = 0; j < TextureToShow.height; j++)
					{
						TextureToShow.SetPixels(0, 0, ItemResolution, ItemResolution, ItemGrid.GetPixels(Mathf.RoundToInt(x * ItemGrid.width), Mathf.RoundToInt(y * ItemGrid.height), ItemResolution, ItemResolution));
					}
				}
				// First shows the extracted tile on its own at full scale; the block below then
				// swaps in the atlas.
				goR.material.SetTextureOffset("_MainTex", new Vector2(0f, 0f));
				goR.material.SetTextureScale("_MainTex", new Vector2(1f, 1f));
				goR.material.SetFloat("_Cutoff", 0f);
				goR.material.SetTexture("_MainTex", TextureToShow);
				// IsAlreadyGenerated starts false and is set only here, so on this Start the
				// material switches to ItemGrid at the tile's offset and 1/16 scale, and
				// TextureToShow is refilled from the same tile for the mesh builder.
				if (!IsAlreadyGenerated)
				{
					IsAlreadyGenerated = true;

					TextureToShow = new Texture2D(ItemResolution, ItemResolution);
					ta = DisplayItem.RoundFloatDown((itemid / 16f));
					tb = itemid - (ta * 16) - 1;
					x = Mathf.Abs(0.0625f * tb);
					y = Mathf.Abs(1 - 0.0625f * (DisplayItem.RoundFloatDown((itemid / 16f)) + 1));
					for (int i = 0; i < TextureToShow.width; i++)
					{
						for (int j = 0; j < TextureToShow.height; j++)
						{
							TextureToShow.SetPixels(0, 0, ItemResolution, ItemResolution, ItemGrid.GetPixels(Mathf.RoundToInt(x * ItemGrid.width), Mathf.RoundToInt(y * ItemGrid.height), ItemResolution, ItemResolution));
						}
					}
					goR.material.SetTextureOffset("_MainTex", new Vector2(PlayerIO.currentPlayerIO.GetTexturePosByItemID(itemid).x, PlayerIO.currentPlayerIO.GetTexturePosByItemID(itemid).y));
					goR.material.SetTextureScale("_MainTex", new Vector2(0.0625f, 0.0625f)); //1/16
					goR.material.SetFloat("_Cutoff", 0f);
					goR.material.SetTexture("_MainTex", ItemGrid);
				}
				transform.localEulerAngles = new Vector3(0f, 110, 0f);
				// Started after meshFilter and TextureToShow are ready, since the mesh builder
				// reads both.
				StartCoroutine(CreateVisualMesh(itemid));
			}
			else
			{ 
				// Flat card: 0.3 by 0.3 with almost no depth.
				transform.localScale = new Vector3(0.3f, 0.3f, 0.0001f);
				goR.material.SetTexture("_MainTex", ItemGrid);

				float ta = DisplayItem.RoundFloatDown((itemid / 16f));
				float tb = itemid - (ta * 16) - 1;
				float x = Mathf.Abs(0.0625f * tb); //1/16 
				float y = Mathf.Abs(1 - 0.0625f * (DisplayItem.RoundFloatDown((itemid / 16f)) + 1)); //1/16 
				goR.material.SetTextureOffset("_MainTex", new Vector2(x, y));
			}
		}
		else
		{
			transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
			goR.material.SetTexture("_MainTex", BlockGrid);

			// The 0.01 shift leaves whole multiples unchanged: id 16 gives RoundFloatDown(0.99)=0
			// and tb=15, id 32 gives 1, matching the unshifted calls, and id 17 gives 1 with x=0.
			float ta = DisplayItem.RoundFloatDown((itemid / 16f - 0.01f));
			float tb = itemid - (ta * 16) - 1;
			float x = Mathf.Abs(0.0625f * tb); //1/16 
			float y = Mathf.Abs(1 - 0.0625f * (DisplayItem.RoundFloatDown((itemid / 16f)) + 1)); //1/16 
			goR.material.SetTextureOffset("_MainTex", new Vector2(x, y));

			if (SpecialBlocks.IsSpecialBlock(itemid))
			{
				// Special blocks borrow the prefab's shared mesh, still textured from BlockGrid.
				GetComponent<MeshFilter>().sharedMesh = SpecialBlocks.GetSpecialBlock(itemid).GetComponent<MeshFilter>().sharedMesh;
			}
		}

		if (staticItem)
		{
			// Static items get a collider, and chest items above 256 are laid flat at X 90 and
			// turned 20 degrees.
			gameObject.AddComponent<BoxCollider>();
			if (ItemInfo.ItemId > 256)
				transform.localEulerAngles = new Vector3(90f, transform.localEulerAngles.y - 20, 0f);
		}
		else
		{
			// Layer 2 is Unity's built-in Ignore Raycast layer, so default-mask raycasts pass
			// through loose items.
			gameObject.layer = 2;
		}
	}

	private bool isGrounded()
	{
		// Grounded when a ray of 0.3 units along the object's local down hits any collider.
		if (Physics.Raycast(transform.position, transform.TransformDirection(new Vector3(0f, -1f, 0f)), 0.3f))
		{
			return true;
		}
		return false;
	}

	void Update()
	{
		// Nothing moves, ages or gets picked up while the cursor is unlocked.
		if(Cursor.lockState == CursorLockMode.Locked)
		{
			if (!staticItem)
			{
				// Falls at 2 units per second until grounded, then spins at 20 degrees per second.
				if (isGrounded())
				{
					transform.Rotate(0, 20 * Time.deltaTime, 0);
				}
				else
				{
					transform.position -= new Vector3(0, 2 * Time.deltaTime, 0);
				}

				if (isLaying >= 2)
				{
					if (Vector3.Distance(transform.position, Player.transform.position) <= 1.5f)
					{
						int amount = 0;
						// Adds one unit at a time so a partly full inventory takes what fits: e.g.
						// Amount 5 with room for 3 leaves Amount 2 on the ground, tried again each
						// frame while the player stays within 1.5 units.
						for (int i = 0; i < ItemInfo.Amount; i++)
						{
							if (PlayerIO.currentPlayerIO.AddItemToInventory(ItemInfo.ItemId, 1))
							{
								amount++;
							}
						}
						if (amount > 0)
						{
							// The sound plays only if at least one unit was taken.
							PlayerIO.currentPlayerIO.GetComponent<AudioSource>().PlayOneShot(PlayerIO.currentPlayerIO.GameSounds[1].File);
						}

						if (amount == ItemInfo.Amount)
						{
							Destroy(gameObject);
						}
						else
						{
							ItemInfo.Amount -= amount;
						}
					}
				}
				if (isLaying >= 600)
				{
					Destroy(gameObject);
				}
				// Items that fall below y 0 go back to 0.1 above where they started.
				if (transform.position.y < 0)
				{
					transform.position = spawnpoint + new Vector3(0, .1f, 0);
				}
				isLaying += Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// Builds the voxel mesh from TextureToShow before its only yield: a unit cube per pixel with
	/// alpha at or above alphaCutoff, with side quads only toward transparent or out-of-range
	/// neighbours and front and back quads at z 0 and 1.
	/// </summary>
	public virtual IEnumerator CreateVisualMesh(int itemid)
	{
		visualMesh = new Mesh();
		List<Vector3> verts = new List<Vector3>();
		List<Vector2> uvs = new List<Vector2>();
		List<int> tris = new List<int>();
		int z = 0;
		for (int x = 0; x < TextureToShow.width; x++)
		{
			for (int y = 0; y < TextureToShow.height; y++)
			{
				if (TextureToShow.GetPixel(x, y).a >= alphaCutoff)
				{
					if (IsTransparent(x - 1, y))
					{
						BuildFace(x, y, new Vector3(x, y, z), Vector3.up, Vector3.forward, false, verts, uvs, tris);
					}
					if (IsTransparent(x + 1, y))
					{
						BuildFace(x, y, new Vector3(x + 1, y, z), Vector3.up, Vector3.forward, true, verts, uvs, tris);
					}
					if (IsTransparent(x, y - 1))
					{
						BuildFace(x, y, new Vector3(x, y, z), Vector3.forward, Vector3.right, false, verts, uvs, tris);
					}
					if (IsTransparent(x, y + 1))
					{
						BuildFace(x, y, new Vector3(x, y + 1, z), Vector3.forward, Vector3.right, true, verts, uvs, tris);
					}
					if (!IsTransparent(x, y))
					{
						BuildFace(x, y, new Vector3(x, y, z), Vector3.up, Vector3.right, true, verts, uvs, tris);
						BuildFace(x, y, new Vector3(x, y, z + 1), Vector3.up, Vector3.right, false, verts, uvs, tris);
					}
				}
			}
		}
		visualMesh.vertices = verts.ToArray();
		visualMesh.uv = uvs.ToArray();
		visualMesh.triangles = tris.ToArray();
		visualMesh.RecalculateBounds();
		visualMesh.RecalculateNormals();
		meshFilter.mesh = visualMesh;
		yield return 1;
	}
	public virtual bool IsTransparent(int x, int y)
	{
		// Out-of-range coordinates count as transparent, giving border pixels their outer faces.
		Color c = TextureToShow.GetPixel(x, y);
		if (x >= TextureToShow.width) { return true; }
		if (x < 0) { return true; }
		if (y < 0) { return true; }
		if (y >= TextureToShow.height) { return true; }
		if (c.a < alphaCutoff)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Appends one quad whose triangle indices are offset by the vertex count before the append.
	/// UVs start at the pixel's lower-left corner and span 0.001, e.g. pixel 3 of 32 starts at
	/// 0.09375, so the quad shows that one pixel. reversed flips the winding and so the visible
	/// side.
	/// </summary>
	public virtual void BuildFace(int x, int y, Vector3 corner, Vector3 up, Vector3 right, bool reversed, List<Vector3> verts, List<Vector2> uvs, List<int> tris)
	{
		int index = verts.Count;
		Vector2 uvWidth = new Vector2(1f / TextureToShow.width, 1f / TextureToShow.height);
		Vector2 uvCorner = new Vector2(uvWidth.x * x, uvWidth.y * y);
		Vector2 epsilon = new Vector2(0.001f, 0.001f);

		verts.Add(corner);
		verts.Add(corner + up);
		verts.Add(corner + up + right);
		verts.Add(corner + right);

		uvs.Add(uvCorner);
		uvs.Add(new Vector2(uvCorner.x, uvCorner.y + epsilon.y));
		uvs.Add(new Vector2(uvCorner.x + epsilon.x, uvCorner.y + epsilon.y));
		uvs.Add(new Vector2(uvCorner.x + epsilon.x, uvCorner.y));

		if (reversed)
		{
			tris.Add(index + 0);
			tris.Add(index + 1);
			tris.Add(index + 2);
			tris.Add(index + 2);
			tris.Add(index + 3);
			tris.Add(index + 0);
		}
		else
		{
			tris.Add(index + 1);
			tris.Add(index + 0);
			tris.Add(index + 2);

			tris.Add(index + 3);
			tris.Add(index + 2);
			tris.Add(index + 0);
		}
	}
}
