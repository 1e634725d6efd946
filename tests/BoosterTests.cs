/*
 * Drives the whole game through EngineHost's simulated input and TestScene's taps and waits to
 * check boosters bought and chosen in the level popup, revives, losing and pausing. Each test
 * calls TestScene.Start, sets save data such as coins or item stock directly in
 * GameManager.dataSave, then walks from the menu to the level popup and into play by tapping
 * objects by scene path and the method their button calls. Checks read game state through static
 * managers, popup activeSelf flags and pool group child counts. They also read the text
 * TestScene.Screen returns, one "path: text" line per visible label.
 */
using UnityEngine;
using Xunit;

public class BoosterTests
{
    /// <summary>
    /// P is the root of every popup path; Items is a prefix that the shield and missile button
    /// paths complete with "Shield" or "Missile".
    /// </summary>
    const string P = "Game/Popups/", Level = P + "POPUP_LEVEL/Board/", Buy = P + "POPUP_BUY_ITEM/Board/bBuy", Items = "Game/GamePlay/Player/useItemGroup/btUseItem";

    /// <summary>
    /// Presses the screen at (x, y), holds for one frame so the game sees the press before the
    /// release, then lets 0.1 s of game time pass for the reaction.
    /// </summary>
    static void Touch(float x, float y)
    {
        EngineHost.Touch(x, y);
        EngineHost.Frame();
        EngineHost.Release();
        TestScene.Wait(0.1f);
    }

    /// <summary>
    /// Goes from the main menu to the level popup; the touch point picks the level, since the test
    /// that sets levelMax to 2 touches (489, 460) and then expects the popup's title to read level
    /// 2.
    /// </summary>
    static void OpenLevelPopup(float x = 360, float y = 240)
    {
        TestScene.Wait(1f);
        TestScene.Tap("Game/Menu/bPlay", "Play");
        Touch(x, y);
        TestScene.Wait(1f);
    }

    // Play, then the ship's 2 s fly-in.
    static void Play()
    {
        TestScene.Tap(Level + "bPlay", "Play");
        // 2.5 s leaves half a second beyond the fly-in; the assert stops a test at once if the run
        // never started, so later checks don't fail for that reason.
        TestScene.Wait(2.5f);
        Assert.Equal(GameState.PLAYING, GameManager.gameState);
    }

    static void Own(ItemType type, int count)
    {
        // Relies on listItemSaveInfo being indexed by the ItemType value; the stock is replaced,
        // not added to.
        GameManager.dataSave.listItemSaveInfo[(int)type].number = new SafeInt(count);
    }

    static int Count(ItemType type)
    {
        return GameManager.dataSave.listItemSaveInfo[(int)type].number.GetValue();
    }

    static bool Shown(PopupName popup)
    {
        // activeSelf is the popup's own flag, so a popup counts as shown even if one of its
        // parents were inactive.
        return PopupManager.instance.GetPopupObject(popup).activeSelf;
    }

    static int Active(string pool)
    {
        // Counts live pooled objects as children of the pool's active group, e.g. "Enemy" reads
        // "Enemy_Active_Group".
        return PoolManager.GetGroup(true, pool + "_Active_Group").transform.childCount;
    }

    // An enemy bullet reaching the ship.
    static void Hit()
    {
        // Spawned right on the ship so it collides within the 0.1 s wait.
        PoolManager.Spawn<EnemyBullet>("EnemyBullet", Player.Instance.transform.position, Quaternion.identity);
        TestScene.Wait(0.1f);
    }

    /// <summary>
    /// Covers buying from the level popup, and that choosing a booster holds it out of stock only
    /// until the popup closes without playing.
    /// </summary>
    [Fact]
    public void ABoosterWithNoneInStockIsBoughtThenToggledAndClosingWithoutPlayGivesItBack()
    {
        TestScene.Start();
        GameManager.dataSave.coin = new SafeInt(400);
        OpenLevelPopup();
        TestScene.Tap(Level + "ItemIT_POWER", "-");
        Assert.True(Shown(PopupName.POPUP_BUY_ITEM));
        Assert.Contains(P + "POPUP_BUY_ITEM/Board/tPrice: 300\n", TestScene.Screen());
        TestScene.Tap(Buy, "Buy");
        Assert.False(Shown(PopupName.POPUP_BUY_ITEM));
        // 400 coins minus the 300 price.
        Assert.Equal(100, GameManager.dataSave.coin.GetValue());
        Assert.Contains(Level + "ItemIT_POWER/tQuantity: x 1\n", TestScene.Screen());

        TestScene.Tap(Level + "ItemIT_POWER", "-");
        Assert.True(GameManager.isUsingPower);
        // Choosing takes the item out of stock at once, before any run starts.
        Assert.Equal(0, Count(ItemType.IT_POWER));
        Assert.False(Shown(PopupName.POPUP_BUY_ITEM));
        TestScene.Tap(Level + "bClose", "Close");
        Assert.False(GameManager.isUsingPower);
        // Closing without playing puts the chosen item back.
        Assert.Equal(1, Count(ItemType.IT_POWER));
    }

