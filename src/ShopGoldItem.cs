/*
 * Displays one gold product and grants it. Start makes this component the module's message target
 * and also hands its price label to the module, then fills the labels; later enables refresh them.
 * Init shows the store price once canBuy is set and loading text before that. A purchase adds the
 * product value as an int to the saved coins, plays a reward effect and saves.
 */
using UnityEngine;
using UnityEngine.UI;
public class ShopGoldItem : ShopItemBase
{
    public int id;
    public Image iCoinIcon;
    public Text tProductValue, tInfo, tBuy, tPrice;

    void Start()
    {
        productModule.cpn = this;
        productModule.tPrice = tPrice;
        Init();
    }

    public void PurchaseSucceeded()
    {
        GameManager.dataSave.coin = GameManager.dataSave.coin + new SafeInt((int)productModule.productValue);
        GameManager.CreateRewardEffect(5, transform.position, GameDefine.instance.sprCoin, (int)productModule.productValue, true);
        GameManager.SaveData();
    }

    void OnEnable()
    {
        if (productModule != null)
        {
            Init();
        }
    }

    public override void Init()
    {
        tProductValue.text = productModule.productValue.ToString();
        string info = LanguageManager.GetText(LanguageKey.msg_get_gold_in_game);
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
