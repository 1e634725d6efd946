/// <summary>
/// Ship ids 1 to 9, read only as numbers (RandomBonusManager casts them).
/// </summary>
[System.Serializable]
public enum ShipType
{
}