    /// <summary>
    /// A shield bought with 100 coins fails with the not-enough-gold notice and changes nothing; a
    /// heart chosen for a run that is quit through the pause menu is spent, not returned.
    /// </summary>
    [Fact]
    public void BuyingWithTooFewCoinsSaysSoAndAHeartDoesNotCarryToTheNextRun()
    {
        TestScene.Start();
        GameManager.dataSave.coin = new SafeInt(100);
        Own(ItemType.IT_HEART, 1);
        OpenLevelPopup();
        TestScene.Tap(Level + "ItemIT_SHIELD", "-");
        TestScene.Tap(Buy, "Buy");
        Assert.Contains(P + "POPUP_NOTIFY/Board/tInfo: " + LanguageManager.GetText(LanguageKey.msg_not_enough_gold) + "\n", TestScene.Screen());
        Assert.Equal(100, GameManager.dataSave.coin.GetValue());
        Assert.Equal(0, Count(ItemType.IT_SHIELD));

        TestScene.Tap(P + "POPUP_NOTIFY/Board/bClose", "Close");
        TestScene.Tap(P + "POPUP_BUY_ITEM/Board/bClose", "Close");
        TestScene.Tap(Level + "ItemIT_HEART", "-");
        Play();
        // This point is the pause button; the pause test shows it opens the pause popup once play
        // has begun.
        Touch(670, 1230);
        TestScene.Tap(P + "POPUP_PAUSE/Board/bHome", "GotoMenu");
        OpenLevelPopup();
        // The heart left stock when chosen and is not restored after the run, even one quit
        // without dying.
        Assert.False(GameManager.isUsingHeart);
        Assert.Equal(0, Count(ItemType.IT_HEART));
    }

    /// <summary>
    /// A start ship bought and picked in its own popup sets the ship's bullet type for the run, and
    /// starting uses up its stock and clears the pick.
    /// </summary>
    [Fact]
    public void APickedStartShipStartsTheRunAndIsSpent()
    {
        TestScene.Start();
        GameManager.dataSave.coin = new SafeInt(1500);
        OpenLevelPopup();
        TestScene.Tap(Level + "ItemIT_START_SHIP", "-");
        Assert.True(Shown(PopupName.POPUP_SELECT_START_SHIP));
        TestScene.Tap(P + "POPUP_SELECT_START_SHIP/Board/Ship1", "-");
        Assert.Contains(P + "POPUP_BUY_ITEM/Board/tName: " + GameDefine.instance.listShipInfo[1].shipName + "\n", TestScene.Screen());
        TestScene.Tap(Buy, "Buy");
        // 1500 coins less a 1000 price.
        Assert.Equal(500, GameManager.dataSave.coin.GetValue());
        Assert.Contains(P + "POPUP_SELECT_START_SHIP/Board/Ship1/tQuantity: x 1\n", TestScene.Screen());
        // With one in stock, a second tap picks the ship and closes the popup instead of offering
        // another purchase.
        TestScene.Tap(P + "POPUP_SELECT_START_SHIP/Board/Ship1", "-");
        Assert.False(Shown(PopupName.POPUP_SELECT_START_SHIP));

        Play();
        Assert.Equal(1, PlayerController.Instance.typeBull);
        // Ship 1's item count drops from 1 to 0 when the run starts, and startShipId is reset to
        // 0.
        Assert.Equal(0, GameManager.GetShipSaveInfo(1, 0).itemCount.GetValue());
        Assert.Equal(0, GameManager.startShipId);
    }

