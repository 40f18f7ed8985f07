/*
 * Pairs a chest slot's position with its item stack and dropped item.
 */
using UnityEngine;
[System.Serializable]
public class ChestSlotDefine
{
	public Transform ItemPos;
	public ItemStack ItemInSlot;
	public DroppedItem ItemInChestAsDropped;
}
