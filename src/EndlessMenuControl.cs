/*
 * Fills the endless-mode panel from saved progress each time it is enabled and hands out an epic
 * chest for every 20 waves reached. Rewards are tiered by endlessRewardLevel: Claim credits the
 * chest, moves to the next tier, redraws the panel and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class EndlessMenuControl : MonoBehaviour
{
    public Text tEndless;
    public Text tInfo;

    public Text tStartprogressValue;
    public Text tEndProgressValue;

    public Text tClaim;
    
    public Text tReward;
    public Text tRewardValue;
    public Text tHighestWave;
    public Text tTime;

    public Text tPlay;



    public Button bClaim;

    public Image iProgressBarValue;
    public Image iRewardChest;

    StringBuilder sb;
    string info;

    string sTime;
    int time;

    private void OnEnable()
    {
        Init();
    }

    void Init()
    {
        tPlay.text = LanguageManager.GetText(LanguageKey.btn_play);
        tClaim.text = LanguageManager.GetText(LanguageKey.btn_claim);

        tEndless.text = LanguageManager.GetText(LanguageKey.title_endless);
        info = LanguageManager.GetText(LanguageKey.msg_in_this_mode_earn_gold);
        info = info.Replace("{0}", "10");
        tInfo.text = info;

        tReward.text = LanguageManager.GetText(LanguageKey.title_reward);
        tHighestWave.text = LanguageManager.GetText(LanguageKey.msg_highest_wave) + " <color=#e6ff00ff>" + GameManager.dataSave.endlessHighestWave.ToString() + "</color>";

        time = GameManager.dataSave.endlessTime.GetValue();

        // Seconds formatted as hh:mm:ss, e.g. 3725 gives 01:02:05; hours are not wrapped at 24.
        sTime = (time / 3600).ToString("00") + ":" + (time % 3600 / 60).ToString("00") + ":" + (time % 60).ToString("00");
        tTime.text = LanguageManager.GetText(LanguageKey.msg_time) + " <color=#e6ff00ff>" + sTime + "</color>";

        // Tier n spans waves 20n to 20(n+1); with endlessRewardLevel 2 the labels read 40 and 60
        // and Claim appears once the highest wave reaches 60.
        tStartprogressValue.text =  (GameManager.dataSave.endlessRewardLevel.GetValue() * 20).ToString();
        tEndProgressValue.text = ((GameManager.dataSave.endlessRewardLevel.GetValue() + 1) * 20).ToString();

        if (GameManager.dataSave.endlessHighestWave.GetValue() >= (GameManager.dataSave.endlessRewardLevel.GetValue() + 1) * 20)
        {
            bClaim.gameObject.SetActive(true);
        }
        else
        {
            bClaim.gameObject.SetActive(false);
        }

        // The cast keeps the division in floats; the fill runs from zero to the tier's end, not
        // from its start, so highest wave 50 at tier 2 shows 50/60, about 0.83.
        iProgressBarValue.fillAmount = (float) GameManager.dataSave.endlessHighestWave.GetValue() / ((GameManager.dataSave.endlessRewardLevel.GetValue() + 1) * 20);
    }

    public void Play()
    {
        SoundManager.instance.PlaySound(AudioClipType.CLICK);
        PopupManager.instance.ShowPopup(PopupName.POPUP_LEVEL, 0.7f, 0f);
    }

    public void Claim()
    {
        GameManager.CreateRewardEffect(1, this.iRewardChest.transform.position, GameDefine.instance.sprChestEpic, 1, true);
        GameManager.dataSave.chestEpicCount += new SafeInt(1);
        GameManager.dataSave.endlessRewardLevel++;
        Init();
        GameManager.SaveData();
    }
}
