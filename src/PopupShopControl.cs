/*
 * Owns the shop popup. Start gathers every product module from all shop groups into one list,
 * builds the IAPManager from it, hides every group and then shows the current tab. The static
 * canBuy flag starts false, and the IAPManager raises it once the store is ready; items read it to
 * choose between price and loading text and before buying. Setting tab hides the old tab's group
 * and button highlight before showing the new one's. OPENTAB sets the tab from a button's integer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine.Purchasing;


public class PopupShopControl : MonoBehaviour
{
    public IAPManager iapManager;
    public List<ShopGroupBase> listShopGroup;
    public GameObject goldGroup;
    public GameObject packGroup;
    public GameObject miscGroup;
    public GameObject crystalGroup;
    ShopTab _tab;
    public Sprite sprTabShow;
    public Sprite sprTabHide;
    public List<Image> listButtonTabImage;
    public Text tShop, tTabCoin, tTabPack, tTabMisc, tTabCrystal;

    /// <summary>
    /// Static, so every shop item reads the same flag; Start resets it to false before the store is
    /// initialized.
    /// </summary>
    public static bool canBuy = false;

    public static PopupShopControl instance;
    void Awake()
    {
        instance = this;
    }

    void InitText()
    {
        tTabCoin.text = LanguageManager.GetText(LanguageKey.msg_gold);
        tTabMisc.text = LanguageManager.GetText(LanguageKey.title_misc);
        tTabPack.text = LanguageManager.GetText(LanguageKey.title_pack);
        tTabCrystal.text = LanguageManager.GetText(LanguageKey.title_crystal);
    }

    void OnEnable()
    {
        GameDefine.instance.topBar.SetActive(true);
        InitText();
    }

    void OnDisable()
    {
        // The top bar is hidden on close only while playing or in the save-life state; otherwise
        // it stays visible.
        if (GameManager.gameState == GameState.PLAYING || GameManager.gameState == GameState.SAVE_LIFE)
        {
            if(GameDefine.instance != null && GameDefine.instance.topBar != null)
                GameDefine.instance.topBar.SetActive(false);
        }
    }

    public List<IAPProductModule> listAllIapProduct;
    /// <summary>
    /// listButtonTabImage is indexed by the enum's value, so its order must match ShopTab: a tab
    /// with value 2 highlights the third image.
    /// </summary>
    public ShopTab tab
    {
        get
        {
            return _tab;
        }
        set
        {
            listButtonTabImage[(int)_tab].sprite = sprTabHide;
            switch (_tab)
            {
                case ShopTab.GOLD:
                    goldGroup.SetActive(false);
                    break;
                case ShopTab.PACK:
                    packGroup.SetActive(false);
                    break;
                case ShopTab.MISC:
                    miscGroup.SetActive(false);
                    break;
                case ShopTab.CRYSTAL:
                    crystalGroup.SetActive(false);
                    break;
            }
            _tab = value;
            listButtonTabImage[(int)_tab].sprite = sprTabShow;
            switch (_tab)
            {
                case ShopTab.GOLD:
                    goldGroup.SetActive(true);
                    break;
                case ShopTab.PACK:
                    packGroup.SetActive(true);
                    break;
                case ShopTab.MISC:
                    miscGroup.SetActive(true);
                    break;
                case ShopTab.CRYSTAL:
                    crystalGroup.SetActive(true);
                    break;
            }
        }
    }

    void Start()
    {
        canBuy = false;
        listAllIapProduct = new List<IAPProductModule>();
        // Reassigning the current tab hides and then re-shows its group and highlight.
        tab = _tab;
        for (int i = 0; i < listShopGroup.Count; i++)
        {
            for (int j = 0; j < listShopGroup[i].listProduct.Count; j++)
            {
                listAllIapProduct.Add(listShopGroup[i].listProduct[j]);
            }
        }
        // The IAPManager writes store prices into these same module objects, so every item sees
        // them.
        iapManager = new IAPManager(listAllIapProduct);
        for (int i = 0; i < listShopGroup.Count; i++)
        {
            listShopGroup[i].gameObject.SetActive(false);
        }
        // After all groups are hidden, this shows only the current tab's group again.
        tab = _tab;
    }

    public void OPENTAB(int id)
    {
        // The button's integer is cast straight to ShopTab, so it must be a valid tab value.
        tab = (ShopTab)id;
    }
}
