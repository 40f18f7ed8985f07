/*
 * Shows the item in the player's selected inventory slot as one small child object: Update polls
 * that slot every frame and rebuilds the child only when the id changes. Ids up to 256 become a
 * cube or stripped special-block copy textured with one 1/16 tile of BlockGrid. Higher ids take a
 * tile from ItemGrid and show either a flat card or, with Show3DItem set, a voxel mesh. For the
 * mesh, the tile is copied into TextureToShow, then CreateVisualMesh walks its pixels, asking
 * IsTransparent which sides are exposed and calling BuildFace to append quads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DisplayItem : MonoBehaviour
{
	public int itemid;
	/// <summary>
	/// Id the current child was built for; a mismatch with itemid triggers a rebuild, and 0 means
	/// no child.
	/// </summary>
	private int olditemid;
	public Texture BlockGrid;
	public Texture2D ItemGrid;

	protected Mesh visualMesh;
	protected MeshRenderer meshRenderer;
	protected MeshFilter meshFilter;
	public Texture2D TextureToShow;
	public float alphaCutoff = 0.3f;
	/// <summary>
	/// Side, in pixels, of the square block copied out of ItemGrid at a tile corner and then walked
	/// by the mesh builder.
	/// </summary>
	public int ItemResolution = 32;
	void Update()
	{
		itemid = PlayerIO.currentPlayerIO.Inventory[PlayerIO.currentPlayerIO.selectedSlot].ItemId;

		if (olditemid != itemid)
		{

			if (itemid != 0)
			{
				// Removes the previous ItemInHand, which this method parents as child 0.
				if (transform.childCount > 0)
				{
					Destroy(transform.GetChild(0).gameObject);
				}
				olditemid = itemid;

				GameObject go;
				if (SpecialBlocks.IsSpecialBlock(itemid))
				{
					// Special blocks are copied from their prefab, then their ItemChest and Sign
					// components and all child objects are stripped so only the bare model is
					// held.
					go = (GameObject)Instantiate(SpecialBlocks.GetSpecialBlock(itemid), transform.position, transform.rotation);
					Destroy(go.gameObject.GetComponent<ItemChest>());
					Destroy(go.gameObject.GetComponent<Sign>());
					foreach (Transform child in go.transform)
					{
						Destroy(child.gameObject);
					}

					go.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
				}
				else
				{
					go = GameObject.CreatePrimitive(PrimitiveType.Cube);
					go.transform.position = transform.position;
					go.transform.rotation = transform.rotation;
					go.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
				}
				

				go.transform.parent = transform;

				Destroy(go.GetComponent<BoxCollider>());

				go.transform.name = "ItemInHand";


				MeshRenderer goR = go.GetComponent<MeshRenderer>();

				// Each rebuild gives the renderer a fresh material; a texture scale of 1/16 shows
				// one tile of a 16 by 16 atlas.
				goR.material = new Material(Shader.Find("Unlit/Transparent Cutout"));
				goR.receiveShadows = false;
				goR.material.SetTextureScale("_MainTex", new Vector2(0.0625f, 0.0625f)); //1/16

				// Ids above 256 are items in ItemGrid; subtracting 256 turns them into 1-based
				// tile numbers, e.g. 257 becomes tile 1.
				if (itemid > 256)
				{
					itemid = itemid - 256;

					if (PlayerIO.currentPlayerIO.Show3DItem)
					{
						goR.material = new Material(Shader.Find("Standard"));
						go.transform.localScale = new Vector3(0.005f, 0.005f, 0.005f);
						meshRenderer = go.GetComponent<MeshRenderer>();
						meshFilter = go.GetComponent<MeshFilter>();
						TextureToShow = new Texture2D(ItemResolution, ItemResolution);
						// Tile 17: RoundFloatDown(1.0625)=1, so tb=0, x=0 and y=1-0.0625*2=0.875,
						// the first column of the second row from the top. Tile 16: ta=0, tb=15,
						// x=0.9375, the last column of the first row.
						float ta = RoundFloatDown((itemid / 16f));
						float tb = itemid - (ta * 16) - 1;
						float x = Mathf.Abs(0.0625f * tb); //1/16 
						float y = Mathf.Abs(1 - 0.0625f * (RoundFloatDown((itemid / 16f)) + 1)); //1/16 

						for (int i = 0; i < TextureToShow.width; i++)
						{
							for (int j = 0; j < TextureToShow.height; j++)
							{
								// Copies the ItemResolution-square block whose lower-left corner
								// is at (x, y) in ItemGrid into TextureToShow; CreateVisualMesh
								// reads these pixels to decide which voxels exist.
								TextureToShow.SetPixels(0, 0, ItemResolution, ItemResolution, ItemGrid.GetPixels(Mathf.RoundToInt(x * ItemGrid.width), Mathf.RoundToInt(y * ItemGrid.height), ItemResolution, ItemResolution));
							}
						}

						// The material samples ItemGrid through the tile offset and 1/16 scale, so
						// the mesh UVs, laid out over 0..1 of TextureToShow, fall inside that
						// tile.
						goR.material.SetTextureOffset("_MainTex", new Vector2(PlayerIO.currentPlayerIO.GetTexturePosByItemID(itemid).x, PlayerIO.currentPlayerIO.GetTexturePosByItemID(itemid).y));
						goR.material.SetTextureScale("_MainTex", new Vector2(0.0625f, 0.0625f)); //1/16
						goR.material.SetFloat("_Cutoff", 0f);
						goR.material.SetTexture("_MainTex", ItemGrid);
						go.transform.localEulerAngles = new Vector3(0f, 104, 0f);

						// Started only after meshFilter and TextureToShow are set, because the
						// mesh builder reads both.
						StartCoroutine(CreateVisualMesh(itemid));
					}
					else
					{
						go.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
						goR.material.SetTexture("_MainTex", ItemGrid);
						// Flat card: a near-zero X scale collapses the cube into a 0.2 by 0.2
						// square.
						go.transform.localScale = new Vector3(0.000001f, 0.2f, 0.2f);

						float ta = RoundFloatDown((itemid / 16f));
						float tb = itemid - (ta * 16) - 1;
						float x = Mathf.Abs(0.0625f * tb); //1/16 
						goR.material.SetFloat("_Cutoff", alphaCutoff);
						float y = Mathf.Abs(1 - 0.0625f * (RoundFloatDown((itemid / 16f)) + 1)); //1/16 
						goR.material.SetTextureOffset("_MainTex", new Vector2(x, y));
					}
				}
				else
				{
					// Blocks use BlockGrid with the same tile math on the unshifted id, e.g. id 1
					// gives offset (0, 0.9375), the top-left tile.
					go.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
					goR.material.SetTexture("_MainTex", BlockGrid);
					go.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);

					float ta = RoundFloatDown((itemid / 16f));
					float tb = itemid - (ta * 16) - 1;
					float x = Mathf.Abs(0.0625f * tb); //1/16 
					float y = Mathf.Abs(1 - 0.0625f * (RoundFloatDown((itemid / 16f)) + 1)); //1/16 
					goR.material.SetTextureOffset("_MainTex", new Vector2(x, y));
				}

				go.layer = 10;
			}
			else
			{
				// Empty slot: drop the held object and remember 0 so nothing is rebuilt until
				// another id appears.
				if (transform.childCount > 0)
				{
					Destroy(transform.GetChild(0).gameObject);
				}
				olditemid = itemid;
			}
		}

	}

	/// <summary>
	/// Returns the floor of Number, except that a positive whole number returns one less; e.g. 1.5
	/// gives 1, 2.0 gives 1, 0 gives 0, and a negative input gives -1 because the loop never runs.
	/// The exact-integer case is what maps 1-based tile 16 to row 0.
	/// </summary>
	public static float RoundFloatDown(float Number)
	{
		for (float i = 0; i <= Number; i++)
		{
			if (i + 1 == Number)
			{
				return i;
			}
			else
			{
				if (Number < i + 1 && Number > i - 1)
				{
					return i;
				}
				else
				{
					continue;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Makes a unit cube for each TextureToShow pixel whose alpha reaches alphaCutoff: side quads
	/// only toward transparent or out-of-range neighbours, plus front and back quads at z 0 and 1.
	/// All work runs before the single yield, so the mesh is on meshFilter when StartCoroutine
	/// returns.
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
	/// <summary>
	/// Coordinates outside the texture count as transparent, so border pixels always get an outward
	/// side face.
	/// </summary>
	public virtual bool IsTransparent(int x, int y)
	{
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
	/// Appends one quad with corners corner, +up, +up+right and +right; indices start at the old
	/// vertex count so they point at these four vertices. All four UVs lie within 0.00001 of the
	/// pixel centre, e.g. pixel 3 of 32 maps to 0.109375, so the quad takes that one pixel's
	/// colour. reversed flips the winding, which decides the visible side.
	/// </summary>
	public virtual void BuildFace(int x, int y, Vector3 corner, Vector3 up, Vector3 right, bool reversed, List<Vector3> verts, List<Vector2> uvs, List<int> tris)
	{
		int index = verts.Count;
		Vector2 uvWidth = new Vector2(1f / TextureToShow.width, 1f / TextureToShow.height);
		Vector2 uvCorner = new Vector2(uvWidth.x * x + uvWidth.x / 2, uvWidth.y * y + uvWidth.y / 2);
		Vector2 epsilon = new Vector2(0.00001f, 0.00001f);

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
