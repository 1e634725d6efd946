/// <summary>
/// The saved count of one item type, at the ItemType index in listItemSaveInfo.
/// </summary>
[System.Serializable]
public class ItemSaveInfo
{
    public ItemType type;
    public SafeInt number;
}
