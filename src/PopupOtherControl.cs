/*
 * Backs the "other" menu popup, with its daily gift, social, rate, share and more-games buttons.
 * Labels are relocalized on every enable. The Facebook SDK is initialized in `Awake`, before any
 * share or invite call. Opening the fan page and sharing through Messenger each add progress to a
 * social daily quest. The share and invite results are only logged.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook;
using Facebook.Unity;
using DG.Tweening;

public class PopupOtherControl : MonoBehaviour
{
    public Text tDailyGift;
    public Text tInviteFriends;
    public Text tLikePage;
    public Text tRateUs;
    public Text tMoreGames;
    public Text tShareGame;
    
    void OnEnable()
    {
        this.InitText();
    }

    private void InitText()
    {
        this.tDailyGift.text = LanguageManager.GetText(LanguageKey.title_dailygift);
        this.tInviteFriends.text = LanguageManager.GetText(LanguageKey.btn_invite_fr);
        this.tLikePage.text = LanguageManager.GetText(LanguageKey.btn_fanpage);
        this.tRateUs.text = LanguageManager.GetText(LanguageKey.btn_likeus);
        this.tMoreGames.text = LanguageManager.GetText(LanguageKey.btn_moregame);
        this.tShareGame.text = LanguageManager.GetText(LanguageKey.btn_sharegame);
    }    

    void Awake()
    {
        FB.Init();
    }

    public void ViewFanPage()
    {
        // If the given app package is installed, the app-scheme fan page URL is opened as is.
        if (AndroidNativeFunctions.isInstalledApp("com.facebook.katana"))
        {
            Application.OpenURL(GameDefine.instance.fanpageUrl);
        }
        else
        {
            // Otherwise the app-scheme prefix is replaced with the web prefix so a browser can
            // open the same page.
            var url = GameDefine.instance.fanpageUrl.Replace("fb://page/", "https://www.facebook.com/");
            Application.OpenURL(url);
        }
        // Quest progress is added whichever branch opened the page.
        DailyQuestControl.IncreaseQuestValue(IDDailyQuest.SOCIAL_GO_FANPAGE, 1);
    }

    public void InviteFriendFB()
    {
        var appLink = new System.Uri("https://play.google.com/store/movies/details/Deadpool?id=_Dc1JcdJl1Q");
        System.Uri previewImageLink = new System.Uri("https://lh3.googleusercontent.com/BseWn3EYwRd2LnO6dXUGspH8ymYXkO5SG8opLQcn1QTonfTsFl7Jl1uPTW8icMFB54PU=w200-h300-rw");
        // The invite outcome reaches `InviteFBCallBack`, which only logs the raw result.
        FB.Mobile.AppInvite(appLink, previewImageLink, InviteFBCallBack)
        ;
    }

    private void InviteFBCallBack(IAppInviteResult result)
    {
        Debug.Log("Result : " + result.RawResult);
    }
    
    public void InviteFirebase()
    {
    }
    
    public void Rate()
    {
        // Rating is handed off to the rate popup.
        PopupManager.instance.ShowPopup(PopupName.POPUP_RATE, 0.7f);
    }

    public void Share()
    {
        // The store link is built from this app's own identifier, so it follows the build's
        // package name.
        FB.ShareLink(
            new System.Uri("https://play.google.com/store/apps/details?id=" + Application.identifier),
            "Protect your Galaxy",
            "Become a hero",
            new System.Uri("https://files.example/share-image.jpg?dl=1"),
        this.ShareCallBack);
    }

    private void ShareCallBack(IShareResult result)
    {
        Debug.Log("Share result : " + result.RawResult);
        // A cancelled share is logged on the same path as an error.
        if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("ShareLink Error: " + result.Error);
        }
        else if (!string.IsNullOrEmpty(result.PostId))
        {
            // Print post identifier of the shared content
            Debug.Log(result.PostId);
        }
        else
        {
            // Share succeeded without postID
            Debug.Log("ShareLink success!");
        }
    }
    
    public void MoreGames()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
    }

    public void ShareViaFBMessenger()
    {
        if (AndroidNativeFunctions.isInstalledApp("com.facebook.orca"))
        {
            // Both query values are escaped before being appended to the Messenger URL.
            Application.OpenURL("fb-messenger://share?link=" + System.Uri.EscapeUriString("https://play.google.com/store/apps/details?id=" + Application.identifier) + "&app_id=" + System.Uri.EscapeUriString("YOUR_FACEBOOK_APP_ID"));
            // The quest only advances when Messenger is installed and the link was opened.
            DailyQuestControl.IncreaseQuestValue(IDDailyQuest.SOCIAL_INVITE_FRIEND, 1);
        }
        else
        {
            // Without Messenger, a toast is shown and no quest progress is added.
            AndroidNativeFunctions.ShowToast("Facebook Messenger are missing", true);
        }
    }
}
