/*
 * Runs the feedback popup that the rating popup opens for lower ratings. Both buttons log the
 * saved star count to analytics and close the popup. Closing during play sets the win-popup state
 * and shows the gameplay popup. MailUs also clears the rated flag and opens a pre-filled mail
 * draft with the device model and OS.
 */
using UnityEngine;

public class PopupMailUsControl : MonoBehaviour
{
    public int rateStar;
    public void MailUs()
    {
        SUGame.Get<SUAnalytics>().Rating(GameManager.dataSave.rateStar, "MailUs");
        GameManager.rated = false;
        SendMail();
        Close();
    }

    public void NotNoew()
    {
        SUGame.Get<SUAnalytics>().Rating(GameManager.dataSave.rateStar, "NotNow");
        Close();
    }

    void Close()
    {
        PopupManager.instance.HidePopup(PopupName.POPUP_MAIL_US);
        if (WindowManager.GetOpeningWindow() == GameWindow.GW_PLAY)
        {
            GameManager.gameState = GameState.WIN_POPUP;
            GameplayPopupControl.instance.ShowPopup();
        }
    }


    public void SendMail()
    {
        string email = "feedback@studio.example";
        string subject = MyEscapeURL("FEEDBACK");
        string body = MyEscapeURL("Please leave your feedback here: \n\n\n\n\n_____________________\n\nPlease Do Not Modify This:\n\nModel: " + SystemInfo.deviceModel + "\nOS: " + SystemInfo.operatingSystem + "\n_____________________");
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    string MyEscapeURL(string url)
    {
        // EscapeURL writes spaces as '+'; swapping them for %20 lets the mailto subject and body
        // decode spaces correctly.
        return WWW.EscapeURL(url).Replace("+", "%20");
    }
}
