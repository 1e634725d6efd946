/*
 * Drives one row of the daily quest list. A save entry assigned through dailyQuestModule fixes the
 * quest id, which fills the localized description, and its progress sets the bar and one of three
 * button states. Clicking the button either pays the coin reward for a finished quest or sends the
 * player to the screen or popup where the quest can be advanced. Every click then recomputes the
 * state from the save entry and saves the game data, so the row and the stored entry stay in step.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyQuestItem : MonoBehaviour {
    public Text tInfo;
    public Text tButtonGo;
    public Text tCoinRewardValue;
    public Image iProgressBarValue;
    public Image iCoin;
    public Button bGo;
    public int stt;

    private IDDailyQuest _idDailyQuest;
    private DailyQuestSaveModule _dailyQuestModule;

    private TypeDailyQuest typeQuest;
    private int _canGetReward = 0; // 0: GO  - 1: claim - 2: done

    // status claim
    private Color cCanGetReward = new Color(1f, 1f, 1f);
    /// <summary>
    /// Grey tint for the Done state, so a claimed quest looks inactive; Go and Claim both use the
    /// plain white tint.
    /// </summary>
    private Color cCanNotGetReward = new Color(0.6f, 0.6f, 0.6f, 1f);
    /// <summary>
    /// Coins paid for each claimed quest, the same for every quest id.
    /// </summary>
    private int coinReward = 500;

    //get/ set
    public DailyQuestSaveModule dailyQuestModule {
        get {
            return _dailyQuestModule;
        }
        // The entry is stored before idDailyQuest is set, because that setter and
        // UpdateProgressBar both read the module. The id assignment refreshes the description
        // text, then the bar and button follow.
        set {
            _dailyQuestModule = value;
            idDailyQuest = value.id;
            UpdateProgressBar();
        }
    }

    public int canGetReward {
        get {
            return _canGetReward;
        }
        set {
            _canGetReward = value;
            // Only 0, 1 and 2 change the button; any other value is stored but leaves the tint and
            // label as they were.
            switch (value) {
                case 0:
                    bGo.image.color = cCanGetReward;
                    tButtonGo.text = LanguageManager.GetText(LanguageKey.msg_go);
                    break;
                case 1:
                    bGo.image.color = cCanGetReward;
                    tButtonGo.text = LanguageManager.GetText(LanguageKey.btn_claim);
                    break;
                case 2:
                    bGo.image.color = cCanNotGetReward;
                    tButtonGo.text = LanguageManager.GetText(LanguageKey.btn_done);
                    break;
            }
        }
    }
    void UpdateProgressBar() {
        // Casting to float avoids integer division: 300 of 1000 gives a fill of 0.3 rather than 0.
        iProgressBarValue.fillAmount = (float)dailyQuestModule.value / dailyQuestModule.valueNeed;
        // A reached target with isCompleted false means unclaimed, so the button shows Claim; once
        // claimed it shows Done. Below the target the state is Go even if isCompleted were already
        // set.
        if (dailyQuestModule.value >= dailyQuestModule.valueNeed) {
            if (!dailyQuestModule.isCompleted) {
                canGetReward = 1;
            } else {
                canGetReward = 2;
            }
        } else {
            canGetReward = 0;
        }
    }

    void InitDailyQuest() {
        string info = string.Empty;
        // This local target only fills the {0} placeholder in the text; the progress bar and
        // button use the module's own valueNeed instead.
        int valueNeed = 0;
        switch (idDailyQuest) {

            case IDDailyQuest.BOSS_DEFEAT_1_BOSS_HARD:
                info = LanguageManager.GetText(LanguageKey.msg_defeat_boss_hard);
                typeQuest = TypeDailyQuest.BOSS;
                valueNeed = 1;
                break;
            case IDDailyQuest.BOSS_DEFEAT_2_BOSS_MEDIUM:
                typeQuest = TypeDailyQuest.BOSS;
                info = LanguageManager.GetText (LanguageKey.msg_defeat_boss_medium);
                valueNeed = 2;

                break;
            case IDDailyQuest.BOSS_DEFEAT_3_BOSS_EASY:
                typeQuest = TypeDailyQuest.BOSS;
                info = LanguageManager.GetText (LanguageKey.msg_defeat_boss_easy);
                valueNeed = 3;
                break;
            case IDDailyQuest.BOSS_GET_1000_GOLD:
                typeQuest = TypeDailyQuest.BOSS;
                info = LanguageManager.GetText (LanguageKey.msg_bonus_gold_boss_kille);
                valueNeed = 1000;
                break;
            case IDDailyQuest.CAMPAIN_GET_1000_GOLD:
                typeQuest = TypeDailyQuest.CAMPAIN;
                info = LanguageManager.GetText (LanguageKey.msg_earn_gold_campaign);
                valueNeed = 1000;
                break;
            case IDDailyQuest.CAMPAIN_GET_VICTORY_2_TIME:
                typeQuest = TypeDailyQuest.CAMPAIN;
                info = LanguageManager.GetText (LanguageKey.msg_get_victory_campaign);
                valueNeed = 2;
                break;
            case IDDailyQuest.CAMPAIN_KILL_1000_ALIEN:
                typeQuest = TypeDailyQuest.CAMPAIN;
                info = LanguageManager.GetText (LanguageKey.msg_kill_aliens);
                valueNeed = 1000;
                break;
            case IDDailyQuest.CAMPAIN_PASS_30_WAVE:
                typeQuest = TypeDailyQuest.CAMPAIN;
                info = LanguageManager.GetText(LanguageKey.msg_pass_wave_campaign);
                valueNeed = 30;
                break;
            case IDDailyQuest.ENDLESS_GET_1000_GOLD:
                typeQuest = TypeDailyQuest.ENDLESS;
                info = LanguageManager.GetText (LanguageKey.msg_earn_gold_endless);
                valueNeed = 1000;
                break;
            case IDDailyQuest.ENDLESS_KILL_5_BOSSES:
                typeQuest = TypeDailyQuest.ENDLESS;
                info = LanguageManager.GetText (LanguageKey.msg_kill_boss_endless);
                valueNeed = 5;
                break;
            case IDDailyQuest.ENDLESS_PLAY_2_TIME:
                typeQuest = TypeDailyQuest.ENDLESS;
                info = LanguageManager.GetText(LanguageKey.msg_play_endless);
                valueNeed = 2;
                break;
            case IDDailyQuest.OTHER_ROLL_SPIN_2_TIMES:
                typeQuest = TypeDailyQuest.OTHER;
                info = LanguageManager.GetText(LanguageKey.msg_roll_lucky);
                valueNeed = 2;
                break;
            case IDDailyQuest.OTHER_UPGRADE_SPACESHIP_1_TIME:
                typeQuest = TypeDailyQuest.OTHER;
                info = LanguageManager.GetText(LanguageKey.msg_upgrade);
                valueNeed = 1;
                break;
            case IDDailyQuest.OTHER_USE_3_BOOSTERS:
                typeQuest = TypeDailyQuest.OTHER;
                info = LanguageManager.GetText(LanguageKey.msg_use_booster);
                valueNeed = 3;
                break;
            case IDDailyQuest.SOCIAL_GO_FANPAGE:
                typeQuest = TypeDailyQuest.SOCIAL;
                info = LanguageManager.GetText(LanguageKey.msg_go_to_fan_page);
                valueNeed = 1;
                break;
            case IDDailyQuest.SOCIAL_INVITE_FRIEND:
				typeQuest = TypeDailyQuest.SOCIAL;
				info = LanguageManager.GetText(LanguageKey.msg_invite_friends_by_facebook);
                valueNeed = 1;
                break;
            case IDDailyQuest.SOCIAL_WATCH_VIDEO:
				typeQuest = TypeDailyQuest.SOCIAL;
				info = LanguageManager.GetText(LanguageKey.msg_watch_video);
                valueNeed = 1;
                break;
        }
        // An id with no case leaves info empty, so the description becomes empty and typeQuest
        // keeps its earlier value. For CAMPAIN_PASS_30_WAVE the placeholder becomes 30.
        info = info.Replace("{0}", valueNeed.ToString());
        tInfo.text = info;
    }

    public IDDailyQuest idDailyQuest {
        get {
            return _idDailyQuest;
        }
        set {
            _idDailyQuest = value;
            // Every assignment, even of the same id, rebuilds the description.
            InitDailyQuest();
        }
    }

    void Awake() {
        // Registered once in Awake rather than OnEnable, so re-enabling the row does not add the
        // handler twice.
        bGo.onClick.AddListener(bGoClick);
    }

    void OnEnable() {
        // A row can be enabled before a module is assigned; the null check skips the refresh then,
        // and later enables redraw the bar, button and localized text from the entry.
        if (dailyQuestModule != null) {
            UpdateProgressBar();
            InitDailyQuest();
        }
    }

    void bGoClick() {
        // Claim: marking the entry completed first makes the UpdateProgressBar call at the end
        // switch the button to Done, so a second click pays nothing.
        if (canGetReward == 1) {
            SoundManager.instance.PlaySound(AudioClipType.CLICK);
            dailyQuestModule.isCompleted = true;
            // The coin total is read, increased by coinReward and stored as a new SafeInt. With
            // 1200 coins a claim leaves 1700.
            GameManager.dataSave.coin = new SafeInt(GameManager.dataSave.coin.GetValue() + coinReward);
            GameManager.CreateRewardEffect(5, bGo.transform.position, GameDefine.instance.sprCoin, coinReward, true);
            MenuControl.instance.InitUINotify();
        } else if (canGetReward == 0) {
            // Go: the game mode is set before level selection opens, so the window opens for the
            // mode the quest belongs to.
            switch (idDailyQuest) {
                case IDDailyQuest.BOSS_GET_1000_GOLD:
                case IDDailyQuest.BOSS_DEFEAT_3_BOSS_EASY:
                case IDDailyQuest.BOSS_DEFEAT_2_BOSS_MEDIUM:
                case IDDailyQuest.BOSS_DEFEAT_1_BOSS_HARD:
                    GameManager.currentGameMode = GameMode.BOSS;
                    WindowManager.OpenWindow(GameWindow.GW_SELECT_LEVEL);

                    break;
                case IDDailyQuest.CAMPAIN_GET_1000_GOLD:
                case IDDailyQuest.CAMPAIN_GET_VICTORY_2_TIME:
                case IDDailyQuest.CAMPAIN_PASS_30_WAVE:
                case IDDailyQuest.CAMPAIN_KILL_1000_ALIEN:
                    GameManager.currentGameMode = GameMode.CAMPAIGN;
                    WindowManager.OpenWindow(GameWindow.GW_SELECT_LEVEL);

                    break;
                case IDDailyQuest.ENDLESS_GET_1000_GOLD:
                case IDDailyQuest.ENDLESS_PLAY_2_TIME:
                case IDDailyQuest.ENDLESS_KILL_5_BOSSES:
                    GameManager.currentGameMode = GameMode.ENDLESS;
                    WindowManager.OpenWindow(GameWindow.GW_SELECT_LEVEL);
                    break;
                case IDDailyQuest.OTHER_ROLL_SPIN_2_TIMES:
                    PopupManager.instance.ShowPopup(PopupName.POPUP_SPIN_CHEST);
                    break;
                case IDDailyQuest.OTHER_UPGRADE_SPACESHIP_1_TIME:
                    PopupManager.instance.ShowPopup(PopupName.POPUP_UPGRADE_SHIP);
                    break;
                case IDDailyQuest.OTHER_USE_3_BOOSTERS:
                    // No mode is set here, so level selection opens in whatever mode
                    // GameManager.currentGameMode already holds.
                    WindowManager.OpenWindow(GameWindow.GW_SELECT_LEVEL);
                    break;
                case IDDailyQuest.SOCIAL_GO_FANPAGE:
                    PopupManager.instance.ShowPopup(PopupName.POPUP_OTHER);
                    break;
                case IDDailyQuest.SOCIAL_INVITE_FRIEND:
                    PopupManager.instance.ShowPopup(PopupName.POPUP_OTHER);
                    break;
                case IDDailyQuest.SOCIAL_WATCH_VIDEO:
                    // Progress is filled right after the video is asked to play, so the refresh
                    // below shows Claim. When no video is ready, only a notice is shown and
                    // progress is unchanged.
                    if (SUGame.Get<SUAdmob>().isRewardedVideoReady) {
                        SUGame.Get<SUAnalytics>().FreeBooster("Daily_Quest");
                        SUGame.Get<SUAdmob>().ShowRewardedVideo(RewardVideoType.Noone);
                        dailyQuestModule.value = dailyQuestModule.valueNeed;
                    } else {
                        GameManager.ShowNotify(LanguageKey.msg_no_video_show, "Caution");
                    }
                    break;
            }

            // Runs for every Go case, including the no-video notice, and closes the quest popup.
            PopupManager.instance.HidePopup(PopupName.POPUP_QUEST);
        }
        // Runs on every click, also for Done where nothing else happens, and saves the game data
        // so the completed flag and coin total persist.
        UpdateProgressBar();
        GameManager.SaveData();
    }
}
