/*
 * Drives the level-select screen through its three game modes by tapping scene paths and reading
 * the printed screen, then checks the saved state that results. Map starts a fresh game, sets the
 * highest level and opens the map on one mode's tab; a test then taps further buttons or hands
 * control to Play, which touches the screen each frame until a condition holds. Quest rewrites the
 * first daily quest slot so a test can watch its counter, and Achieved reads an achievement's
 * completed count. Tests that check persistence relaunch the scene and read the reloaded save.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ModeTests
{
    /// <summary>
    /// Scene paths are built by plain concatenation, so every prefix ends in a slash; End and Boss
    /// nest under the level-select path.
    /// </summary>
    const string Sel = "Game/SelectLevel/", End = Sel + "endlessUI/", Boss = Sel + "bossUI/", Pop = "Game/Popups/";
    /// <summary>
    /// Indexed by the integer value of GameMode: Map and the tab test both index by it, so this
    /// order must match the enum's values.
    /// </summary>
    static readonly string[] tabs = { "bTabCampaign", "bTabEndless", "bTabBoss" };
    /// <summary>
    /// Same order as tabs: the panel at index i is the one tab i shows.
    /// </summary>
    static readonly string[] panels = { "LevelButtons", "endlessUI", "bossUI" };
    /// <summary>
    /// Re-read on every access, so each use sees the texts printed for the current frame.
    /// </summary>
    static string Screen => TestScene.Screen();

    static bool Shown(string path)
    {
        // activeInHierarchy is false when any parent is inactive, so a panel under a hidden window
        // counts as not shown.
        return EngineHost.FindPath(path).activeInHierarchy;
    }

    static DailyQuestSaveModule Quest(IDDailyQuest id)
    {
        // Overwrites the id of the first quest slot in place; the returned module is the live save
        // object, so its value field follows progress as the game records it.
        GameManager.dataSave.listDailyQuest[0].id = id;
        return GameManager.dataSave.listDailyQuest[0];
    }

    static int Achieved(LanguageKey key)
    {
        return AchievementControl.GetAchievementSaveInfo(key).completedValue;
    }

    // A fresh game with levelMax set, on the map's tab of that mode.
    static void Map(GameMode mode, int levelMax = 1)
    {
        TestScene.Start();
        // levelMax is set before the Play tap so the map reads it when it opens.
        GameManager.dataSave.levelMax = new SafeInt(levelMax);
        if (mode == GameMode.BOSS)
        {
            // An upgraded ship: boss fights stay short.
            GameManager.GetShipSaveInfo(0, 0).power = new SafeInt(100);
        }
        TestScene.Tap("Game/Menu/bPlay", "Play");
        // The extra argument is the mode index passed to ShowGameModeUI, e.g. BOSS taps tabs[2]
        // with "2".
        TestScene.Tap(Sel + tabs[(int)mode], "ShowGameModeUI", ((int)mode).ToString());
    }

    // The finger: under the boss if there is one, else sweeping; a lost life bought back by video.
    static bool Play(Func<bool> done, float seconds)
    {
        // Runs at most seconds*60 frames, e.g. 90 seconds gives 5400, and stops early once done
        // returns true; done is checked before each frame.
        for (int f = 0; f < seconds * 60 && !done(); f++)
        {
            BossController boss = GameplayControl.instance.mainBoss;
            // With a boss, the touch x follows its position: a boss at x = 1.5 gives 360 + 150 =
            // 510. Without one, x sweeps on a sine of f/40, so one full sweep takes about 251
            // frames (2π·40); y stays at 1000.
            EngineHost.Touch(boss != null ? 360 + 100 * boss.transform.position.x : 360 + 280 * Mathf.Sin(f / 40f), 1000);
            // The save-life popup is answered as soon as it appears so the run continues instead
            // of ending on the first lost life.
            if (Shown(Pop + "POPUP_SAVE_LIFE"))
            {
                TestScene.Tap(Pop + "POPUP_SAVE_LIFE/Board/bWatchVideo", "WatchVideo");
            }
            EngineHost.Frame();
        }
        // Lifts the finger so the next touch or tap starts from a released state.
        EngineHost.Release();
        // Reports done once more so a caller's Assert.True fails when the frame budget ran out
        // first.
        return done();
    }

    static void WinBossFight()
    {
        // Fails if no win popup appears within 90 seconds; the wait after it gives the win flow
        // time before callers read rewards.
        Assert.True(Play(() => Shown(Pop + "POPUP_WIN"), 90f));
        TestScene.Wait(1.5f);
    }

    [Fact]
    public void ModeTabsSwitchTheMapAndPanelsAndSetTheMode()
    {
        // Starting on the boss tab, the loop walks tabs 2, 1, 0, so each step switches away from a
        // different active tab.
        Map(GameMode.BOSS);
        SelectLevelControl sel = SelectLevelControl.instance;
        for (int tab = 2; tab >= 0; tab--)
        {
            TestScene.Tap(Sel + tabs[tab], "ShowGameModeUI", tab.ToString());
            Assert.Equal((GameMode)tab, GameManager.currentGameMode);
            // The campaign map is separate from the three panels and shows only on tab 0.
            Assert.Equal(tab == 0, Shown(Sel + "campaignUI"));
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(i == tab, Shown(Sel + panels[i]));
                // Assert.Same compares sprite references: the selected tab carries
                // sprTabHighlight, the others sprTab.
                Assert.Same(i == tab ? sel.sprTabHighlight : sel.sprTab, sel.listTabButton[i].image.sprite);
            }
        }
        // Leaving on the endless tab and coming back through Play checks that the map reopens on
        // the last chosen mode, not on campaign.
        TestScene.Tap(Sel + "bTabEndless", "ShowGameModeUI", "1");
        TestScene.Tap("Game/TopBar/bBack", "Back");
        TestScene.Tap("Game/Menu/bPlay", "Play");
        Assert.True(Shown(End + "tPlay"));
        Assert.False(Shown(Sel + "LevelButtons"));
    }

    [Fact]
    public void EndlessRunPlaysWavesCountsLivesAndKeepsTheHighestWave()
    {
        // A campaign level's popup asked for stars first: the endless popup asks for none.
        Map(GameMode.CAMPAIGN);
        // Touching the map opens a level popup; the one-second wait lets it slide in before its
        // buttons are tapped.
        EngineHost.Touch(360, 240);
        EngineHost.Release();
        TestScene.Wait(1f);
        // Changing difficulty and closing leaves campaign state behind; the endless popup below
        // must still hide its campaign section.
        TestScene.Tap(Pop + "POPUP_LEVEL/Board/campaignUI/bNextDifficult", "NextDifficult");
        TestScene.Tap(Pop + "POPUP_LEVEL/Board/bClose", "Close");
        TestScene.Tap(Sel + "bTabEndless", "ShowGameModeUI", "1");
        // Prefix of the highest-wave line up to the number; each check appends the number and
        // closing tag, e.g. 0 before any run.
        string best = End + "tHighestWave: " + LanguageManager.GetText(LanguageKey.msg_highest_wave) + " <color=#e6ff00ff>";
        Assert.Contains(best + "0</color>\n", Screen);
        TestScene.Tap(End + "bPlay", "Play");
        Assert.Contains(Pop + "POPUP_LEVEL/Board/endlessUI/tChooseBoosters: " + LanguageManager.GetText(LanguageKey.msg_choose_boosters_start), Screen);
        Assert.Contains(Pop + "POPUP_LEVEL/Board/ItemIT_HEART/tQuantity: ", Screen);
        Assert.False(Shown(Pop + "POPUP_LEVEL/Board/campaignUI"));
        TestScene.Tap(Pop + "POPUP_LEVEL/Board/bPlay", "Play");
        // Play must start the run directly, with no notify popup in the way.
        Assert.False(Shown(Pop + "POPUP_NOTIFY"));
        GameplayControl gc = GameplayControl.instance;
        // Counts the life icons that are active; the endless run starts with three.
        Func<int> lives = () => gc.gameplayPopupControl.listEndlessModeLife.Count(i => i.gameObject.activeSelf);
        Assert.Equal(3, lives());
        // Wave 2 is reached by playing, after which the HUD shows the wave number with the wave
        // title.
        Assert.True(Play(() => gc.waveCount == 2, 60f));
        Assert.Contains("HUD/tLevel: 2\n", Screen);
        Assert.Contains("HUD/tLevelTitle: " + LanguageManager.GetText(LanguageKey.msg_wave) + "\n", Screen);
        // Losing one life keeps the game in PLAYING; the run ends in LOSE_POPUP once no life icon
        // is left.
        Assert.True(Play(() => lives() < 3, 300f));
        Assert.Equal(GameState.PLAYING, GameManager.gameState);
        Assert.True(Play(() => GameManager.gameState == GameState.LOSE_POPUP, 300f));
        Assert.Equal(0, lives());
        int wave = gc.waveCount;
        Assert.True(wave > 2);

        TestScene.Wait(1f);
        // Launch reloads the scene from the stored save, so the highest wave and play time are
        // read back rather than taken from memory.
        TestScene.Launch();
        Assert.Equal(wave, GameManager.dataSave.endlessHighestWave.GetValue());
        int time = GameManager.dataSave.endlessTime.GetValue();
        Assert.True(time > 20);
        TestScene.Tap("Game/Menu/bPlay", "Play");
        TestScene.Tap(Sel + "bTabEndless", "ShowGameModeUI", "1");
        Assert.Contains(best + wave + "</color>\n", Screen);
        // The time is shown as minutes and seconds after a fixed 00 field: 83 seconds gives
        // 00:01:23.
        Assert.Contains(string.Format("<color=#e6ff00ff>00:{0:00}:{1:00}</color>\n", time / 60, time % 60), Screen);
    }

    [Fact]
    public void EndlessBringsABossEveryTenthWaveAndGoesOnWithDrawnWavesAfterIt()
    {
        Map(GameMode.ENDLESS);
        DailyQuestSaveModule quest = Quest(IDDailyQuest.ENDLESS_KILL_5_BOSSES);
        TestScene.Tap(End + "bPlay", "Play");
        TestScene.Tap(Pop + "POPUP_LEVEL/Board/bPlay", "Play");
        GameplayControl gc = GameplayControl.instance;
        // Setting the counter just below fifty makes the next wave the 50th, a boss wave, without
        // playing 49 waves.
        gc.waveCount = 49; // a run that has come to wave 49
        TestScene.Wait(2.5f);
        // Wave 50 brings the Boss4 prefab, and the highest wave is saved as soon as that wave
        // starts.
        Assert.Equal("Boss4(Clone)", gc.mainBoss.name);
        Assert.Contains("HUD/tLevel: 50\n", Screen);
        Assert.Equal(50, GameManager.dataSave.endlessHighestWave.GetValue());
        gc.mainBoss.hp = 0; // the last hit
        TestScene.Wait(1.5f);
        Assert.True(gc.mainBoss == null);
        // After the kill the counter moves to 51 and the game stays PLAYING, so the endless run
        // goes on past the boss.
        Assert.Equal(51, gc.waveCount);
        Assert.Equal(GameState.PLAYING, GameManager.gameState);
        // One kill counts once for both the run's boss counter and the daily quest chosen above.
        Assert.Equal(1, gc.endlessBossKilledCount);
        Assert.Equal(1, quest.value);
        TestScene.Wait(4f);
        // Enemies or stones in the active pools show that a regular wave was drawn after the boss.
        Assert.True(PoolManager.GetGroup(true, "Enemy_Active_Group").transform.childCount + PoolManager.GetGroup(true, "Stone_Active_Group").transform.childCount > 0);
    }

    [Fact]
    public void EndlessClaimGivesAnEpicChestAndMovesTheThresholdOn()
    {
        TestScene.Start();
        // A best wave of 40 covers two 20-wave thresholds, so two claims are open and a third is
        // not.
        GameManager.dataSave.endlessHighestWave = new SafeInt(40);
        TestScene.Tap("Game/Menu/bPlay", "Play");
        TestScene.Tap(Sel + "bTabEndless", "ShowGameModeUI", "1");
        for (int claim = 0; claim < 3; claim++)
        {
            // Each claim moves the shown range up by 20: 0 to 20, then 20 to 40, then 40 to 60
            // with no claim button.
            Assert.Contains(End + "tStartprogressValue: " + claim * 20 + "\n" + End + "tEndProgressValue: " + (claim + 1) * 20 + "\n", Screen);
            Assert.Equal(claim < 2, Screen.Contains(End + "bClaim/tClaim: "));
            Assert.Equal(claim, GameManager.dataSave.chestEpicCount.GetValue());
            if (claim < 2)
            {
                TestScene.Tap(End + "bClaim", "Claim");
            }
        }
        // With the range at 40 to 60 the bar fills to the best wave over the range end, 40/60,
        // checked to three decimals.
        Assert.Equal(40f / 60f, EngineHost.FindPath(End + "iProgressBarValue").GetComponent<Image>().fillAmount, 3);
        TestScene.Wait(1.5f);
        Assert.True(Shown(Pop + "POPUP_REWARDED"));
        TestScene.Launch();
        // After relaunch the two claimed chests and reward level 2 come back from the save.
        Assert.Equal(2, GameManager.dataSave.chestEpicCount.GetValue());
        Assert.Equal(2, GameManager.dataSave.endlessRewardLevel.GetValue());
    }

    [Fact]
    public void BossPanelPagesTheBossesLocksThemAndOpensDifficultiesByStars()
    {
        Map(GameMode.BOSS, 5);
        BossModeInfoModule info = GameManager.bossInfo.bossInfo[0];
        Assert.Contains(Boss + "tCrystalDrop1: 0/" + info.mediumMax + "\n", Screen);
        Assert.Contains(Boss + "tBossName: " + info.bossName + "\n" + Boss + "tRewardValue: " + info.rewardValue + "\n", Screen);
        // On the first boss there is no earlier one, so Back is hidden; on the last page Next is
        // hidden.
        Assert.False(Shown(Boss + "bBack"));
        // With no star on boss 0, medium does not start: the window stays on the level select.
        TestScene.Tap(Boss + "bMedium", "Play", "2");
        Assert.Equal(GameWindow.GW_SELECT_LEVEL, WindowManager.GetOpeningWindow());
        TestScene.Tap(Boss + "bNext", "NextBoss");
        Assert.Contains(Boss + "tBossName: " + GameManager.bossInfo.bossInfo[1].bossName + "\n", Screen);
        // Even easy on boss 1 doesn't start at levelMax 5, so this boss is locked here.
        TestScene.Tap(Boss + "bEasy", "Play", "1");
        Assert.Equal(GameWindow.GW_SELECT_LEVEL, WindowManager.GetOpeningWindow());
        // Ten more taps move from boss 1 to boss 11, the last page, where Next is hidden.
        for (int i = 2; i < 12; i++)
        {
            TestScene.Tap(Boss + "bNext", "NextBoss");
        }
        Assert.False(Shown(Boss + "bNext"));
        Assert.Contains(Boss + "tBossName: " + GameManager.bossInfo.bossInfo[11].bossName + "\n", Screen);
        // One star on boss 0 opens medium but not hard; the eleven Back taps return to boss 0
        // first.
        GameManager.dataSave.listBossSaveData[0].star = 1;
        for (int i = 11; i > 0; i--)
        {
            TestScene.Tap(Boss + "bBack", "BackBoss");
        }
        TestScene.Tap(Boss + "bHard", "Play", "3");
        Assert.Equal(GameWindow.GW_SELECT_LEVEL, WindowManager.GetOpeningWindow());
        TestScene.Tap(Boss + "bMedium", "Play", "2");
        Assert.Equal(GameWindow.GW_PLAY, WindowManager.GetOpeningWindow());
        // The started fight stores medium as 2 in the campaign difficulty field.
        Assert.Equal(2, GameManager.difficultLevelCampaign);
        Assert.Equal(4, GameManager.currentLevel);
    }

    [Fact]
    public void BossModeFightsTheBossAloneSavesItsStarAndPaysTheRewardOnce()
    {
        // levelMax 9 opens the second boss, which the panel test found locked at 5.
        Map(GameMode.BOSS, 9);
        // The gold quest's value follows the gold earned in boss mode.
        DailyQuestSaveModule quest = Quest(IDDailyQuest.BOSS_GET_1000_GOLD);
        TestScene.Tap(Boss + "bNext", "NextBoss");
        TestScene.Tap(Boss + "bEasy", "Play", "1");
        TestScene.Wait(2f);
        Assert.Equal("Boss1(Clone)", GameplayControl.instance.mainBoss.name);
        Assert.Contains("HUD/tLevel: 2\n", Screen);
        WinBossFight();
        // Boss mode spawns no regular enemies, so the enemy pool is empty at the win.
        Assert.Equal(0, PoolManager.GetGroup(true, "Enemy_Active_Group").transform.childCount);
        // The reward comes as boss-kill gold, 1800 for this first easy win, not as collected gold.
        Assert.Contains("tGold: 0\n", Screen);
        Assert.Contains("tBossKill: 1800\n", Screen);
        // The win popup in boss mode offers no Next button.
        Assert.False(Shown(Pop + "POPUP_WIN/Board/bNext"));
        Assert.Equal(1, GameManager.dataSave.listBossSaveData[1].star);
        Assert.Equal(1800, GameManager.dataSave.coin.GetValue());
        Assert.Equal(1800, quest.value);
        Assert.Equal(1, Achieved(LanguageKey.msg_kill_boss));
        Assert.Equal(1, Achieved(LanguageKey.msg_defeat_boss_easy));

        TestScene.Tap(Pop + "POPUP_WIN/Board/bHome", "GotoMenu");
        TestScene.Tap("Game/Menu/bPlay", "Play");
        // The first win makes the boss reward claimable from the panel; claiming adds rewardValue
        // normal chests and hides the claim group.
        Assert.Contains(Boss + "claimGroup/bClaim/tClaim: ", Screen);
        TestScene.Tap(Boss + "claimGroup/bClaim", "Claim");
        Assert.Equal(GameManager.bossInfo.bossInfo[1].rewardValue, GameManager.dataSave.chestNormalCount.GetValue());
        Assert.False(Shown(Boss + "claimGroup"));
        // Tap returns non-null because the claim group is hidden, so the reward can't be claimed a
        // second time.
        Assert.NotNull(EngineHost.Tap(Boss + "claimGroup/bClaim", "Claim"));
    }

    [Fact]
    public void BossWinsSetTheStarAndDropCrystalsUpToTheCap()
    {
        Map(GameMode.BOSS, 9);
        DailyQuestSaveModule quest = Quest(IDDailyQuest.BOSS_DEFEAT_2_BOSS_MEDIUM);
        // One star and one drop below the cap, with a 100 percent drop chance, make this medium
        // win drop exactly one crystal and reach the cap.
        BossModeSaveData save = GameManager.dataSave.listBossSaveData[1];
        int cap = GameManager.bossInfo.bossInfo[1].mediumMax;
        save.star = 1;
        save.mediumCrystalDropCount = cap - 1;
        GameManager.bossInfo.bossInfo[1].mediumCrystalDropPercent = 100;
        TestScene.Tap(Boss + "bNext", "NextBoss");
        TestScene.Tap(Boss + "bMedium", "Play", "2");
        WinBossFight();
        // A medium win that raises the star pays 2300; the replay below, with the star already at
        // 2, pays 900.
        Assert.Contains("tBossKill: 2300\n", Screen);
        Assert.Equal(2, save.star);
        Assert.Equal(cap, save.mediumCrystalDropCount);
        Assert.Equal(1, GameManager.dataSave.crystal.GetValue());
        Assert.Contains(Pop + "POPUP_REWARDED/Board/rewardItemsGroup/iReward0/tValue: 1\n", Screen);
        Assert.Equal(1, quest.value);
        Assert.Equal(1, Achieved(LanguageKey.msg_defeat_boss_medium));

        TestScene.Tap(Pop + "POPUP_REWARDED/Board/bOk", "Close");
        // Replay restarts the same medium fight from the win popup.
        TestScene.Tap(Pop + "POPUP_WIN/Board/bReplay", "Replay");
        Assert.False(Shown(Pop + "POPUP_WIN"));
        WinBossFight();
        Assert.Contains("tBossKill: 900\n", Screen);
        // At the cap no further crystal drops, even at a 100 percent chance.
        Assert.Equal(cap, save.mediumCrystalDropCount);
        Assert.Equal(1, GameManager.dataSave.crystal.GetValue());
        Assert.Equal(2, quest.value);
        Assert.Equal(2300 + 900, GameManager.dataSave.coin.GetValue());
    }

    [Fact]
    public void AnEasyBossWinKeepsTheHardStarSoTheNextHardWinPaysTheRepeatReward()
    {
        Map(GameMode.BOSS, 9);
        BossModeSaveData save = GameManager.dataSave.listBossSaveData[1];
        // A hard star already held: the easy win below must not lower it.
        save.star = 3;
        TestScene.Tap(Boss + "bNext", "NextBoss");
        TestScene.Tap(Boss + "bEasy", "Play", "1");
        WinBossFight();
        Assert.Equal(3, save.star);
        TestScene.Tap(Pop + "POPUP_WIN/Board/bHome", "GotoMenu");
        TestScene.Tap("Game/Menu/bPlay", "Play");
        TestScene.Tap(Boss + "bHard", "Play", "3");
        WinBossFight();
        // Each win pays 900: the easy win here pays less than the 1800 of the first-win test, and
        // the hard win pays the repeat amount because the hard star was kept.
        Assert.Equal(900 + 900, GameManager.dataSave.coin.GetValue());
    }
}
