/*
 * Serializable recipe data: the ItemStack produced, the stacks it consumes, and three requirement
 * flags.
 */
using UnityEngine;

[System.Serializable]
public class CraftRecipe
{
	public string RecipeName = string.Empty;
	public ItemStack ItemToCraft;
	public ItemStack[] RequieresItems;
	public bool needFire;
	public bool needCraftBench;
	public bool neewWater;
}
