using UnityEngine;

/// <summary>
/// Pairs a shop item type with an id in a UnityEngine.Object subclass.
/// </summary>
public class DALVIVAN_ShopItemSender : Object
{
    public DALVIVAN_ShopItemSender(DALVIVAN_ShopItem.ShopItemType Type, int Id)  
    {
        this.Type = Type;
        this.Id = Id;
    }

    public DALVIVAN_ShopItem.ShopItemType Type;
    public int Id;
}
