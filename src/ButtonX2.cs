using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Win-popup offer: a rewarded video doubles the gold just won (maxCoin, set by PopupWin).
/// </summary>
public class ButtonX2 : MonoBehaviour
{
    public static ButtonX2 instance;
    public int maxCoin;
    public Text tCoin;

    void Awake()
    {
        instance = this;
    }

    public void Init()
    {
        tCoin.text = "x2 " + maxCoin;
    }

    public void OnClick()
    {
        SoundManager.instance.PlaySound(AudioClipType.CLICK);
        SUGame.Get<SUAdmob>().ShowRewardedVideo(RewardVideoType.X2Gold);
    }

    /// <summary>
    /// PopupWin already paid maxCoin once, so paying it again doubles the win.
    /// </summary>
    public void Reward()
    {
        GameManager.UpdateSaveItem(PackItemType.Coin, maxCoin);
        GameManager.SaveData();
        GameManager.CreateRewardEffect(5, transform.position, GameDefine.instance.sprCoin, maxCoin);
        gameObject.SetActive(false);
    }
}