    /// <summary>
    /// With power, missile and shield chosen, the missile and shield buttons appear and the first
    /// bonus dropped is the bullet power-up, which ends the power pick. The missile clears every
    /// enemy and the shield absorbs one hit. Using three boosters counts 3 toward a daily quest and
    /// an achievement.
    /// </summary>
    [Fact]
    public void ChosenBoostersDropPowerFromTheFirstKillAndShowMissileAndShieldButtonsThatWork()
    {
        TestScene.Start();
        Own(ItemType.IT_POWER, 1);
        Own(ItemType.IT_MISSILE, 1);
        Own(ItemType.IT_SHIELD, 1);
        // Quest slot 3 is rewritten to the three-boosters quest at 0 so its progress can be read
        // at the end.
        DailyQuestSaveModule quest = GameManager.dataSave.listDailyQuest[3];
        quest.id = IDDailyQuest.OTHER_USE_3_BOOSTERS;
        quest.value = 0;
        OpenLevelPopup();
        foreach (string item in new[] { "IT_POWER", "IT_MISSILE", "IT_SHIELD" })
        {
            TestScene.Tap(Level + "Item" + item, "-");
        }
        Play();
        Assert.True(Player.Instance.btUseItemMissile.activeInHierarchy);
        Assert.True(Player.Instance.btUseItemShield.activeInHierarchy);
        // Polls up to 20 × 0.5 s = 10 s of game time for the first bonus to drop.
        for (int i = 0; i < 20 && Active("BonusController") == 0; i++)
        {
            TestScene.Wait(0.5f);
        }
        Assert.Equal(BonusController.BULLET_ITEM_INDEX, PoolManager.GetGroup(true, "BonusController_Active_Group").GetComponentInChildren<BonusController>().type);
        Assert.False(GameManager.isUsingPower);

        Assert.NotEqual(0, Active("Enemy"));
        TestScene.Tap(Items + "Missile", "UseItemMissile");
        Assert.Equal(0, Active("Enemy"));
        TestScene.Tap(Items + "Shield", "UseItemShield");
        // The shield button hides once used.
        Assert.False(Player.Instance.btUseItemShield.activeSelf);
        Hit();
        // The shield takes the hit, so the run goes on.
        Assert.Equal(GameState.PLAYING, GameManager.gameState);
        Assert.Equal(3, quest.value);
        Assert.Equal(3, AchievementControl.GetAchievementSaveInfo(LanguageKey.msg_use_booster).completedValue);
    }

    /// <summary>
    /// A chosen heart revives the ship once behind a rebirth shield. The next death opens the
    /// save-life popup, where the video revives it at y = -4. Once continues reach the maximum, a
    /// death goes straight to the lose popup.
    /// </summary>
    [Fact]
    public void AHitKillsTheShipAChosenHeartBringsItBackOnceThenTheSaveLifePopupComesUntilTheContinuesRunOut()
    {
        TestScene.Start();
        Own(ItemType.IT_HEART, 1);
        OpenLevelPopup();
        TestScene.Tap(Level + "ItemIT_HEART", "-");
        Play();
        Hit();
        Assert.False(GameManager.isUsingHeart);
        Assert.True(Player.Instance.shieldRebirth.activeSelf);
        TestScene.Wait(5f);
        Assert.Equal(GameState.PLAYING, GameManager.gameState);

        // A stone spawned on the ship causes the second death, with no heart left.
        PoolManager.Spawn<Stone>("Stone", Player.Instance.transform.position, Quaternion.identity);
        TestScene.Wait(0.1f);
        Assert.Equal(GameState.SAVE_LIFE, GameManager.gameState);
        Assert.True(Shown(PopupName.POPUP_SAVE_LIFE));
        Assert.False(Player.Instance.gameObject.activeSelf);

        TestScene.Tap(P + "POPUP_SAVE_LIFE/Board/bWatchVideo", "WatchVideo");
        TestScene.Wait(3f);
        Assert.False(Shown(PopupName.POPUP_SAVE_LIFE));
        Assert.Equal(GameState.PLAYING, GameManager.gameState);
        Assert.True(Player.Instance.shieldRebirth.activeSelf);
        // Revived at y = -4, checked to 2 decimal places.
        Assert.Equal(-4f, Player.Instance.transform.position.y, 2);

        // Using up every continue makes the next death skip the save-life popup.
        GameplayControl.instance.continuePlayLevel = GameManager.maxcontinuePlayLevel;
        TestScene.Wait(2f);
        Hit();
        Assert.Equal(GameState.LOSE_POPUP, GameManager.gameState);
        Assert.True(Shown(PopupName.POPUP_LOSE));
    }

