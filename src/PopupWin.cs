/*
 * Victory popup. Each time it is enabled it localizes its labels, works out stage and boss gold,
 * and credits the total, doubled when the save has double gold forever. It also records quest,
 * achievement, star and boss crystal progress, saves, and may offer a rewarded-ad bonus.
 * ResultEffect then reveals the result rows and sets canGoOut only at its end, so GotoMenu,
 * Upgrade, Next and Replay do nothing until the reveal finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PopupWin : MonoBehaviour
{
    /// <summary>
    /// gold is the stage reward, bossGold the boss reward and totalGold their sum after any
    /// doubling. OnEnable sets all three and ResultEffect reads them.
    /// </summary>
    int gold;
    int totalGold;
    int bossGold;

    public Button bNext, bReplay;
    /// <summary>
    /// Gate for the exit buttons. OnEnable clears it and ResultEffect sets it again at the end of
    /// the reveal.
    /// </summary>
    bool canGoOut = true;
    public Sprite sprNext, sprReplay;
    public Text tTitle;
    public Text tTimeTitle;
    public Text tGoldTile;
    public Text tBossTitle;
    public Text tTotalGoldTitle;

    public GameObject bBonus;
    public ButtonX2 buttonX2;

    int bossLevel;

    public Text tTime;
    public Text tGold;
    public Text tBossKill;
    public Text tTotalGold;

    void InitText()
    {
        tTitle.text = LanguageManager.GetText(LanguageKey.popup_victory);
        tTimeTitle.text = LanguageManager.GetText(LanguageKey.msg_time);
        tGoldTile.text = LanguageManager.GetText(LanguageKey.msg_gold);
        tBossTitle.text = LanguageManager.GetText(LanguageKey.msg_boss_kill);
        tTotalGoldTitle.text = LanguageManager.GetText(LanguageKey.msg_total_gold);
    }

    void OnDisable()
    {
        bBonus.SetActive(false);
        buttonX2.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        InitText();

        SUGame.Get<SUAnalytics>().LevelComplete(GameManager.currentLevel);
        GameManager.currentLevelTemp = GameManager.currentLevel; //Luu current level de phuc vu xay dung level tiep theo

        // Only campaign shows the Next button.
        switch (GameManager.currentGameMode)
        {
            case GameMode.CAMPAIGN:
                bNext.gameObject.SetActive(true);

                break;

            case GameMode.ENDLESS:
                bNext.gameObject.SetActive(false);

                break;

            case GameMode.BOSS:
                bNext.gameObject.SetActive(false);

                break;
        }

        canGoOut = false; // khong cho di chuyen den menu play

        SoundManager.instance.StopMusic();
        SoundManager.instance.PlaySoundOnly(AudioClipType.VICTORY_1);
        PlayerController.Instance.StopSlowMotionEffect();

        // Rows start hidden, and SetText shows each parent row as its value is revealed.
        tTime.transform.parent.gameObject.SetActive(false);
        tGold.transform.parent.gameObject.SetActive(false);
        tBossKill.transform.parent.gameObject.SetActive(false);
        tTotalGold.transform.parent.gameObject.SetActive(false);

        GameplayControl.instance.CancelAllInvokeMethod();

        // The coroutine waits one second before its first read, so the gold values computed below
        // are ready in time.
        StartCoroutine(ResultEffect());

        // point is 10 once the stage's saved star already reaches the chosen difficulty, and 100
        // otherwise. A replay at the same or lower difficulty therefore pays a tenth of a first
        // clear.
        int point = GameManager.dataSave.listStage[GameManager.currentLevel].star.GetValue() >= GameManager.difficultLevelCampaign ? 10 : 100;
        bossGold = 0;
        if (GameManager.isBossLevel)
        {
            // Example: level 8 with point 100 gives 1000 + 12 * 100 = 2200.
            bossGold = 1000 + (GameManager.currentLevel + 4) * point;
        }
        // Levels 41 and up grow at half rate: level 50 gives (25 + 30) * point. Trace for level
        // 10, point 100, maxWave 10 and difficulty 3: 19 * 100 = 1900, plus 19 * 10 = 2090, times
        // 1 + 2 * 0.25 = 1.5, gives 3135.
        gold = GameManager.currentLevel >= 41 ? (GameManager.currentLevel / 2 + 30) * point : (GameManager.currentLevel + 9) * point;
        gold += (9 + GameManager.currentLevel) * GameplayControl.instance.maxWave;
        gold = (int)(gold * (1 + (GameManager.difficultLevelCampaign - 1) * 0.25f));
        if (GameManager.currentGameMode == GameMode.BOSS)
        {
            gold = 0;
            // Boss mode pays no stage gold. Every fourth level maps to one boss, so level 8 gives
            // index 1, and an index outside 0 to 49 falls back to 0.
            bossLevel = (GameManager.currentLevel / 4) - 1;
            bossLevel = (bossLevel < 0 || bossLevel >= 50) ? 0 : bossLevel;
            // Playing at or above one past the saved boss star pays the first-clear reward. With
            // star 1, difficulty 2, level 8 and point 100 that is 1000 + (500 + 800) = 2300.
            // Otherwise it is 100 + level * point.
            var firstClearDifficulty = GameManager.dataSave.listBossSaveData[bossLevel].star + 1;
            if (GameManager.difficultLevelCampaign >= firstClearDifficulty)
            {
                bossGold = 1000 + ((GameManager.difficultLevelCampaign - 1) * 500 + GameManager.currentLevel * point);
            }
            else
            {
                bossGold = 100 + (GameManager.currentLevel * point);
            }
        }

        totalGold = gold + bossGold;

        // Doubling comes after the sum. The gold and boss rows still show the undoubled values,
        // and only the total row shows the doubled one.
        if (GameManager.dataSave.isDoubleGoldForever)
        {
            totalGold += totalGold;
        }

        if (GameManager.currentGameMode == GameMode.CAMPAIGN)
        {
            AchievementControl.GetAchievementSaveInfo(LanguageKey.msg_get_victory_campaign).completedValue++;
            DailyQuestControl.IncreaseQuestValue(IDDailyQuest.CAMPAIN_GET_1000_GOLD, totalGold);
            DailyQuestControl.IncreaseQuestValue(IDDailyQuest.CAMPAIN_GET_VICTORY_2_TIME, 1);
            DailyQuestControl.IncreaseQuestValue(IDDailyQuest.CAMPAIN_KILL_1000_ALIEN, GameplayControl.instance.totalEnemyKilledInOneLevel);
        }
        else if (GameManager.currentGameMode == GameMode.ENDLESS)
        {
            DailyQuestControl.IncreaseQuestValue(IDDailyQuest.ENDLESS_GET_1000_GOLD, totalGold);
        }
        else if (GameManager.currentGameMode == GameMode.BOSS)
        {
            // When this index falls outside 0 to 49, all boss bookkeeping and the boss gold quest
            // are skipped.
            int bossIndex = (GameManager.currentLevel / 4) - 1;
            if (bossIndex >= 0 && bossIndex < 50)
            {
                var dropPercent = GameManager.bossInfo.bossInfo[bossIndex].easyCrystalDropPercent;
                // Each difficulty case draws Range(0, 100) and awards one crystal when the draw is
                // below that difficulty's drop percent, but only while its drop count is under its
                // cap. For example, 30 percent drops on draws 0 to 29. Any difficulty other than
                // 1, 2 or 3 changes nothing.
                switch (GameManager.difficultLevelCampaign)
                {
                    case 1:
                        // The saved star rises to the played difficulty; an easier win keeps a
                        // higher star from an earlier harder win.
                        GameManager.dataSave.listBossSaveData[bossIndex].star = System.Math.Max(GameManager.dataSave.listBossSaveData[bossIndex].star, 1);
                        dropPercent = GameManager.bossInfo.bossInfo[bossIndex].easyCrystalDropPercent;
                        if (GameManager.dataSave.listBossSaveData[bossIndex].easyCrystalDropCount < GameManager.bossInfo.bossInfo[bossIndex].easyMax)
                        {
                            var dropped = Random.Range(0, 100) < dropPercent ? true : false;
                            if (dropped)
                            {
                                GameManager.CreateRewardEffect(1, new Vector3(0, 0, 0), GameDefine.instance.sprCrystal, 1);
                                GameManager.dataSave.crystal += new SafeInt(1);
                                GameManager.dataSave.listBossSaveData[bossIndex].easyCrystalDropCount += 1;
                            }    
                        }

                        break;

                    case 2:
                        GameManager.dataSave.listBossSaveData[bossIndex].star = System.Math.Max(GameManager.dataSave.listBossSaveData[bossIndex].star, 2);
                        dropPercent = GameManager.bossInfo.bossInfo[bossIndex].mediumCrystalDropPercent;
                        if (GameManager.dataSave.listBossSaveData[bossIndex].mediumCrystalDropCount < GameManager.bossInfo.bossInfo[bossIndex].mediumMax)
                        {
                            var dropped = Random.Range(0, 100) < dropPercent ? true : false;
                            if (dropped)
                            {
                                GameManager.CreateRewardEffect(1, new Vector3(0, 0, 0), GameDefine.instance.sprCrystal, 1);
                                GameManager.dataSave.crystal += new SafeInt(1);
                                GameManager.dataSave.listBossSaveData[bossIndex].mediumCrystalDropCount += 1;
                            }
                        }

                        break;

                    case 3:
                        // Set outright to 3, since no case here sets a higher star.
                        GameManager.dataSave.listBossSaveData[bossIndex].star = 3;
                        dropPercent = GameManager.bossInfo.bossInfo[bossIndex].hardCrystalDropPercent;
                        if (GameManager.dataSave.listBossSaveData[bossIndex].hardCrystalDropCount < GameManager.bossInfo.bossInfo[bossIndex].hardMax)
                        {
                            var dropped = Random.Range(0, 100) < dropPercent ? true : false;
                            if (dropped)
                            {
                                GameManager.CreateRewardEffect(1, new Vector3(0, 0, 0), GameDefine.instance.sprCrystal, 1);
                                GameManager.dataSave.crystal += new SafeInt(1);
                                GameManager.dataSave.listBossSaveData[bossIndex].hardCrystalDropCount += 1;
                            }
                        }

                        break;
                }

                DailyQuestControl.IncreaseQuestValue(IDDailyQuest.BOSS_GET_1000_GOLD, totalGold);
            }
        }

        if (GameManager.currentGameMode == GameMode.CAMPAIGN)
        {
            // The stage star only ever rises. This is what lowers point to 10 for later replays at
            // that difficulty or below.
            if (GameManager.difficultLevelCampaign > GameManager.dataSave.listStage[GameManager.currentLevel].star.GetValue())
            {
                GameManager.dataSave.listStage[GameManager.currentLevel].star = GameManager.difficultLevelCampaign;
            }

            // Only clearing the frontier level unlocks the next one, so replaying an older level
            // leaves levelMax unchanged.
            if (GameManager.dataSave.levelMax.GetValue() == GameManager.currentLevel) // so sánh level max hiện tại
            {
                GameManager.dataSave.levelMax++;
                AchievementControl.GetAchievementSaveInfo(LanguageKey.msg_pass_level).completedValue = GameManager.dataSave.levelMax.GetValue();
            }
        }

        GameManager.dataSave.coin += totalGold; // Cong vao coin chinh
        // When a rewarded video is ready, an even draw shows either the bonus button or the x2
        // button, whose cap is the credited total.
        if (SUGame.Get<SUAdmob>().isRewardedVideoReady)
        {
            var roll = Random.Range(0, 100);

            if (roll < 50)
            {
                bBonus.SetActive(true);
            }
            else
            {
                buttonX2.gameObject.SetActive(true);
                buttonX2.maxCoin = totalGold;
                buttonX2.Init();
            }
        }
        // Saved last, so crystals, stars, unlocks and coins all persist together.
        GameManager.SaveData();
    }

    /// <summary>
    /// Reveals time, gold, boss gold and total in that order, after one second and then 0.1 seconds
    /// apart. WaitForSeconds counts scaled time.
    /// </summary>
    IEnumerator ResultEffect()
    {
        yield return new WaitForSeconds(1f);
        SetText(tTime, GameplayControl.instance.time);

        yield return new WaitForSeconds(0.1f);
        SetText(tGold, gold);

        yield return new WaitForSeconds(0.1f);
        SetText(tBossKill, bossGold);

        yield return new WaitForSeconds(0.1f);
        SetText(tTotalGold, totalGold);

        // The coin effect starts only once the total is visible, and after it the buttons are
        // released.
        GameManager.CreateRewardEffect(5, transform.position, GameDefine.instance.sprCoin, totalGold, false);
        canGoOut = true;
    }

    /// <summary>
    /// Shows the row and writes the value. It then moves the text one unit left and one unit up and
    /// tweens it back over 0.2 seconds with an overshoot. SetUpdate(true) runs the tween on
    /// unscaled time.
    /// </summary>
    void SetText(Text text, int value)
    {
        text.transform.parent.gameObject.SetActive(true);
        text.text = value.ToString();
        Vector3 startPos = text.transform.position;
        text.transform.position = text.transform.position - new Vector3(1, -1, 0);
        text.transform.DOMove(startPos, 0.2f).SetEase(Ease.OutBack).SetUpdate(true);
    }

    public void GotoMenu()
    {
        if (!canGoOut)
        {
            return;
        }

        // The ad request is skipped while isLevelShowRatePopup is set.
        if (!GameManager.isLevelShowRatePopup)
        {
            SUGame.Get<SUAdmob>().ShowIads();
        }

        SoundManager.instance.PlaySound(AudioClipType.CLICK);
        gameObject.SetActive(false);
        GameplayPopupControl.instance.GotoMenu();
    }

    /// <summary>
    /// Same exit as GotoMenu but without the ad, and it then opens the ship upgrade popup over the
    /// menu.
    /// </summary>
    public void Upgrade()
    {
        if (!canGoOut)
        {
            return;
        }

        SoundManager.instance.PlaySound(AudioClipType.CLICK);
        gameObject.SetActive(false);
        GameplayPopupControl.instance.GotoMenu();
        PopupManager.instance.ShowPopup(PopupName.POPUP_UPGRADE_SHIP);
    }

    public void Next()
    {
        if (!canGoOut)
        {
            return;
        }

        SoundManager.instance.PlaySound(AudioClipType.CLICK);

        switch (GameManager.currentGameMode)
        {
            case GameMode.CAMPAIGN:
                PopupManager.instance.HidePopup(PopupName.POPUP_WIN);

                if (!GameManager.isLevelShowRatePopup)
                {
                    SUGame.Get<SUAdmob>().ShowIads();
                }

                // OnEnable has already raised levelMax, so after winning the frontier level
                // currentLevel is levelMax - 1. For example, clearing 7 selects level 8, which is
                // marked a boss level because 8 % 4 == 0, and the level popup opens automatically.
                if (GameManager.currentLevel >= GameManager.dataSave.levelMax.GetValue() - 1)
                {
                    GameManager.currentLevel = GameManager.dataSave.levelMax.GetValue();
                    GameManager.isBossLevel = GameManager.currentLevel % 4 == 0;

                    GameManager.isAutoShowPopupLevel = true;
                }
                WindowManager.OpenWindow(GameWindow.GW_SELECT_LEVEL);

                break;

            // Boss and endless restart in place: the boss bars are hidden, the play window opens
            // and a new game starts.
            case GameMode.BOSS:
                GameDefine.instance.bossHpBar.gameObject.SetActive(false);
                GameDefine.instance.bossHpBar2.gameObject.SetActive(false);
                PopupManager.instance.HidePopup(PopupName.POPUP_LOSE);

                WindowManager.OpenWindow(GameWindow.GW_PLAY);
                GameplayControl.instance.StartNewGame();

                break;

            case GameMode.ENDLESS:
                GameDefine.instance.bossHpBar.gameObject.SetActive(false);
                GameDefine.instance.bossHpBar2.gameObject.SetActive(false);
                PopupManager.instance.HidePopup(PopupName.POPUP_LOSE);

                WindowManager.OpenWindow(GameWindow.GW_PLAY);
                GameplayControl.instance.StartNewGame();

                break;
        }
    }

    public void Replay()
    {
        if (!canGoOut)
        {
            return;
        }

        // Restores the level recorded in OnEnable, so the replay targets the level just won even
        // if currentLevel changed since.
        GameManager.currentLevel = GameManager.currentLevelTemp;

        switch (GameManager.currentGameMode)
        {
            case GameMode.CAMPAIGN:
                {
                    // Campaign replay reopens the level popup instead of restarting directly, and
                    // only for a level no higher than levelMax.
                    if (GameManager.currentLevel <= GameManager.dataSave.levelMax.GetValue())
                    {
                        PopupManager.instance.HidePopup(PopupName.POPUP_WIN);
                        PopupManager.instance.HidePopup(PopupName.POPUP_LOSE);

                        if (!GameManager.isLevelShowRatePopup)
                        {
                            SUGame.Get<SUAdmob>().ShowIads();
                        }

                        PopupManager.instance.ShowPopup(PopupName.POPUP_LEVEL, 0.7f);
                    }
                }

                break;

            case GameMode.BOSS:
            case GameMode.ENDLESS:
                {
                    GameDefine.instance.bossHpBar.gameObject.SetActive(false);
                    GameDefine.instance.bossHpBar2.gameObject.SetActive(false);
                    PopupManager.instance.HidePopup(PopupName.POPUP_LOSE);
                    PopupManager.instance.HidePopup(PopupName.POPUP_WIN);

                    WindowManager.OpenWindow(GameWindow.GW_PLAY);
                    GameplayControl.instance.StartNewGame();
                }

                break;
        }
    }
}
