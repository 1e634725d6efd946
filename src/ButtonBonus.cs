using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Win-popup offer: a rewarded video pays a bonus of maxCoin gold.
/// </summary>
public class ButtonBonus : MonoBehaviour
{
    public static ButtonBonus instance;
    public int maxCoin = 500;
    public Text tCoin;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// PopupWin only shows this button, so it sets itself up each time it appears.
    /// </summary>
    void OnEnable()
    {
        Init();
    }

    public void Init()
    {
        tCoin.text = "+" + maxCoin;
    }

    public void OnClick()
    {
        SoundManager.instance.PlaySound(AudioClipType.CLICK);
        SUGame.Get<SUAdmob>().ShowRewardedVideo(RewardVideoType.Bonus);
    }

    public void Reward()
    {
        GameManager.UpdateSaveItem(PackItemType.Coin, maxCoin);
        GameManager.SaveData();
        GameManager.CreateRewardEffect(5, transform.position, GameDefine.instance.sprCoin, maxCoin);
        gameObject.SetActive(false);
    }
}
