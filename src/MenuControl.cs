/*
 * Drives the main menu screen and its badge indicators, with the latest `Awake` exposed through a
 * static `instance`. Each time the menu is enabled, it shows the top bar and localizes its labels.
 * It also resets `Time.timeScale`, stops sound effects, makes sure the home music is playing and
 * refreshes all notification badges. `Start` also refreshes the badges, and on a second or later
 * game open it shows the daily reward popup when today's gift entry is zero. The button handlers
 * play a click sound and open a window or popup.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MenuControl : MonoBehaviour
{
    public Text tPlay, tUpgrade, tDailyTask;

    public Animator shipIconAni;
    public string policyLink;

    [Header("Notify")]
    public Image iSpinChestNotify;
    public Image iQuestAchievementNotify;
    /// <summary>
    /// Each parent badge (`iSpinChestNotify`, `iQuestAchievementNotify`, `iOtherNotify`) is shown
    /// whenever any of its child badges is shown.
    /// </summary>
    public Image iSpinNotify, iChestNotify;
    public Image iQuestNotify, iAchievementNofity;
    public Image iOtherNotify, iDailyGiftNotify;

    public static MenuControl instance;

    void Awake()
    {
        instance = this;
    }

    public void InitUINotify()
    {
        CheckHaveSpinChest();
        CheckHaveQuestAchievementCanReward();
        CheckHaveDailyReward();
    }

    public void InitText()
    {
        tPlay.text = LanguageManager.GetText(LanguageKey.btn_play).ToUpper();
        tUpgrade.text = LanguageManager.GetText(LanguageKey.title_upgrade);
        tDailyTask.text = LanguageManager.GetText(LanguageKey.title_daily_task);
    }

    void OnEnable()
    {
        GameDefine.instance.topBar.SetActive(true);
        InitText();
        // Resets the time scale in case the menu is reached from a paused or slowed game.
        Time.timeScale = 1;
        this.shipIconAni.enabled = false;
        SoundManager.instance.StopSound();

        // Restarts `HOME_1` only when nothing is playing or a different clip is playing, so
        // re-enabling the menu does not restart the same track.
        if (!SoundManager.instance.AS_MUSIC.isPlaying)
        {
            SoundManager.instance.PlayMusic(AudioClipType.HOME_1);
        }
        else
        {
            if (SoundManager.instance.AS_MUSIC.clip != SoundManager.instance.GetMusicClip(AudioClipType.HOME_1))
                SoundManager.instance.PlayMusic(AudioClipType.HOME_1);
        }

        this.InitUINotify();
    }

    void Start()
    {
        this.InitUINotify();

        // `dailyCount` is used as a 1-based day index, so it must be at least 1.
        if (GameManager.dataSave.listDailyGift[GameManager.dataSave.dailyCount - 1] == 0)
        {
            // Skips the automatic popup on a first open; the badge still shows.
            if (GameManager.dataSave.openGameCount >= 2)
            {
                PopupManager.instance.ShowPopup(PopupName.POPUP_DAILY_REWARD, 0.7f);
            }
        }
    }

    public void StartShipIconAni()
    {
        this.shipIconAni.enabled = true;
    }

    public void Play()
    {
        SoundManager.instance.PlaySound(AudioClipType.CLICK);
        WindowManager.OpenWindow(GameWindow.GW_SELECT_LEVEL);
    }

    public void OpenPolicySite()
    {
        Application.OpenURL(policyLink);
    }

    public void ShowUpgradeShipPopup()
    {
        SoundManager.instance.PlaySound(AudioClipType.CLICK);
        PopupManager.instance.ShowPopup(PopupName.POPUP_UPGRADE_SHIP);
    }

    public void ShowSpin()
    {
        SoundManager.instance.PlaySound(AudioClipType.CLICK);
        PopupManager.instance.ShowPopup(PopupName.POPUP_SPIN_CHEST, 1f);
    }

    public void ShowSetting()
    {
        SoundManager.instance.PlaySound(AudioClipType.CLICK);
        PopupManager.instance.ShowPopup(PopupName.POPUP_SETTING, 0.7f);
    }

    public void ShowDailyTask()
    {
        SoundManager.instance.PlaySound(AudioClipType.CLICK);
        PopupManager.instance.ShowPopup(PopupName.POPUP_QUEST);
    }

    /// <summary>
    /// Only the click sound is played here.
    /// </summary>
    public void ShowRate()
    {
        SoundManager.instance.PlaySound(AudioClipType.CLICK);
    }

    public void ShowTop()
    {
        SoundManager.instance.PlaySound(AudioClipType.CLICK);
    }

    public void ShowDailyGift()
    {
        SoundManager.instance.PlaySound(AudioClipType.CLICK);
        PopupManager.instance.ShowPopup(PopupName.POPUP_DAILY_REWARD, 0.7f);
    }

    public void ShowOther()
    {
        SoundManager.instance.PlaySound(AudioClipType.CLICK);
        PopupManager.instance.ShowPopup(PopupName.POPUP_OTHER);
    }

    private void CheckHaveDailyReward()
    {
        bool haveReward = false;
        // Uses the same zero-entry test as `Start`: if `dailyCount` is 3, it checks
        // `listDailyGift[2]`.
        if (GameManager.dataSave.listDailyGift[GameManager.dataSave.dailyCount - 1] == 0)
        {
            haveReward = true;
        }

        // Badges are hidden first so that a claimed reward clears them on refresh.
        this.iOtherNotify.gameObject.SetActive(false);
        this.iDailyGiftNotify.gameObject.SetActive(false);

        if (haveReward)
        {
            this.iOtherNotify.gameObject.SetActive(true);
            this.iDailyGiftNotify.gameObject.SetActive(true);
        }
    }

    public void CheckHaveQuestAchievementCanReward()
    {
        // All three badges are reset first and then only switched on, so the parent badge can be
        // shown by quests, achievements or both.
        this.iQuestAchievementNotify.gameObject.SetActive(false);
        this.iQuestNotify.gameObject.SetActive(false);
        this.iAchievementNofity.gameObject.SetActive(false);

        // Check daily Quest điểm thưởng hàng ngày
        bool haveDailyQuestReward = false;
        for (int i = 0; i < GameManager.dataSave.dailyQuestReward.Length; i++)
        {
            if (GameManager.dataSave.dailyQuestReward[i] == ClaimStatus.CAN)
            {
                haveDailyQuestReward = true;
                break;
            }
        }

        // Check daily Quest
        for (int i = 0; i < GameManager.dataSave.listDailyQuest.Count; i++)
        {
            DailyQuestSaveModule quest = GameManager.dataSave.listDailyQuest[i];
            // A quest counts when its progress has reached the target and it has not yet been
            // marked completed.
            if (quest.value >= quest.valueNeed && quest.isCompleted == false)
            {
                haveDailyQuestReward = true;
                break;
            }
        }

        if (haveDailyQuestReward)
        {
            this.iQuestAchievementNotify.gameObject.SetActive(true);
            this.iQuestNotify.gameObject.SetActive(true);
        }

        //Achievement

        bool haveAchievementReward = false;
        if (GameManager.dataSave.listAchievement.Count > 0)
        {
            // Checks one index per group of six data entries: 24 entries give indices 0 to 3, each
            // passed to `GameManager.CheckAchievementReward`.
            for (int i = 0; i < GameManager.AchievementDataList.Count / 6; i++)
            {
                if (GameManager.CheckAchievementReward(i))
                {
                    haveAchievementReward = true;
                    break;
                }
            }
        }

        if (haveAchievementReward)
        {
            this.iQuestAchievementNotify.gameObject.SetActive(true);
            this.iAchievementNofity.gameObject.SetActive(true);
        }
    }

    private void CheckHaveSpinChest()
    {
        this.iSpinNotify.gameObject.SetActive(false);
        this.iChestNotify.gameObject.SetActive(false);
        this.iSpinChestNotify.gameObject.SetActive(false);
        // A spin is available with a pending free spin (value 1) or any spin count left.
        if (GameManager.dataSave.haveFreeSpin.GetValue() == 1 || GameManager.dataSave.spinCount.GetValue() > 0)
        {
            this.iSpinChestNotify.gameObject.SetActive(true);
            this.iSpinNotify.gameObject.SetActive(true);
        }

        // A chest type counts only when the player owns at least one and its open flag is set;
        // either type lights the same chest badge.
        if (GameManager.dataSave.chestEpicCount.GetValue() > 0 && GameManager.dataSave.canOpenEpicChest)
        {
            this.iSpinChestNotify.gameObject.SetActive(true);
            this.iChestNotify.gameObject.SetActive(true);
        }

        if (GameManager.dataSave.chestNormalCount.GetValue() > 0 && GameManager.dataSave.canOpenNormalChest)
        {
            this.iSpinChestNotify.gameObject.SetActive(true);
            this.iChestNotify.gameObject.SetActive(true);
        }
    }
}
