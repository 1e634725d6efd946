/*
 * Displays one crystal product and grants it. Start makes this component the module's message
 * target, so the IAPManager can call Init and PurchaseSucceeded on it, and then fills the labels;
 * later enables refresh them. Init shows the store price once canBuy is set and loading text
 * before that. A purchase adds the product value, cut to an int, to the saved crystals, plays a
 * reward effect and saves.
 */
using UnityEngine;
using UnityEngine.UI;
public class ShopCrystalItem : ShopItemBase
{
    public Image iCrystalIcon;
    public Text tProductValue, tInfo, tBuy, tPrice;

    void Start()
    {
        productModule.cpn = this;
        Init();
    }

    public void PurchaseSucceeded()
    {
        GameManager.dataSave.crystal = GameManager.dataSave.crystal + new SafeInt((int)productModule.productValue);
        GameManager.CreateRewardEffect(5, transform.position, GameDefine.instance.sprCrystal, (int)productModule.productValue, true);
        GameManager.SaveData();
    }

    void OnEnable()
    {
        if(productModule != null)
        {
            Init();
        }
    }

    public override void Init()
    {
        Debug.Log("Init Crystal");
        tProductValue.text = productModule.productValue.ToString();
        string info = LanguageManager.GetText(LanguageKey.msg_get_crestals);
        info = info.Replace("{0}", productModule.productValue.ToString());
        tInfo.text = info;
        tBuy.text = LanguageManager.GetText(LanguageKey.btn_buy);
        if (PopupShopControl.canBuy)
        {
            tPrice.text = productModule.productDefaultPrice.ToString();
        }
        else
        {
            tPrice.text = LanguageManager.GetText(LanguageKey.title_loading);
        }
    }
}
