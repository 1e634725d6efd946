using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The save-life popup: a rewarded video brings the ship back, declining ends the run.
/// </summary>
public class PopupSaveMe : MonoBehaviour
{
    public Text tWatchVideo;

    void OnEnable()
    {
        tWatchVideo.text = LanguageManager.GetText(LanguageKey.msg_watch_video);
    }

    public void WatchVideo()
    {
        SoundManager.instance.PlaySound(AudioClipType.CLICK);
        if (SUGame.Get<SUAdmob>().isRewardedVideoReady)
        {
            SUGame.Get<SUAdmob>().ShowRewardedVideo(RewardVideoType.AddOneLife);
        }
        else
        {
            GameManager.ShowNotify(LanguageKey.msg_no_video_show);
        }
    }

    public void Close()
    {
        SoundManager.instance.PlaySound(AudioClipType.CLICK);
        PopupManager.instance.HidePopup(PopupName.POPUP_SAVE_LIFE);
        GameManager.gameState = GameState.LOSE_POPUP;
        GameplayControl.instance.CancelAllInvokeMethod();
        GameplayPopupControl.instance.ShowPopup();
    }

    /// <summary>
    /// The finished-video path: hides this popup and lets SUAdmob's own ResumeGame bring the ship
    /// back, as its AdMob reward does.
    /// </summary>
    public static void ResumeGame()
    {
        PopupManager.instance.HidePopup(PopupName.POPUP_SAVE_LIFE);
        SUGame.Get<SUAdmob>().SendMessage("ResumeGame");
    }
}
