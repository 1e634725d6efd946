/// <summary>
/// Values index PopupShopControl.listButtonTabImage and the shop's tab buttons.
/// </summary>
[System.Serializable]
public enum ShopTab
{
    GOLD, PACK, MISC, CRYSTAL
}
