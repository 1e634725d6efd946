/*
 * Drives the star-rating popup. Start wires each star button to Rate with its own index, and each
 * enable resets every star to the hidden sprite. A tap lights the stars up to the tapped one,
 * saves the rating and marks the game rated. The last star opens the store page and closes the
 * popup after one second; any other star swaps to the mail popup after one second. When disabled
 * during play, the popup shows the win popup itself unless a rating from 1 to 4 was given, since
 * the mail popup's Close does that instead.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class PopupRateControl : MonoBehaviour
{
    public PopupMailUsControl popupMailUsControl;
    public List<Button> listStars;
    public Sprite sprStarShow;
    public Sprite sprStarHide;
    int rateResult = 0;
    void OnEnable()
    {
        for (int i = 0; i < listStars.Count; i++)
        {
            listStars[i].image.sprite = sprStarHide;
        }
    }

    void Start()
    {
        for (int i = 0; i < listStars.Count; i++)
        {
            // A per-iteration copy is needed; a lambda capturing i would see its final value, and
            // every button would rate with the list count.
            int id = i;
            listStars[i].onClick.AddListener(() =>
            {
                Rate(id);
            });
        }
    }

    void OnDisable()
    {
        if(WindowManager.GetOpeningWindow() == GameWindow.GW_PLAY)
        {
            if (rateResult <= 0 || rateResult >= 5)
            {
                GameManager.gameState = GameState.WIN_POPUP;
                GameplayPopupControl.instance.ShowPopup();
            }
        }
    }

    void Close()
    {
        PopupManager.instance.HidePopup(PopupName.POPUP_RATE);
    }

    void Rate(int id)
    {
        // A later tap replaces the earlier one's pending close or mail popup.
        CancelInvoke();
        // The rating is 1-based: tapping the third star gives id 2 and a rating of 3.
        rateResult = id + 1;
        GameManager.rated = true;
        for (int i = 0; i < listStars.Count; i++)
        {
            if (i <= id)
            {
                listStars[i].image.sprite = sprStarShow;
            }
            else
            {
                listStars[i].image.sprite = sprStarHide;
            }
        }
        GameManager.dataSave.rateStar = id + 1;
        // Only the last star in the list counts as a top rating.
        if(id == listStars.Count - 1)
        {

            SUGame.Get<SUAnalytics>().Rating(GameManager.dataSave.rateStar, "OpenStore");
            Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
            Invoke("Close", 1f);
        }
        else
        {
            Invoke("ShowMailUs", 1f);
        }
    }

    void ShowMailUs()
    {
        PopupManager.instance.HidePopup(PopupName.POPUP_RATE);
        PopupManager.instance.ShowPopup(PopupName.POPUP_MAIL_US, 0.7f);
    }
}
