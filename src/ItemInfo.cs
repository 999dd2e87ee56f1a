/// <summary> 物品存档信息 </summary>
[System.Serializable]
public class ItemInfo
{
    public int ItemId;
    /// <summary>
    /// Starts at zero, because the constructor copies only the id.
    /// </summary>
    public int Count;

    public ItemInfo(ItemContent content)
    {
        ItemId = content.Id;
    }
}