    /// <summary>
    /// Closing the save-life popup leads to the lose popup, which freezes the run's timer. Replay
    /// reopens the level popup on the same level, and the lose popup's menu button returns to the
    /// menu window.
    /// </summary>
    [Fact]
    public void DecliningTheVideoShowsTheLosePopupWhoseReplayReopensTheLevelAndWhoseMenuButtonLeaves()
    {
        TestScene.Start();
        GameManager.dataSave.levelMax = new SafeInt(2);
        OpenLevelPopup(489, 460);
        Play();
        Hit();
        TestScene.Tap(P + "POPUP_SAVE_LIFE/Board/bClose", "Close");
        Assert.True(Shown(PopupName.POPUP_LOSE));
        int time = GameplayControl.instance.time;
        TestScene.Wait(2f);
        // The timer must not move during the 2 s on the lose popup.
        Assert.Equal(time, GameplayControl.instance.time);

        TestScene.Tap(P + "POPUP_LOSE/Board/bReplay", "Replay");
        Assert.False(Shown(PopupName.POPUP_LOSE));
        Assert.Contains(Level + "tTittle: " + LanguageManager.GetText(LanguageKey.title_level) + " 2\n", TestScene.Screen());
        Play();
        // The fresh run's timer reads 2 after Play's 2.5 s wait, so it restarted.
        Assert.Equal(2, GameplayControl.instance.time);

        Hit();
        TestScene.Tap(P + "POPUP_SAVE_LIFE/Board/bClose", "Close");
        TestScene.Tap(P + "POPUP_LOSE/Board/bHome", "GotoMenu");
        Assert.False(Shown(PopupName.POPUP_LOSE));
        Assert.Equal(GameWindow.GW_MENU, WindowManager.GetOpeningWindow());
    }

    /// <summary>
    /// Endless mode starts with 3 lives: two hits leave 2 then 1, and the third opens the lose
    /// popup and saves wave 1 and the elapsed time as records. Replay starts a new run with 3
    /// lives.
    /// </summary>
    [Fact]
    public void EachEndlessDeathTakesALifeTheLastEndsTheRunKeepingWaveAndTimeAndReplayStartsAnew()
    {
        TestScene.Start();
        TestScene.Wait(1f);
        TestScene.Tap("Game/Menu/bPlay", "Play");
        // The tab button's call carries the argument 1, which selects endless mode here.
        TestScene.Tap("Game/SelectLevel/bTabEndless", "ShowGameModeUI", "1");
        TestScene.Tap("Game/SelectLevel/endlessUI/bPlay", "Play");
        Play();
        for (int life = 2; life >= 1; life--)
        {
            Hit();
            Assert.Equal(life, GameplayControl.instance.endlessModeLife);
            TestScene.Wait(5f);
        }
        Hit();
        Assert.True(Shown(PopupName.POPUP_LOSE));
        Assert.Equal(1, GameManager.dataSave.endlessHighestWave.GetValue());
        // The saved endless time equals the ended run's timer, which is not zero.
        Assert.Equal(GameplayControl.instance.time, GameManager.dataSave.endlessTime.GetValue());
        Assert.NotEqual(0, GameplayControl.instance.time);

        TestScene.Wait(1f);
        TestScene.Tap(P + "POPUP_LOSE/Board/bReplay", "Replay");
        Assert.False(Shown(PopupName.POPUP_LOSE));
        TestScene.Wait(3f);
        Assert.Equal(3, GameplayControl.instance.endlessModeLife);
        // After 3 s the new run shows full lives and a timer of 3, so neither carried over.
        Assert.Equal(3, GameplayControl.instance.time);
    }

    /// <summary>
    /// A touch on the pause point straight after Play, during the start, does nothing; 8 s later it
    /// opens the pause popup, and the pause menu's button returns to the menu with no enemies left.
    /// </summary>
    [Fact]
    public void ThePauseButtonPausesOnlyDuringPlayAndThePauseMenuButtonLeavesTheLevel()
    {
        TestScene.Start();
        OpenLevelPopup();
        TestScene.Tap(Level + "bPlay", "Play");
        Touch(670, 1230);
        Assert.False(Shown(PopupName.POPUP_PAUSE));
        TestScene.Wait(8f);
        Touch(670, 1230);
        Assert.True(Shown(PopupName.POPUP_PAUSE));
        Assert.Equal(GameState.PAUSING, GameManager.gameState);

        TestScene.Tap(P + "POPUP_PAUSE/Board/bHome", "GotoMenu");
        Assert.False(Shown(PopupName.POPUP_PAUSE));
        Assert.Equal(GameWindow.GW_MENU, WindowManager.GetOpeningWindow());
        // Leaving the level empties the enemy pool's active group.
        Assert.Equal(0, Active("Enemy"));
    }
}
