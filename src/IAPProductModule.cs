/*
 * Serializable description of one in-app product: its store id and type, the amount it grants, the
 * price text filled in once the store loads, and the item component that receives Init and
 * PurchaseSucceeded messages.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

[System.Serializable]
public class IAPProductModule
{
    public ProductType productType;
    public string productId;
    public float productValue;
    public string productDefaultPrice;
    public Text tPrice;
    public enum PurchaseType
    {
        COIN,
        PACK,
        MISC,
        CRYSTAL,
    }
    public PurchaseType purchaseType;
    public Component cpn;
}
