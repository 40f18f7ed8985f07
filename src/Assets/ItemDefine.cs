/*
 * Serializable data holders for item definitions, per-block destroy-time settings and inventory
 * stacks; none contain logic, so their meaning comes from whichever code reads them.
 */
using System;


[Serializable]
public class ItemDefine
{
    /// <summary>
    /// The explicit values fix each category's integer, so reordering members keeps the stored
    /// numbers unchanged.
    /// </summary>
    public enum BlockType
    {
        Blätter = 0,
        Gestein = 1,
        Wolle = 2,
        Holz = 3,

        Erze = 4,
        Erzblock = 5,

        Erde = 6,

        Dekoration = 7,
        Fahrzeuge = 8,
        Undestroyable = 9
    }
    
    /// <summary>
    /// Members take implicit values 0 through 9 in declaration order, so inserting one shifts every
    /// later number.
    /// </summary>
    public enum ItemType
    {
        Waffe,
        Werkzeug,
        Vehicle,
        Construct,
        Use,
        Crafting,
        Fuel,
        Essen,
        Armor,
        None
    }
    public string ItemName;
    public ItemType ItemTyp;
    public BlockType BlockTyp;

    public int MaxZustand;
    public int AngriffsSchaden;
    public int DestroyTime;
    public int getOtherItem;
    public int getOtherItemAmount = 1;
    public bool DestroyWithoutIncreaseTime = true;
    public ItemIncreaseTime[] IncreaseTimeAtBlock;

    public int FoodHealLife;
}
[Serializable]
public class ItemIncreaseTime
{
    public int BlockID;
    public int IncreaseTimeBy;
    public bool ChangeBlockAfterDestroy;
    public int otherBlockId;
    public int otherItemID;
    public int otherItemAmount = 1;
}

[Serializable]
public class ItemStack
{
    public int ItemId;
    public int Amount;
    public int AktuellerZustand;
    public string[] parameter;
}
