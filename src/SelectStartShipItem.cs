/*
 * One entry in a start ship picker. It shows the owned count for its ship id and skin, and a click
 * either picks that ship for the next level or opens the buy popup when none are left.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectStartShipItem : MonoBehaviour
{
    public Image iShipIcon;
    public Text tQuantity;
    private int _quantity;

    public int id;
    public int skin;

    public int quantity
    {
        get
        {
            return _quantity;
        }
        set
        {
            _quantity = value;
            // The label shows "x " followed by the count, such as "x 3".
            tQuantity.text = "x " + value.ToString();
        }
    }

    public int price;

    Button bt;

    void Awake()
    {
        bt = GetComponent<Button>();
        bt.onClick.AddListener(()=>
        {
            Select();
        });
    }

    public void Init()
    {
        // Init refreshes only the count, and only for ids within listShipInfo.
        if (id < GameDefine.instance.listShipInfo.Count)
        {
            quantity = GameManager.GetShipSaveInfo(id, skin).itemCount.GetValue();
        }
    }
	void OnEnable()
    {
        quantity = GameManager.GetShipSaveInfo(id, skin).itemCount.GetValue();
        iShipIcon.sprite = GameDefine.instance.listShipInfo[id].listSkinSprites[skin];
    }

    void Select()
    {
        // With a count above zero, the choice is stored in GameManager and the level popup
        // rebuilds its item list before this picker closes.
        if (quantity > 0)
        {
            GameManager.startShipId = id;
            GameManager.startShipSkin = skin;
            PopupLevel.instance.InitListItems();
            PopupManager.instance.HidePopup(PopupName.POPUP_SELECT_START_SHIP);
        }
        else
        {
            PopupManager.instance.ShowPopup(PopupName.POPUP_BUY_ITEM, 0.7f, 0f);
            PopupBuyItemControl.instance.SetItem(ItemType.IT_START_SHIP, price, id,skin);
        }
    }
}
