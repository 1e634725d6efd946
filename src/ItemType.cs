/// <summary>
/// Values index dataSave.listItemSaveInfo and GameDefine.listItemsSpr.
/// </summary>
[System.Serializable]
public enum ItemType
{
    IT_POWER, IT_SUPER_POWER, IT_HEART, IT_MISSILE, IT_SHIELD, IT_START_SHIP
}
