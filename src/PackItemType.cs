/// <summary>
/// Ship0 must stay at 2: ShopPackItem turns a ship type into its ship id by subtracting 2.
/// </summary>
[System.Serializable]
public enum PackItemType
{
    Coin, Crystal,
    Ship0, Ship1, Ship2, Ship3, Ship4, Ship5, Ship6, Ship7, Ship8, Ship9, Ship10,
    ChestNormal, ChestEpic,
    ItemPower, ItemSuperPower, ItemHeart, ItemMissile, ItemShield
}
