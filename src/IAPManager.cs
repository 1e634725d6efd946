/*
 * Connects the shop's product modules to Unity IAP. The constructor registers each module's id and
 * type and starts store initialization with itself as the listener. When the store is ready,
 * OnInitialized keeps the controller, sets the shop's static canBuy flag and copies each product's
 * localized price into its module. It then asks that module's component to run Init so the labels
 * refresh. BuyProductId only starts purchases after that point, and ProcessPurchase sends
 * PurchaseSucceeded to the matching module's component and saves game data.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using UnityEngine.Events;

public class IAPManager : IStoreListener
{
    private IStoreController controller;
    private IExtensionProvider extensions;
    private bool isInitialized = false;
    private List<IAPProductModule> productsList;
    /// <summary>
    /// The list is kept by reference, and modules are class instances, so the prices written in
    /// OnInitialized land in the same objects the shop items hold.
    /// </summary>
    public IAPManager(List<IAPProductModule> _productsList)
    {
        productsList = _productsList;
        Debug.Log("so product la : " + _productsList.Count);
        var build = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (var product in productsList)
        {
            build.AddProduct(product.productId, product.productType);
        }
        UnityPurchasing.Initialize(this, build);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;
        // canBuy is raised before the loop so that each Init triggered below takes the branch that
        // shows the price instead of loading text.
        PopupShopControl.canBuy = true;
        foreach (Product p in controller.products.all)
        {
            for (int i = 0; i < productsList.Count; i++)
            {
                IAPProductModule module = productsList[i];
                if (module.productId == p.definition.id)
                {
                    module.productDefaultPrice = p.metadata.localizedPriceString;
                    try
                    {
                        // If an item hasn't run Start yet, its cpn is still null, so this throws;
                        // the catch logs it and the loop continues, and that item later reads the
                        // stored price in its own Init.
                        module.cpn.BroadcastMessage("Init");
                    }
                    catch (System.Exception e)
                    {
                        Debug.Log("Looi " + e);
                    }
                }
            }
        }
        // Until this is set, BuyProductId ignores every request.
        isInitialized = true;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Loi init purchase : " + error.ToString());
    }

    public void BuyProductId(string productId)
    {
        Debug.Log("Buy " + productId);
        if (isInitialized)
        {
            // WithID gives null for an id the store doesn't know; unknown or unavailable products
            // are silently skipped.
            Product product = controller.products.WithID(productId);
            if (product != null && product.availableToPurchase)
            {
                controller.InitiatePurchase(product);
            }
        }
    }

    public void OnPurchaseClicked(string productId)
    {
        controller.InitiatePurchase(productId);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // Only the first module with the purchased id is handled, because of the break.
        foreach (IAPProductModule module in productsList)
        {
            if (e.purchasedProduct.definition.id == module.productId)
            {
                if (module.cpn != null)
                {
                    module.cpn.SendMessage("PurchaseSucceeded");
                }
                GameManager.SaveData();
                break;
            }
        }
        // Complete is returned even when no module matched.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
    }
}
