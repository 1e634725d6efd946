/*
 * Displays and grants one misc product; its behavior follows the index the misc group assigned.
 * Indices 0 to 4 are booster bundles of itemType, 5 is remove-ads and 6 is double gold forever.
 * Start makes this component the module's target for Init and PurchaseSucceeded, and later enables
 * refresh the labels. A bundle adds to the saved count for its item type. The one-time products
 * set a saved flag, remove their own grid entry and notify the player; ShopMiscControl checks
 * these flags to skip them on later starts.
 */
using UnityEngine;
using UnityEngine.UI;
public class ShopMiscItem : ShopItemBase
{
    public Text tProductValue, tInfo, tName, tBuy, tPrice;

    public Image iItemIcon;
    public ItemType itemType;
    public int id;
    void Start()
    {
        productModule.cpn = this;
        Init();
    }

    public void PurchaseSucceeded()
    {
        if (id <= 4)
        {
            int value = (int)productModule.productValue;
            // The saved item list is indexed by the item type's enum value.
            GameManager.dataSave.listItemSaveInfo[(int)itemType].number += new SafeInt(value);
            // The first argument is the value capped at 5: a bundle of 3 passes 3, a bundle of 10
            // passes 5.
            GameManager.CreateRewardEffect(value < 5 ? value : 5, transform.position, GameDefine.instance.listItemsSpr[(int)itemType], value, true);
        }
        else
        {
            if(id == 5)
            {
                GameManager.dataSave.isRemoveAds = true;
                // Removing this entry from the grid stops a second purchase during the current
                // session.
                ShopMiscControl.instance.gridView.RemoveContent(gameObject);
                GameManager.CreateRewardEffect(5, transform.position, GameDefine.instance.sprCoin, 2000, false);
                // Remove-ads also grants 2000 coins, which is why Init labels it "+2000".
                GameManager.dataSave.coin += new SafeInt(2000);
                GameManager.ShowNotify(LanguageKey.msg_remove_ads_forever, LanguageManager.GetText(LanguageKey.txt_success));
            }
            if(id == 6)
            {
                GameManager.dataSave.isDoubleGoldForever = true;
                ShopMiscControl.instance.gridView.RemoveContent(gameObject);
                GameManager.ShowNotify(LanguageKey.msg_double_gold, LanguageManager.GetText(LanguageKey.txt_success));
            }
        }
        // Saved after any id; an id above 6 changes nothing else.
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
        if (id <= 4)
        {
            iItemIcon.sprite = GameDefine.instance.listItemsSpr[(int)itemType];
            iItemIcon.SetNativeSize();
            // rate is width over height after native sizing, and the width is then set to 60: a
            // 120×60 sprite gives rate 2 and ends up 60×30.
            float rate = iItemIcon.rectTransform.sizeDelta.x / iItemIcon.rectTransform.sizeDelta.y;
            iItemIcon.rectTransform.sizeDelta = new Vector2(60, 60 / rate);
            tProductValue.text = "X" + productModule.productValue.ToString();
            string info = LanguageManager.GetText(LanguageKey.msg_add_booster1);
            info = info.Replace("{0}", productModule.productValue.ToString());
            // The item name is the enum name without its "IT_" prefix, so a member named IT_Shield
            // would show as Shield.
            info = info.Replace("{1}", itemType.ToString().Replace("IT_", string.Empty));
            tName.text = itemType.ToString().Replace("IT_", string.Empty);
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
        else
        {
            if(id == 5)
            {
                iItemIcon.sprite = GameDefine.instance.removeAdsIcon;
                GameManager.SetNativeSize(iItemIcon, 60);
                string title = LanguageManager.GetText(LanguageKey.btn_remove_ads);
                string info = LanguageManager.GetText(LanguageKey.msg_remove_ads_forever);
                tProductValue.text = "+2000";
                tName.text = title;
                tInfo.text = info;
                tBuy.text = LanguageManager.GetText(LanguageKey.btn_buy);
                // Unlike the bundles, the one-time products show productDefaultPrice whether or
                // not canBuy is set.
                tPrice.text = productModule.productDefaultPrice.ToString();
            }
            if(id == 6)
            {
                iItemIcon.sprite = GameDefine.instance.sprCoin;
                GameManager.SetNativeSize(iItemIcon, 60);
                string title = LanguageManager.GetText(LanguageKey.btn_double_gold);
                string info = LanguageManager.GetText(LanguageKey.msg_double_gold);
                tProductValue.text = "x2";
                tName.text = title;
                tInfo.text = info;
                tBuy.text = LanguageManager.GetText(LanguageKey.btn_buy);
                tPrice.text = productModule.productDefaultPrice.ToString();
            }
        }
    }
}
