/*
 * Drives the campaign through a scripted engine host by feeding touches and frames: it opens the
 * level map, picks a level, adjusts its popup and then plays waves. OpenLevel starts the scene,
 * sets levelMax, taps Play and the campaign tab, then presses a level button at its projected
 * screen position. Play starts the level and sets the wave counter so that play goes on from a
 * chosen wave. Steer acts as the player until a condition holds. Assertions read scene objects by
 * path, the text dump from TestScene.Screen and the static game and save state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class CampaignTests
{
    /// <summary>
    /// Level and Win are built on Pop, so both point into popup boards.
    /// </summary>
    const string Map = "Game/SelectLevel/", Pop = "Game/Popups/", Level = Pop + "POPUP_LEVEL/Board/", Win = Pop + "POPUP_WIN/Board/";

    /// <summary>
    /// Uses activeInHierarchy, so an object under a hidden popup counts as inactive even if its own
    /// flag is on.
    /// </summary>
    static bool Active(string path) => EngineHost.FindPath(path).activeInHierarchy;
    static string Text(LanguageKey key) => LanguageManager.GetText(key);
    static int Coin() => GameManager.dataSave.coin.GetValue();
    /// <summary>
    /// The trailing newline makes the value end the screen line, so a check for 1100 does not also
    /// pass on 11000.
    /// </summary>
    static void Has(string line) => Assert.Contains(line + "\n", TestScene.Screen());

    static void TapLevel(int level)
    {
        // Level buttons live in world space, so their position goes through the main camera to get
        // the pixel coordinates that EngineHost.Touch takes.
        Vector3 s = Camera.main.WorldToScreenPoint(EngineHost.FindPath(Map + "LevelButtons/Level" + level).transform.position);
        EngineHost.Touch(s.x, s.y);
        // Touch and release are one frame apart so the press is seen by a frame before it ends;
        // the one-second wait lets the level popup open.
        EngineHost.Frame();
        EngineHost.Release();
        TestScene.Wait(1f);
    }

    static void OpenLevel(int level, int levelMax)
    {
        TestScene.Start();
        // levelMax is written before the map is shown, and it decides which buttons open a popup;
        // in the first test, level 5 stays locked with levelMax 4.
        GameManager.dataSave.levelMax = new SafeInt(levelMax);
        TestScene.Tap("Game/Menu/bPlay", "Play");
        TestScene.Tap(Map + "bTabCampaign", "ShowGameModeUI", "0");
        TestScene.Wait(1f);
        TapLevel(level);
    }

    // plays the level from its popup, going on after wave `after` (its last wave when -1)
    static GameplayControl Play(int after = -1)
    {
        TestScene.Tap(Level + "bPlay", "Play");
        GameplayControl g = GameplayControl.instance;
        // Setting waveCount makes the game go on from the wave after it; for example, Play(3)
        // continues with wave 4, and Play() skips to the boss or the win that follows the last
        // wave.
        g.waveCount = after < 0 ? g.maxWave : after;
        return g;
    }

    /// <summary>
    /// Searches the active pool group named after the component type and returns the lowest object
    /// below y 6, or null when there is none.
    /// </summary>
    static Transform Lowest<T>() where T : Component
    {
        Transform best = null;
        foreach (T c in PoolManager.GetGroup(true, typeof(T) + "_Active_Group").GetComponentsInChildren<T>())
        {
            // The strict less-than keeps the first object found when two share the lowest y.
            if (c.transform.position.y < 6f && (best == null || c.transform.position.y < best.position.y)) best = c.transform;
        }
        return best;
    }

    // plays as a player does: the finger drags the ship under the lowest enemy or stone
    static void Steer(Func<bool> done, float seconds)
    {
        // The finger x is in screen pixels and starts at 360, and the finger y stays fixed at 240.
        Transform ship = Player.Instance.transform;
        float x = 360f;
        // Time is counted in frame lengths, so the limit is a number of simulated frames and not
        // wall-clock time.
        for (float t = 0f; t < seconds && !done(); t += EngineHost.FrameLength)
        {
            // Enemies come first, and stones are only chased when no enemy is low enough.
            Transform target = Lowest<Enemy>() ?? Lowest<Stone>();
            // The world-space gap is clamped to ±0.05 and scaled by 100, so the finger moves at
            // most 5 pixels per frame; a target 0.3 units to the right moves it 5 pixels that
            // frame.
            if (target != null) x += Mathf.Clamp(target.position.x - ship.position.x, -0.05f, 0.05f) * 100f;
            EngineHost.Touch(x, 240f);
            EngineHost.Frame();
        }
        // After release, one more frame runs, and then done must hold, so running out of time
        // fails the test.
        EngineHost.Release();
        EngineHost.Frame();
        Assert.True(done());
    }

    [Fact]
    public void LevelMapShowsLinkedLevelsScrollsAndOpensOnlyUnlockedOnes()
    {
        // Level 4 is a boss level, and on a fresh save the map shows 0 total stars.
        OpenLevel(4, 4);
        Has(Map + "campaignUI/tTotalStar: 0");
        // The line drawn at Level2 starts at Level1's button, which is how linked levels are
        // checked.
        Assert.Equal(EngineHost.FindPath(Map + "LevelButtons/Level1").transform.position,
            EngineHost.FindPath(Map + "LevelButtons/Level2/Line").GetComponent<LineRenderer>().GetPosition(0));
        Assert.True(GameManager.currentLevel == 4 && GameManager.isBossLevel);
        Has(Level + "tTittle: " + Text(LanguageKey.title_level) + " 4");

        TestScene.Tap(Level + "bClose", "Close");
        Assert.True(Active(Map + "LevelButtons/Level5/lockIcon"));
        TapLevel(5);
        // Tapping a locked level opens no popup at all.
        Assert.False(Active(Pop + "POPUP_LEVEL"));
        TapLevel(3);
        Assert.True(GameManager.currentLevel == 3 && !GameManager.isBossLevel);

        TestScene.Tap(Level + "bClose", "Close");
        float y = Camera.main.transform.position.y;
        // Drags the finger down 300 pixels in 50-pixel steps, and the camera must then sit 3 units
        // higher, to one decimal place.
        for (int py = 700; py >= 400; py -= 50)
        {
            EngineHost.Touch(100, py);
            EngineHost.Frame();
        }
        EngineHost.Release();
        TestScene.Wait(1f);
        Assert.Equal(y + 3f, Camera.main.transform.position.y, 1);
    }

    [Fact]
    public void LevelPopupChangesDifficultyAndPlaysOnlyWithEnoughStars()
    {
        OpenLevel(1, 1);
        // award is a format string that takes the gold amount, and require is the prefix of the
        // required-star line.
        string award = Level + "tAward: " + Text(LanguageKey.msg_award) + " {0} " + Text(LanguageKey.msg_gold), require = Level + "campaignUI/tRequireStar: " + Text(LanguageKey.popup_require) + " ";
        Has(string.Format(award, 1100));
        Has(require + "0");
        // The back button is hidden on the first difficulty.
        Assert.False(Active(Level + "campaignUI/bBackDifficult"));

        TestScene.Tap(Level + "campaignUI/bNextDifficult", "NextDifficult");
        Has(Level + "campaignUI/tDificult: " + Text(LanguageKey.btn_medium));
        // Medium raises the award from 1100 to 1375, which is 1.25 times as much, and it needs 10
        // stars.
        Has(string.Format(award, 1375));
        Has(require + "10");
        TestScene.Tap(Level + "bPlay", "Play");
        // With 0 stars, Play shows a notice with the needed count filled in and does not start the
        // game.
        Has(Pop + "POPUP_NOTIFY/Board/tInfo: " + Text(LanguageKey.msg_require_star).Replace("{0}", "10"));
        Assert.False(Active("Game/GamePlay"));
        TestScene.Tap(Pop + "POPUP_NOTIFY/Board/bOk", "Ok");

        TestScene.Tap(Level + "campaignUI/bNextDifficult", "NextDifficult");
        // A second next reaches the last difficulty, which hides the next button; the two backs
        // then return to easy, which needs 0 stars.
        Assert.False(Active(Level + "campaignUI/bNextDifficult"));
        TestScene.Tap(Level + "campaignUI/bBackDifficult", "BackDifficult");
        TestScene.Tap(Level + "campaignUI/bBackDifficult", "BackDifficult");
        TestScene.Tap(Level + "bPlay", "Play");
        Assert.True(Active("Game/GamePlay") && !Active(Pop + "POPUP_LEVEL"));
    }

    [Fact]
    public void ShipFliesInFollowsTheFingerFiresAndPickupsAndClearedWavesMoveOn()
    {
        OpenLevel(1, 1);
        // Ship 0 and ship 1 get powers of 100 and 200, so the damage of a bullet in flight shows
        // which ship fires.
        GameManager.GetShipSaveInfo(0, 0).power = new SafeInt(100);
        GameManager.GetShipSaveInfo(1, 0).power = new SafeInt(200);
        GameplayControl g = Play(3);
        Transform ship = Player.Instance.transform;
        PlayerController pc = PlayerController.Instance;
        Func<float> damage = () => PoolManager.GetGroup(true, "BulletController_Active_Group").GetComponentInChildren<BulletController>().dmg;
        TestScene.Wait(1f);
        // One second in, the ship is still flying in, somewhere between y -7.9 and -4.1; after 1.2
        // more seconds the state is PLAYING.
        Assert.InRange(ship.position.y, -7.9f, -4.1f);
        TestScene.Wait(1.2f);
        Assert.Equal(GameState.PLAYING, GameManager.gameState);
        Assert.Equal(100f, damage());
        EngineHost.Touch(360, 240);
        EngineHost.Frame();
        // The finger moves 50 pixels right and 50 up, and the ship must end at (0.5, -3.5).
        EngineHost.Touch(410, 290);
        EngineHost.Frame();
        EngineHost.Release();
        EngineHost.Frame();
        Assert.Equal(0.5f, ship.position.x, 3);
        Assert.Equal(-3.5f, ship.position.y, 3);

        // Each pickup is spawned one unit above the ship and has 0.8 seconds to be collected: type
        // 1 changes the bullet type, and the other two raise the bullet level and turn on super.
        foreach (int type in new[] { 1, BonusController.BULLET_ITEM_INDEX, BonusController.SUPER_ITEM_INDEX })
        {
            PoolManager.Spawn<BonusController>("BonusController", ship.position + Vector3.up, Quaternion.identity).SetType(type);
            TestScene.Wait(0.8f);
        }
        Assert.True(pc.typeBull == 1 && pc.levelBull == 1 && pc.super);
        // Damage now reads 200, the power given to ship 1.
        Assert.Equal(200f, damage());

        // wave 4 of level 1 drops stones, wave 5 brings enemies along their paths
        Steer(() => g.waveCount == 5, 20f);
        // Effects are counted in both the active and the inactive pools, since a finished effect
        // may already have gone back.
        Assert.True(PoolManager.GetGroup(false, "StoneClearEffect_Inactive_Group").transform.childCount
            + PoolManager.GetGroup(true, "StoneClearEffect_Active_Group").transform.childCount > 0);
        Steer(() => g.waveCount == 6, 20f);
        // Seven enemies are killed over waves 4 and 5.
        Assert.Equal(7, g.totalEnemyKilledInOneLevel);
        Has("Game/GamePlay/HUD/tScore: " + g.score);
        // The HUD shows the time as two-digit minutes and seconds.
        Has(string.Format("Game/GamePlay/HUD/tTime: {0:00}:{1:00}", g.time / 60, g.time % 60));
        Assert.True(g.time > 10);
    }

    [Fact]
    public void APickedShipKeepsTheBulletLevelWithinItsOwnLimit()
    {
        OpenLevel(1, 1);
        // Ships 0, 1 and 2 get limits of 10, 3 and 6.
        GameManager.GetShipSaveInfo(0, 0).levelLimit = new SafeInt(10);
        GameManager.GetShipSaveInfo(1, 0).levelLimit = new SafeInt(3);
        GameManager.GetShipSaveInfo(2, 0).levelLimit = new SafeInt(6);
        Play(0);
        TestScene.Wait(2.2f);
        // The level is raised past every limit before the ships change.
        Player.Instance.LevelBullUp(10);
        foreach (int type in new[] { 1, 2 })
        {
            PoolManager.Spawn<BonusController>("BonusController", Player.Instance.transform.position + Vector3.up, Quaternion.identity).SetType(type);
            TestScene.Wait(0.8f);
        }
        // Changing to ship 2 leaves the level at 6, its own limit, instead of 10 or ship 1's limit
        // of 3.
        Assert.True(PlayerController.Instance.typeBull == 2 && PlayerController.Instance.levelBull == 6);
    }

    [Fact]
    public void AnEnemyThatChasesTheShipFiresEveryTwoSecondsAtMost()
    {
        OpenLevel(6, 6);
        // Play(2) makes wave 3 the next one, and its shared data is edited below.
        Play(2);
        // wave 3 of level 6: enemies that chase the ship, with no fire of their own in the data
        List<EnemyObject> wave = GameManager.EnemyDataDict[6][3];
        // The wave keeps one enemy whose large hp keeps it alive, with its fire set to begin after
        // 2 seconds and to loop every 0.5.
        wave.RemoveRange(1, wave.Count - 1);
        wave[0].hp = 100000;
        wave[0].delayStartFire = 2f;
        wave[0].timeLoop = 0.5f;
        Func<int> shots = () => PoolManager.GetGroup(true, "EnemyBullet_Active_Group").transform.childCount;
        // Frames run until the first enemy bullet appears, for at most 10 seconds.
        for (float t = 0f; t < 10f && shots() == 0; t += EngineHost.FrameLength) EngineHost.Frame();
        Assert.Equal(1, shots());
        TestScene.Wait(1.8f);
        // Even with a 0.5-second loop, no second shot comes in 1.8 seconds; one comes by 2.3
        // seconds.
        Assert.Equal(1, shots());
        TestScene.Wait(0.5f);
        Assert.Equal(2, shots());
    }

    [Fact]
    public void ShipsFourAndEightBurnWhatTheirLaserPointsAt()
    {
        OpenLevel(1, 1);
        GameplayControl g = Play(0);
        Player p = Player.Instance;
        TestScene.Wait(2.2f);
        foreach (int type in new[] { 4, 8 })
        {
            PoolManager.Spawn<BonusController>("BonusController", p.transform.position + Vector3.up, Quaternion.identity).SetType(type);
            TestScene.Wait(0.8f);
            int kills = g.totalEnemyKilledInOneLevel;
            Steer(() => g.totalEnemyKilledInOneLevel >= kills + 3, 15f);
            Assert.True(type == 4 ? p.lazer4.GetPosition(0) == p.transform.position : p.lazer8.activeSelf);
            Assert.Null(PoolManager.GetGroup(true, "BulletController_Active_Group").GetComponentInChildren<BulletController>());
        }
    }

    [Fact]
    public void BossComesAfterTheLastWaveShootsDiesUnderFireAndTheWinFollows()
    {
        OpenLevel(8, 8);
        // Play() goes past the last wave, so the boss enters.
        GameplayControl g = Play();
        TestScene.Wait(2.5f);
        Assert.True(g.mainBoss != null && GameDefine.instance.bossHpBar.gameObject.activeSelf);
        // The item shield keeps the ship alive under boss fire.
        Player.Instance.ActiveShield(Player.ShieldType.ITEM);
        TestScene.Wait(5f);
        Assert.NotNull(PoolManager.GetGroup(true, "BossBullet_Active_Group").GetComponentInChildren<BossBullet>());
        // The hp bar between 0.1 and 0.99 shows that the boss is hurt but still alive.
        Assert.InRange(GameDefine.instance.bossHpBarValue.fillAmount, 0.1f, 0.99f);

        // Raising the power of the current ship to 3000 lets it kill the boss within 2 seconds.
        PlayerController.Instance.shipSaveInfo.power = new SafeInt(3000);
        TestScene.Wait(2f);
        Assert.True(g.mainBoss == null && !GameDefine.instance.bossHpBar.gameObject.activeSelf);
        Assert.Equal(GameState.WIN, GameManager.gameState);
        TestScene.Wait(4.5f);
        // The win popup lists 2200 for the boss kill after its rows have had time to fill.
        Has(Win + "tBossKillRow/tBossKill: 2200");
    }

    /// <summary>
    /// A set taken at one moment, so that later sets can be reduced with ExceptWith to the bullets
    /// fired in between.
    /// </summary>
    static HashSet<BossBullet> BossBullets() => new HashSet<BossBullet>(PoolManager.GetGroup(true, "BossBullet_Active_Group").GetComponentsInChildren<BossBullet>());

    // a homing bullet turns from flying back along its up axis to flying along it
    static bool Homed(BossBullet b) => Vector3.Dot(b.mRigidbody2D.velocity, b.transform.up) > 0f;

    [Fact]
    public void BossPatternsHomeTheirOwnBulletsOnlyAndABossWithOnePathPointHoldsThere()
    {
        OpenLevel(8, 8);
        // The prefab at index 1 is edited before Play, so the boss of level 8 spawns with these
        // modules and this path.
        GameObject boss = GameDefine.instance.listBossPrefap[1];
        boss.GetComponent<BossGun>().listShotModule = new List<BossShotModule>
        {
            new BossShotModule { shotType = BossShotType.CIRCLE_HOLE_HOMING, delayStartShot = 0.5f, bulletCount = 12, bulletSpeed = 4 },
            new BossShotModule { shotType = BossShotType.NWAY, delayStartShot = 0.5f, delayShot = 0.2f, wayCount = 3, bulletInWayCount = 1, bulletSpeed = 4, isHoming = true },
            new BossShotModule { shotType = BossShotType.RANDOM_360, delayStartShot = 0.5f, delayShot = 0.05f, bulletCount = 5 },
        };
        // The boss path has only one point, at (1, 3).
        Transform point = new GameObject("BossPoint").transform;
        point.position = new Vector3(1f, 3f, 0f);
        boss.GetComponent<BossMove>().NewBossMove = true;
        boss.GetComponent<BossMove>().listtranform = new List<Transform> { point };
        GameplayControl g = Play();
        while (g.mainBoss == null) EngineHost.Frame();
        Player.Instance.ActiveShield(Player.ShieldType.ITEM);

        // the ring at 2.5 s homes a second later, after the n-way burst at 3 s has taken the list
        TestScene.Wait(2.6f);
        HashSet<BossBullet> ring = BossBullets();
        TestScene.Wait(0.5f);
        HashSet<BossBullet> burst = BossBullets();
        burst.ExceptWith(ring);
        TestScene.Wait(0.5f);
        // The ring leaves 11 bullets and the burst 3, one for each way with one bullet per way.
        Assert.True(ring.Count == 11 && burst.Count == 3);
        Assert.All(ring, b => Assert.True(Homed(b)));
        Assert.All(burst, b => Assert.False(Homed(b)));

        // the random shots from 3.7 s do not home; the burst homes at 6.7 s, after two more rings
        TestScene.Wait(0.4f);
        HashSet<BossBullet> random = BossBullets();
        random.ExceptWith(ring);
        random.ExceptWith(burst);
        // Each random bullet's velocity is recorded when it is fired; because it is unchanged 2.3
        // seconds later, it did not turn.
        Dictionary<BossBullet, Vector2> fired = new Dictionary<BossBullet, Vector2>();
        foreach (BossBullet b in random) fired[b] = b.mRigidbody2D.velocity;
        TestScene.Wait(2.3f);
        Assert.Equal(5, fired.Count);
        Assert.All(random, b => Assert.Equal(fired[b], b.mRigidbody2D.velocity));
        TestScene.Wait(0.5f);
        Assert.All(burst, b => Assert.True(Homed(b)));

        // entered at 5 s, the boss goes on to its one point and stays
        TestScene.Wait(0.5f);
        // The boss must be on the point to two decimal places.
        Assert.Equal(0f, Vector3.Distance(point.position, g.mainBoss.transform.position), 2);
    }

    [Fact]
    public void WinningPaysAndSavesCountsQuestsAndNextOpensTheNextLevel()
    {
        OpenLevel(3, 3);
        // Quest slot 1 becomes the campaign gold quest, which needs 1000.
        GameManager.dataSave.listDailyQuest[1] = new DailyQuestSaveModule { id = IDDailyQuest.CAMPAIN_GET_1000_GOLD, valueNeed = 1000 };
        Play();
        // Frames run until the win popup shows, for at most 600 frames.
        for (int i = 0; i < 600 && !Active(Pop + "POPUP_WIN"); i++) EngineHost.Frame();
        TestScene.Tap(Win + "bNext", "Next");
        // A Next tap this early leaves the popup open.
        Assert.True(Active(Pop + "POPUP_WIN"));
        TestScene.Wait(1.5f);
        foreach (string row in new[] { "tTimeRow/tTime: " + GameplayControl.instance.time, "tGoldRow/tGold: 1320", "tBossKillRow/tBossKill: 0", "tTotalGoldRow/tTotalGold: 1320" })
        {
            Has(Win + row);
        }
        Has("Game/TopBar/tCoin: 1320");
        // The quest counts all 1320 gold, past its need of 1000.
        Assert.Equal(1320, GameManager.dataSave.listDailyQuest[1].value);
        Assert.Equal(1, AchievementControl.GetAchievementSaveInfo(LanguageKey.msg_get_victory_campaign).completedValue);
        Assert.Equal(4, AchievementControl.GetAchievementSaveInfo(LanguageKey.msg_pass_level).completedValue);

        // Once the rows are filled, Next closes the win popup and opens the popup for level 4.
        TestScene.Tap(Win + "bNext", "Next");
        Assert.False(Active(Pop + "POPUP_WIN"));
        TestScene.Wait(2f);
        Has(Level + "tTittle: " + Text(LanguageKey.title_level) + " 4");
        Assert.True(GameManager.isBossLevel);

        // After a relaunch, the saved coin, the raised levelMax and the star on stage 3 must all
        // be kept.
        TestScene.Launch();
        Assert.Equal(new[] { 1320, 4, 1 }, new[] { Coin(), GameManager.dataSave.levelMax.GetValue(), GameManager.dataSave.listStage[3].star.GetValue() });
    }

    [Fact]
    public void RatePopupComesFirstAtLevelSevenThenReplayAtAClearedDifficultyPaysATenth()
    {
        // Console output is captured so the test can see the OpenURL lines logged by the links,
        // and the finally block puts the old writer back.
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            OpenLevel(7, 7);
            // With rated false, the rate popup comes before the win popup at level 7.
            GameManager.rated = false;
            Play();
            TestScene.Wait(5.5f);
            Assert.True(Active(Pop + "POPUP_RATE") && !Active(Pop + "POPUP_WIN"));
            // Star2 leads to the mail popup, its button logs a mailto link, the win popup then
            // shows and rateStar is saved as 3.
            TestScene.Tap(Pop + "POPUP_RATE/Board/Star2", "-");
            TestScene.Wait(1.1f);
            TestScene.Tap(Pop + "POPUP_MAIL_US/Board/bMailUs", "MailUs");
            Assert.Contains("OpenURL: mailto:", output.ToString());
            Assert.True(Active(Pop + "POPUP_WIN"));
            Assert.Equal(3, GameManager.dataSave.rateStar);

            TestScene.Wait(1.5f);
            TestScene.Tap(Win + "bReplay", "Replay");
            Assert.False(Active(Pop + "POPUP_WIN"));
            // Replay opens the popup on medium after the cleared easy, and back returns to easy.
            Has(Level + "campaignUI/tDificult: " + Text(LanguageKey.btn_medium));
            TestScene.Tap(Level + "campaignUI/bBackDifficult", "BackDifficult");
            Play();
            TestScene.Wait(5.5f);
            // Star4 logs the store link, and the win popup appears only after a delay.
            TestScene.Tap(Pop + "POPUP_RATE/Board/Star4", "-");
            Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=" + Application.identifier, output.ToString());
            Assert.False(Active(Pop + "POPUP_WIN"));
            TestScene.Wait(2.5f);
            Assert.True(Active(Pop + "POPUP_WIN"));
            Assert.Equal(5, GameManager.dataSave.rateStar);
            // 1760 comes from the first win and 320 from the replay at the cleared difficulty.
            Assert.Equal(1760 + 320, Coin());
            Assert.Equal(8, GameManager.dataSave.levelMax.GetValue());
            TestScene.Tap(Win + "bUpgrade", "Upgrade");
            // Upgrade leaves the game for the menu with the ship upgrade popup open.
            Assert.True(Active("Game/Menu") && Active(Pop + "POPUP_UPGRADE_SHIP") && !Active("Game/GamePlay"));
        }
        finally
        {
            Console.SetOut(console);
        }
    }

    [Fact]
    public void WinVideoOfferPaysWhenTheVideoCompletes()
    {
        OpenLevel(1, 1);
        Play();
        TestScene.Wait(7f);
        GameObject x2 = EngineHost.FindPath(Win + "buttonX2"), bonus = EngineHost.FindPath(Win + "bBonus");
        // The win popup shows exactly one of the two video offers.
        Assert.NotEqual(x2.activeSelf, bonus.activeSelf);
        if (x2.activeSelf)
        {
            Has(Win + "buttonX2/tCoin: x2 1100");
            TestScene.Tap(Win + "buttonX2", "OnClick");
            // x2 doubles the 1100 win award, to 2200 coins in all, and hides itself; the test then
            // shows the bonus so it is checked too.
            Assert.Equal(2200, Coin());
            Assert.False(x2.activeSelf);
            bonus.SetActive(true);
        }
        int coin = Coin();
        TestScene.Tap(Win + "bBonus", "OnClick");
        // The bonus video pays 500 and hides its button.
        Assert.Equal(coin + 500, Coin());
        Assert.False(bonus.activeSelf);

        TestScene.Tap(Win + "bHome", "GotoMenu");
        Assert.True(Active("Game/Menu") && !Active(Pop + "POPUP_WIN"));
    }

    [Fact]
    public void AStageWithAllThreeStarsOpensOnHardWithTheReplayAward()
    {
        OpenLevel(1, 1);
        TestScene.Tap(Level + "bClose", "Close");
        // Stage 1 gets three stars with the popup closed, so that tapping again opens it from the
        // new value.
        GameManager.dataSave.listStage[1].star = new SafeInt(3);
        TapLevel(1);
        Has(Level + "campaignUI/tDificult: " + Text(LanguageKey.btn_hard));
        // On hard, after all three stars, the award is 300.
        Has(Level + "tAward: " + Text(LanguageKey.msg_award) + " 300 " + Text(LanguageKey.msg_gold));
    }
}
