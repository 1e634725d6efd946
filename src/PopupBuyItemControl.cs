using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Buys one booster or one start ship for coins, opened by an empty ItemModule or
/// SelectStartShipItem.
/// </summary>
public class PopupBuyItemControl : MonoBehaviour
{
    public static PopupBuyItemControl instance;
    public Image iItemIcon;
    public Text tName;
    public Text tPrice;
    public Text tBuy;

    ItemType type;
    int price;
    int id;
    int skin;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// id and skin name the ship when type is IT_START_SHIP; boosters pass 0.
    /// </summary>
    public void SetItem(ItemType type, int price, int id, int skin)
    {
        this.type = type;
        this.price = price;
        this.id = id;
        this.skin = skin;
        if (type == ItemType.IT_START_SHIP)
        {
            iItemIcon.sprite = GameDefine.instance.listShipInfo[id].listSkinSprites[skin];
            tName.text = GameDefine.instance.listShipInfo[id].shipName;
        }
        else
        {
            iItemIcon.sprite = GameDefine.instance.listItemsSpr[(int)type];
            tName.text = type.ToString().Replace("IT_", string.Empty);
        }
        tPrice.text = price.ToString();
        tBuy.text = LanguageManager.GetText(LanguageKey.btn_buy);
    }

    public void Buy()
    {
        SoundManager.instance.PlaySound(AudioClipType.CLICK);
        if (GameManager.dataSave.coin.GetValue() < price)
        {
            GameManager.ShowNotify(LanguageKey.msg_not_enough_gold);
            return;
        }
        GameManager.UpdateSaveItem(PackItemType.Coin, -price);
        if (type == ItemType.IT_START_SHIP)
        {
            GameManager.GetShipSaveInfo(id, skin).itemCount++;
            // The ship list stays open under this popup, so its counts are read again.
            foreach (SelectStartShipItem item in PopupManager.instance.GetPopupObject(PopupName.POPUP_SELECT_START_SHIP).GetComponentsInChildren<SelectStartShipItem>())
            {
                item.Init();
            }
        }
        else
        {
            GameManager.dataSave.listItemSaveInfo[(int)type].number++;
        }
        GameManager.SaveData();
        PopupLevel.instance.InitListItems();
        SoundManager.instance.PlaySound(AudioClipType.COIN);
        PopupManager.instance.HidePopup(PopupName.POPUP_BUY_ITEM);
    }

    public void Close()
    {
        SoundManager.instance.PlaySound(AudioClipType.CLICK);
        PopupManager.instance.HidePopup(PopupName.POPUP_BUY_ITEM);
    }
}
