/*
 * Base for shop items: buying goes through the shop's IAPManager only once canBuy is set, and
 * subclasses supply Init.
 */
using UnityEngine;
public abstract class ShopItemBase : MonoBehaviour
{
    public IAPProductModule productModule;
    public void BuyProduct()
    {
        if (PopupShopControl.canBuy)
            PopupShopControl.instance.iapManager.BuyProductId(productModule.productId);
    }

    public abstract void Init();
}
