/*
 * Backs one pre-game item button whose count lives in GameManager.dataSave.listItemSaveInfo at
 * index (int)type. The quantity property mirrors changes into the save data and redraws the count
 * label and background, while isSelected picks among three background sprites. Tapping a
 * consumable toggles it: selecting takes one unit and raises the matching GameManager.isUsing
 * flag, deselecting returns the unit and lowers it, and with none left a buy popup opens instead.
 * The start-ship entry only shows the chosen ship skin and opens a ship picker.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemModule : MonoBehaviour
{
    /// <summary>
    /// Backing field for quantity; write through the property so the save data and sprite stay in
    /// step.
    /// </summary>
    private SafeInt _quantity;
    public Text tQuantity;

    private bool _isSelected;
    public int price;

    public Image iItemIcon;
    Image btImg;
    public ItemType type;
    Button bt;
    /// <summary>
    /// A selected item always shows sprItemBgUsed; an unselected one shows sprItemBgDontHave at
    /// zero or less and sprItemBgNotUse otherwise. The setter writes btImg, so it must not run
    /// before Awake has set it.
    /// </summary>
    public bool isSelected
    {
        get { return _isSelected; }
        set
        {
            _isSelected = value;
            if (quantity.GetValue() <= 0)
            {
                if (!isSelected)
                {
                    btImg.sprite = GameDefine.instance.sprItemBgDontHave;
                }
                else
                {
                    btImg.sprite = GameDefine.instance.sprItemBgUsed;
                }
            }
            else
            {
                if (value)
                {
                    btImg.sprite = GameDefine.instance.sprItemBgUsed;
                }
                else
                {
                    btImg.sprite = GameDefine.instance.sprItemBgNotUse;
                }
            }
        }
    }
    public SafeInt quantity
    {
        get { return _quantity; }
        set
        {
            _quantity = value;
            // Only a changed value is written to listItemSaveInfo and saved, so re-reading the
            // saved count on enable does not trigger a save.
            if (value.GetValue() != GameManager.dataSave.listItemSaveInfo[(int)type].number.GetValue())
            {
                GameManager.dataSave.listItemSaveInfo[(int)type].number = value;
                GameManager.SaveData();
            }
            // The start-ship entry has no count: its label is blanked and its background is left
            // as isSelected set it.
            if (type == ItemType.IT_START_SHIP)
            {
                this.tQuantity.text = string.Empty;
            }
            else
            {
                if (value.GetValue() <= 0)
                {
                    if (!isSelected)
                    {
                        btImg.sprite = GameDefine.instance.sprItemBgDontHave;
                    }
                    else
                    {
                        btImg.sprite = GameDefine.instance.sprItemBgUsed;
                    }
                }
                else
                {
                    if (isSelected)
                    {
                        btImg.sprite = GameDefine.instance.sprItemBgUsed;
                    }
                    else
                    {
                        btImg.sprite = GameDefine.instance.sprItemBgNotUse;
                    }
                }
                this.tQuantity.text = "x " + value.ToString();
            }
        }
    }

    /// <summary>
    /// Re-reads the saved count and start-ship skin without touching the selection, unlike
    /// OnEnable.
    /// </summary>
    public void Init()
    {
        quantity = GameManager.dataSave.listItemSaveInfo[(int)type].number;
        if (type == ItemType.IT_START_SHIP)
        {
            iItemIcon.sprite = GameDefine.instance.listShipInfo[GameManager.startShipId].listSkinSprites[GameManager.startShipSkin];
        }
    }

    private void Awake()
    {
        // btImg must be set before quantity below, since both property setters write btImg.sprite;
        // quantity runs while _isSelected is still false.
        bt = GetComponent<Button>();
        btImg = bt.image;
        bt.onClick.AddListener(() => { OnClick(); });
        quantity = GameManager.dataSave.listItemSaveInfo[(int)type].number;
        if (type == ItemType.IT_START_SHIP)
        {
            iItemIcon.sprite = GameDefine.instance.listShipInfo[GameManager.startShipId].listSkinSprites[GameManager.startShipSkin];
        }
        isSelected = false;
    }

    private void Start()
    {
        // Runs after Awake, so the start-ship slot registers the skin sprite rather than the
        // prefab's icon; the sprite goes to GameDefine.listItemsSpr at index (int)type.
        GameDefine.instance.listItemsSpr[(int)type] = iItemIcon.sprite;
    }

    private void OnEnable()
    {
        // bt is set in Awake, and this guard skips the refresh if it is not; each refresh leaves
        // the button unselected.
        if (bt != null)
        {
            quantity = GameManager.dataSave.listItemSaveInfo[(int)type].number;
            if (type == ItemType.IT_START_SHIP)
            {
                iItemIcon.sprite = GameDefine.instance.listShipInfo[GameManager.startShipId].listSkinSprites[GameManager.startShipSkin];
            }
            isSelected = false;
        }
    }

    public void OnClick()
    {
        switch (this.type)
        {
            // Selecting moves one unit out of quantity, which the setter saves at once;
            // deselecting puts it back, so a round trip leaves the saved count unchanged. The
            // other four consumables follow the same pattern with their own flags.
            case ItemType.IT_HEART:
                if (isSelected)
                {
                    isSelected = false;
                    GameManager.isUsingHeart = false;
                    quantity++;
                }
                else
                {
                    // With nothing in stock and not selected, the buy popup opens and is told this
                    // item's type and price; the selection and count stay as they were.
                    if (quantity.GetValue() <= 0)
                    {
                        PopupManager.instance.ShowPopup(PopupName.POPUP_BUY_ITEM, 0.7f, 0f);
                        PopupBuyItemControl.instance.SetItem(this.type, this.price, 0, 0);
                    }
                    else
                    {
                        isSelected = true;
                        quantity--;
                        GameManager.isUsingHeart = true;
                    }
                }
                break;
            case ItemType.IT_MISSILE:
                if (isSelected)
                {
                    isSelected = false;
                    GameManager.isUsingMissile = false;
                    quantity++;
                }
                else
                {
                    if (quantity.GetValue() <= 0)
                    {
                        PopupManager.instance.ShowPopup(PopupName.POPUP_BUY_ITEM, 0.7f, 0f);
                        PopupBuyItemControl.instance.SetItem(this.type, this.price, 0, 0);
                    }
                    else
                    {
                        isSelected = true;
                        quantity--;
                        GameManager.isUsingMissile = true;
                    }
                }
                break;
            case ItemType.IT_POWER:
                if (isSelected)
                {
                    isSelected = false;
                    GameManager.isUsingPower = false;
                    quantity++;
                }
                else
                {
                    if (quantity.GetValue() <= 0)
                    {
                        PopupManager.instance.ShowPopup(PopupName.POPUP_BUY_ITEM, 0.7f, 0f);
                        PopupBuyItemControl.instance.SetItem(this.type, this.price, 0, 0);
                    }
                    else
                    {
                        isSelected = true;
                        quantity--;
                        GameManager.isUsingPower = true;
                    }
                }
                break;
            case ItemType.IT_SUPER_POWER:
                if (isSelected)
                {
                    isSelected = false;
                    GameManager.isUsingSuperPower = false;
                    quantity++;
                }
                else
                {
                    if (quantity.GetValue() <= 0)
                    {
                        PopupManager.instance.ShowPopup(PopupName.POPUP_BUY_ITEM, 0.7f, 0f);
                        PopupBuyItemControl.instance.SetItem(this.type, this.price, 0, 0);
                    }
                    else
                    {
                        isSelected = true;
                        quantity--;
                        GameManager.isUsingSuperPower = true;
                    }
                }
                break;
            case ItemType.IT_SHIELD:
                if (isSelected)
                {
                    isSelected = false;
                    GameManager.isUsingShield = false;
                    quantity++;
                }
                else
                {
                    if (quantity.GetValue() <= 0)
                    {
                        PopupManager.instance.ShowPopup(PopupName.POPUP_BUY_ITEM, 0.7f, 0f);
                        PopupBuyItemControl.instance.SetItem(this.type, this.price, 0, 0);
                    }
                    else
                    {
                        isSelected = true;
                        quantity--;
                        GameManager.isUsingShield = true;
                    }
                }
                break;
            case ItemType.IT_START_SHIP:
                // Only opens the ship picker; no count or flag changes here.
                PopupManager.instance.ShowPopup(PopupName.POPUP_SELECT_START_SHIP, 0.7f, 0f);
                break;
            default:
                break;
        }
    }
}
