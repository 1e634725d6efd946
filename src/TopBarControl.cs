/*
 * Top bar that shows the saved coin and crystal totals every frame. Its back button closes the
 * showing popup or returns to the menu, and it opens the shop on a chosen tab.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopBarControl : MonoBehaviour
{
    public static TopBarControl instance;
    public Text tCoin;
    public Text tCrystal;
    public Button bBack;
    public Image iCoinIcon;
    public Image iCrystalIcon;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        // Each level is checked for null, so the labels keep their last text until save data is
        // loaded.
        if (GameManager.dataSave != null)
        {
            if (GameManager.dataSave.coin != null)
            {
                tCoin.text = GameManager.dataSave.coin.ToString();
            }
            if (GameManager.dataSave.crystal != null)
            {
                tCrystal.text = GameManager.dataSave.crystal.ToString();
            }
        }
    }
    int clickBackCount;
    public void Back()
    {
        // While back is disabled, presses are counted. The fiftieth press re-enables back and
        // resets the count, but does nothing else itself.
        if (GameManager.canClickBackButton == false)
        {
            clickBackCount++;
            if (clickBackCount >= 50)
            {
                clickBackCount = 0;
                GameManager.canClickBackButton = true;
            }
            return;
        }

        SoundManager.instance.PlaySound(AudioClipType.CLICK);
        PopupStruct showingPopup = PopupManager.instance.GetShowingPopup();
        GameWindow openingWindow = WindowManager.GetOpeningWindow();

        if (showingPopup != null)
        {           
            // The popup is hidden first, then its name decides whether the menu window opens too.
            // Win and lose always go to the menu, the level popup only when the menu is already
            // the open window, and the rate popup does nothing more.
            PopupManager.instance.HidePopup(showingPopup.popup);

            switch (showingPopup.popup)
            {
                case PopupName.POPUP_WIN:
                    WindowManager.OpenWindow(GameWindow.GW_MENU);
                    break;
                case PopupName.POPUP_LOSE:
                    WindowManager.OpenWindow(GameWindow.GW_MENU);
                    break;

                case PopupName.POPUP_LEVEL:
                    if (openingWindow == GameWindow.GW_MENU)
                    {
                        WindowManager.OpenWindow(GameWindow.GW_MENU);
                    }
                    break;
                case PopupName.POPUP_RATE:

                    break;
            }
        }
        else
        {
            // With no popup showing, back leaves only the level select window; other windows
            // ignore it.
            if (openingWindow == GameWindow.GW_SELECT_LEVEL)
            {
                WindowManager.OpenWindow(GameWindow.GW_MENU);
            }
        }

    }

	public void ShowShop(int shopTabId = 0)
    {
		// The tab id is cast straight to ShopTab, so the default 0 opens the ShopTab whose value
		// is 0.
		PopupManager.instance.ShowPopup(PopupName.POPUP_SHOP, 1f, 0f).GetComponent<PopupShopControl>().tab = (ShopTab)shopTabId;
    }
}
