/*
 * Maps block ids to special prefabs through the AllSpecialBlocks array, reached statically through
 * the instance registered in Start. The static methods need Start to have run first, because until
 * then currentSpecialBlocksManager is null. Most lookups scan the array in order and use the first
 * entry whose blockid matches, so a duplicate id shadows later entries.
 */
using UnityEngine;
[System.Serializable]
public class SpecialBlocksDefine
{
    public GameObject SpecialObject;
    public Vector3 offset;
    /// <summary>
    /// Defaults to -1, so an entry left unset matches no lookup for a non-negative id.
    /// </summary>
    public int blockid = -1;
    public bool isChest;
    public bool isSign;
}
public class SpecialBlocks : MonoBehaviour {
	public static SpecialBlocks currentSpecialBlocksManager;
	public SpecialBlocksDefine[] AllSpecialBlocks;
    public GameObject Grass3D;
    public GameObject Grass2D;
    void Start()
    {
        currentSpecialBlocksManager = this;
    }

    public static GameObject GetSpecialBlock(int brickid)
    {
        foreach (SpecialBlocksDefine sp in currentSpecialBlocksManager.AllSpecialBlocks)
        {
            if (sp.blockid == brickid)
            {
                return sp.SpecialObject;
            }
        }
        return null;
    }
    public static bool IsSpecialBlock(int brickid)
    {
        foreach (SpecialBlocksDefine sp in currentSpecialBlocksManager.AllSpecialBlocks)
        {
            if(sp.blockid == brickid)
            {
                return true;
            }
        }
        return false;
    }
    public static bool IsSpecialBlockAChest(int brickid)
    {
        foreach (SpecialBlocksDefine sp in currentSpecialBlocksManager.AllSpecialBlocks)
        {
            // With duplicate ids this keeps checking every matching entry, not just the first,
            // unlike the other lookups.
            if (sp.blockid == brickid && sp.isChest)
            {
                return true;
            }
        }
        return false;
    }
    public static bool IsSpecialBlockASign(int brickid)
    {
        foreach (SpecialBlocksDefine sp in currentSpecialBlocksManager.AllSpecialBlocks)
        {
            if (sp.blockid == brickid && sp.isSign)
            {
                return true;
            }
        }
        return false;
    }
    public static Vector3 GetSpecialBlockOffset(int brickid)
    {
        foreach (SpecialBlocksDefine sp in currentSpecialBlocksManager.AllSpecialBlocks)
        {
            if (sp.blockid == brickid)
            {
                return sp.offset;
            }
        }
        // No match gives a zero offset, which looks the same as an entry whose offset is zero.
        return Vector3.zero;
    }
}
