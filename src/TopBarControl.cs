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
        PopupStruct ps = PopupManager.instance.GetShowingPopup();
        GameWindow gw = WindowManager.GetOpeningWindow();

        if (ps != null)
        {           
            PopupManager.instance.HidePopup(ps.popup);

            switch (ps.popup)
            {
                case PopupName.POPUP_WIN:
                    WindowManager.OpenWindow(GameWindow.GW_MENU);
                    break;
                case PopupName.POPUP_LOSE:
                    WindowManager.OpenWindow(GameWindow.GW_MENU);
                    break;

                case PopupName.POPUP_LEVEL:
                    if (gw == GameWindow.GW_MENU)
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
            if (gw == GameWindow.GW_SELECT_LEVEL)
            {
                WindowManager.OpenWindow(GameWindow.GW_MENU);
            }
        }

    }

	public void ShowShop(int shopTabId = 0)
    {
		PopupShopControl popupShop =  PopupManager.instance.ShowPopup(PopupName.POPUP_SHOP, 1f, 0f).GetComponent<PopupShopControl>();
		popupShop.tab = (ShopTab)shopTabId;
    }
}
