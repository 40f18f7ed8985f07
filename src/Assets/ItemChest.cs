/*
 * Holds a chest's slot contents, saves and loads them through FM under the current world name, and
 * shows each filled slot as a static DroppedItem at that slot's ItemPos. Chests load one at a
 * time: Start queues each chest in ItemChestWaiting, only the head runs First_Load, and a head
 * that finishes or is destroyed starts the next. AddItem merges or places a stack, saves, and
 * spawns displays for newly filled slots; DestroyTheChest turns the displays into loose drops and
 * clears the saved data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemChest : MonoBehaviour
{
	public ChestSlotDefine[] slots;
	public GameObject ItemDropPref;
	public int OrientationOfChest;
	public string ChestName = string.Empty;

	public static List<ItemChest> allItemChests = new List<ItemChest>();
	public static List<ItemChest> ItemChestWaiting = new List<ItemChest>();
	private void Start()
	{
		// The name rounds each coordinate after subtracting 0.1, e.g. x 3.5 becomes 3.4 and gives
		// 3.
		ChestName = "Box " + Mathf.RoundToInt(transform.position.x - 0.1f) + " " + Mathf.RoundToInt(transform.position.y - 0.1f) + " " + Mathf.RoundToInt(transform.position.z - 0.1f);
		allItemChests.Add(this);
		ItemChestWaiting.Add(this);
		if (ItemChestWaiting.Count > 0)
		{
			if (ItemChestWaiting[0] == this)
			{
				StartCoroutine(First_Load());
			}
		}
	}

	public bool AddItem(ItemStack item)
	{
		if (RealAddItem(item))
		{
			FM.Save_Chest(this, FM.currentworldname);
			StartCoroutine(Load_Chest_Objects());

			return true;

		}
		else return false;
	}

	public void OnDestroy()
	{
		if (allItemChests.Contains(this))
		{
			allItemChests.Remove(this);
		}
		// If this chest was the one loading, the next chest takes over so the queue does not
		// stall.
		bool loading = ItemChestWaiting.Count > 0 && ItemChestWaiting[0] == this;
		ItemChestWaiting.Remove(this);
		if (loading && ItemChestWaiting.Count > 0)
		{
			ItemChestWaiting[0].StartCoroutine(ItemChestWaiting[0].First_Load());
		}
	}
	/// <summary>
	/// Spawns a display for each filled slot whose ItemPos has no child yet, so repeat calls only
	/// add new ones; it waits a frame after each spawn.
	/// </summary>
	public IEnumerator Load_Chest_Objects()
	{
		int i = 0;
		while (i < slots.Length)
		{
			if (slots[i].ItemPos.transform.childCount == 0)
			{
				if (slots[i].ItemInSlot.ItemId != 0)
				{
					GameObject gmobj = (GameObject)Instantiate(ItemDropPref, slots[i].ItemPos.transform.position, Quaternion.identity);
					gmobj.transform.parent = slots[i].ItemPos.transform;

					// Blocks sit 0.06 higher; items are moved only in 3D mode.
					if (SpecialBlocks.IsSpecialBlock(slots[i].ItemInSlot.ItemId)) {
						gmobj.transform.localPosition += new Vector3(0, 0.06f, 0);
					}
					else if (slots[i].ItemInSlot.ItemId <= 256)
					{
						gmobj.transform.localPosition += new Vector3(0, 0.06f, 0);
					}
					else if (slots[i].ItemInSlot.ItemId > 256)
					{
						if (PlayerIO.currentPlayerIO.Show3DItem)
						{
							gmobj.transform.localPosition += new Vector3(-0.1f, 0, 0.16f);
						}
					}
					DroppedItem di = gmobj.GetComponent<DroppedItem>();
					di.ItemInfo = slots[i].ItemInSlot;
					di.staticItem = true;
					slots[i].ItemInChestAsDropped = di;
					// Links the display back to this chest and its slot index.
					ItemInChest iic = gmobj.AddComponent<ItemInChest>();
					iic.itemChest = this;
					iic.droppedItem = di;
					iic.slot = i;

					yield return 0;
				}
			}

			i++;
		}
	}
	public IEnumerator First_Load()
	{
		if (FM.Exists_Chest(this, FM.currentworldname))
		{
			FM.Load_Chest(this, FM.currentworldname);
		}
		else
		{
			// A new chest takes its orientation from the player's yaw, minus 1, and is saved at
			// once so later loads find it.
			OrientationOfChest = Orientation.FloatToOrientation(PlayerIO.currentPlayerIO.PlayerObject.transform.eulerAngles.y) - 1;
			FM.Save_Chest(this, FM.currentworldname);

		}

		StartCoroutine(Load_Chest_Objects());
		transform.eulerAngles = new Vector3(transform.rotation.x, Orientation.OrientationToFloat(OrientationOfChest), transform.rotation.z);
		yield return 1;
		// After one frame, this chest leaves the queue and starts the next waiting one.
		ItemChestWaiting.Remove(this);
		if (ItemChestWaiting.Count > 0)
		{
			ItemChestWaiting[0].StartCoroutine(ItemChestWaiting[0].First_Load());
		}
	}

	public void DestroyTheChest()
	{
		for (int i = 0; i < slots.Length; i++)
		{
			if (slots[i].ItemInSlot.ItemId != 0)
			{
				if (slots[i].ItemInChestAsDropped != null)
				{
					slots[i].ItemInChestAsDropped.staticItem = false;
					slots[i].ItemInChestAsDropped.gameObject.transform.eulerAngles = new Vector3(0, 0, 0);
					// Reparenting before Destroy keeps the released items alive, and clearing
					// staticItem lets DroppedItem.Update move them and hand them to the player.
					slots[i].ItemInChestAsDropped.transform.parent = GameObject.Find("DroppedItems").transform;
				}
			}
		}
		FM.ClearChestData(this, FM.currentworldname);
		Destroy(gameObject);
	}

	/// <summary>
	/// Scans slots in order and uses the first that is empty, which takes the stack itself, or
	/// holds the same id with room for the whole amount; stacks are never split. E.g. max 64, a
	/// slot with 60 and 10 more: that slot is skipped and a later empty slot takes all 10. Returns
	/// false for amounts of zero or less, or when nothing fits.
	/// </summary>
	private bool RealAddItem(ItemStack item)
	{
		int iAmount = item.Amount;
		int iID = item.ItemId;

		if (iAmount > 0)
		{
			int maxstacksize = PlayerIO.currentPlayerIO.MaxStackSize;
			// Items is indexed by id minus one; Armor, Vehicle and Werkzeug stacks hold one each.
			ItemDefine.ItemType type = PlayerIO.currentPlayerIO.Items[iID - 1].ItemTyp;
			if (type == ItemDefine.ItemType.Armor || type == ItemDefine.ItemType.Vehicle ||type == ItemDefine.ItemType.Werkzeug)
			{
				maxstacksize = 1;
			}
			for (int i = 0; i < slots.Length; i++)
			{
				if (slots[i].ItemInSlot.ItemId == iID)
				{
					if (slots[i].ItemInSlot.Amount + iAmount <= maxstacksize)
					{
						slots[i].ItemInSlot.Amount += iAmount;
						return true;
					}
				}
				else if (slots[i].ItemInSlot.ItemId == 0)
				{
					slots[i].ItemInSlot = item;
					return true;
				}
			}
		}
		return false;
	}
}


/// <summary>
/// Link kept on a chest's display item; slot stays -1 until Load_Chest_Objects sets it.
/// </summary>
public class ItemInChest : MonoBehaviour
{
	public ItemChest itemChest;
	public DroppedItem droppedItem;
	public int slot = -1;
}
