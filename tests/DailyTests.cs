/*
 * Exercises the menu's daily systems, which are the daily gift, the daily quests, the
 * achievements, the spin wheel and the chests, by tapping through their popups and checking both
 * the screen text and the saved values. Held reads the saved count of any reward type that the
 * wheel or the gifts can pay, so a test can compare counts before and after a payout. Relaunch
 * changes the save, writes it and PlayerPrefs to storage and restarts, which lets tests cover what
 * is kept across launches and what a new day or an ended countdown brings. Save is read from
 * GameManager on every use, so it follows the reloaded save after a relaunch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DailyTests
{
    const string P = "Game/Popups/", Gift = P + "POPUP_DAILY_REWARD/Board/", Quest = P + "POPUP_QUEST/Board/Quest";
    const string Spin = P + "POPUP_SPIN_CHEST/Board/Spin/", Chest = P + "POPUP_SPIN_CHEST/Board/Chest/";
    const string Reward = P + "POPUP_REWARDED/Board/rewardItemsGroup/iReward";

    static T Find<T>(string path) => EngineHost.FindPath(path).GetComponent<T>();
    static bool Shown(string path) => EngineHost.FindPath(path).activeInHierarchy;
    static string Text(LanguageKey key) => LanguageManager.GetText(key);
    /// <summary>
    /// A property and not a stored field, so each use sees the save loaded by the latest launch.
    /// </summary>
    static DataSaveModule Save => GameManager.dataSave;

    // What the save holds of a reward type the wheel and the gifts pay.
    static int Held(PackItemType type)
    {
        switch (type)
        {
            case PackItemType.Coin: return Save.coin.GetValue();
            case PackItemType.Crystal: return Save.crystal.GetValue();
            case PackItemType.ChestNormal: return Save.chestNormalCount.GetValue();
            case PackItemType.ChestEpic: return Save.chestEpicCount.GetValue();
            // Item types from ItemPower on use their offset as the index into listItemSaveInfo;
            // for example, ItemPower itself reads slot 0.
            default: return Save.listItemSaveInfo[type - PackItemType.ItemPower].number.GetValue();
        }
    }

    static void Relaunch(Action change)
    {
        // The change is made before SaveData and PlayerPrefs.Save, so the new launch loads it; the
        // one-second wait lets the popups shown at launch open.
        change();
        GameManager.SaveData();
        PlayerPrefs.Save();
        TestScene.Launch();
        TestScene.Wait(1f);
    }

    [Fact]
    public void DailyGiftShowsTheDaysPaysTodayOnceAndOpensItselfWhileUnclaimed()
    {
        TestScene.Start();
        TestScene.Wait(0.1f);
        GameObject badge = MenuControl.instance.iDailyGiftNotify.gameObject;
        // A fresh save has an unclaimed gift, so the menu badge is on.
        Assert.True(badge.activeSelf);
        TestScene.Tap("Game/Menu/bDailyGift", "ShowDailyGift");
        Assert.Contains(Gift + "gridView/content/Day28/tItemQuantity: 2\n", TestScene.Screen());
        DailyRewardControl daily = Find<DailyRewardControl>(P + "POPUP_DAILY_REWARD");
        SpinItem day1 = Find<SpinItem>(Gift + "gridView/content/Day1");
        Assert.Equal(daily.colorToday, day1.img.color);

        TestScene.Tap(Gift + "bClaim", "Claim");
        // The first claim pays 500 coins and marks day 1 as claimed in listDailyGift.
        Assert.Equal(new[] { 500, 1 }, new[] { Save.coin.GetValue(), Save.listDailyGift[0] });
        Assert.False(badge.activeSelf);
        Assert.Equal(daily.colorClaimed, day1.img.color);
        Assert.Contains(Reward + "0/tValue: 500\n", TestScene.Screen());
        Assert.NotNull(EngineHost.Tap(Gift + "bClaim", "Claim"));

        // Claimed today: the next launch keeps the pay and opens no gift; the next day it opens.
        Relaunch(() => { });
        Assert.Equal(500, Save.coin.GetValue());
        Assert.DoesNotContain("POPUP_DAILY_REWARD", TestScene.Screen());
        // Moving the last play date to yesterday makes the launch count a new day, so dailyCount
        // becomes 2 and the gift popup opens.
        Relaunch(() => Save.lastDatePlayTicks = DateTime.Today.AddDays(-1).Ticks);
        Assert.Equal(2, Save.dailyCount);
        TestScene.Tap(Gift + "bClaim", "Claim");
        // Day 2 is marked as claimed, day 3 is not, and the day 2 payout adds one ItemPower.
        Assert.Equal(new[] { 1, 1, 0, 1 }, Save.listDailyGift.Take(3).Append(Held(PackItemType.ItemPower)));
    }

    [Fact]
    public void QuestRowsShowTodaysQuestsPlayAdvancesThemAndAClaimPays500Once()
    {
        TestScene.Start();
        List<DailyQuestSaveModule> quests = Save.listDailyQuest;
        // Quest slot 3 becomes a quest to roll the wheel twice.
        quests[3] = new DailyQuestSaveModule { id = IDDailyQuest.OTHER_ROLL_SPIN_2_TIMES, valueNeed = 2 };
        TestScene.Tap("Game/Menu/bDailyTask", "ShowDailyTask");
        string screen = TestScene.Screen();
        for (int i = 0; i < 5; i++)
        {
            // Each row holds the same module object as the save, so progress made elsewhere shows
            // in the row.
            Assert.Same(quests[i], Find<DailyQuestItem>(Quest + i).dailyQuestModule);
            Assert.Contains(Quest + i + "/tButtonGo: " + Text(LanguageKey.msg_go) + "\n", screen);
        }
        Assert.Contains(Quest + "3/tInfo: " + Text(LanguageKey.msg_roll_lucky).Replace("{0}", "2") + "\n", screen);

        // Go on the spin quest closes the quest popup and opens the wheel.
        TestScene.Tap(Quest + "3/bGo", "-");
        Assert.False(Shown(P + "POPUP_QUEST"));
        TestScene.Tap(Spin + "bSpin", "StartSpin");
        TestScene.Wait(6f);
        GameObject badge = MenuControl.instance.iQuestNotify.gameObject;
        // After one of the two spins the quest is not done, so the badge stays off.
        Assert.False(badge.activeSelf);
        TestScene.Tap(Spin + "bFree", "GetFreeSpin");
        TestScene.Tap(Spin + "bSpin", "StartSpin");
        TestScene.Wait(6f);
        Assert.Equal(2, quests[3].value);
        // The second spin, a free one, completes the quest and turns the badge on.
        Assert.True(badge.activeSelf);

        TestScene.Tap(P + "POPUP_REWARDED/Board/bOk", "Close");
        TestScene.Tap(P + "POPUP_SPIN_CHEST/Board/bClose", "HidePopup", "POPUP_SPIN_CHEST");
        TestScene.Tap("Game/Menu/bDailyTask", "ShowDailyTask");
        DailyQuestItem row = Find<DailyQuestItem>(Quest + "3");
        Assert.Equal(Text(LanguageKey.btn_claim), row.tButtonGo.text);
        Assert.Equal(1f, row.iProgressBarValue.fillAmount);
        int coin = Save.coin.GetValue();
        TestScene.Tap(Quest + "3/bGo", "-");
        // The second tap on the claimed row pays nothing more, so the coins rise by 500 only once.
        TestScene.Tap(Quest + "3/bGo", "-");
        Assert.Equal(coin + 500, Save.coin.GetValue());
        Assert.Equal(Text(LanguageKey.btn_done), row.tButtonGo.text);
        Assert.False(badge.activeSelf);
        Assert.Contains(Reward + "0/tValue: 500\n", TestScene.Screen());
    }

    [Fact]
    public void GoTakesAQuestWhereItIsPlayedAndAVideoQuestIsDoneAtOnce()
    {
        TestScene.Start();
        List<DailyQuestSaveModule> quests = Save.listDailyQuest;
        quests[0] = new DailyQuestSaveModule { id = IDDailyQuest.BOSS_GET_1000_GOLD, valueNeed = 1000 };
        quests[3] = new DailyQuestSaveModule { id = IDDailyQuest.OTHER_UPGRADE_SPACESHIP_1_TIME, valueNeed = 1 };
        quests[4] = new DailyQuestSaveModule { id = IDDailyQuest.SOCIAL_WATCH_VIDEO, valueNeed = 1 };
        TestScene.Tap("Game/Menu/bDailyTask", "ShowDailyTask");
        // Go on the video quest finishes it at once and stays at the menu.
        TestScene.Tap(Quest + "4/bGo", "-");
        Assert.Equal(1, quests[4].value);
        Assert.True(Shown("Game/Menu"));
        TestScene.Tap("Game/Menu/bDailyTask", "ShowDailyTask");
        TestScene.Tap(Quest + "3/bGo", "-");
        // Go on the upgrade quest opens the ship upgrade popup.
        Assert.True(Shown(P + "POPUP_UPGRADE_SHIP"));
        TestScene.Tap(P + "POPUP_UPGRADE_SHIP/Board/bClose", "HidePopup", "POPUP_UPGRADE_SHIP");

        // A first visit of the level map in boss mode still lays out the map.
        TestScene.Tap("Game/Menu/bDailyTask", "ShowDailyTask");
        TestScene.Tap(Quest + "0/bGo", "-");
        Assert.Equal(GameMode.BOSS, GameManager.currentGameMode);
        Assert.True(Shown("Game/SelectLevel/bossUI"));
        // A maxPoint above zero shows that the map was laid out for camera drags when it was first
        // shown in boss mode.
        Assert.True(SelectLevelControl.instance.cameraDrag.maxPoint.y > 0f);
    }

    [Fact]
    public void EveryCountedAchievementHasSixRisingTiersAndAReachedTierLightsTheBadge()
    {
        TestScene.Start();
        string[] counted = { "upgrade", "get_victory_campaign", "pass_level", "kill_aliens", "use_booster", "roll_lucky", "kill_boss",
            "defeat_boss_easy", "defeat_boss_medium", "defeat_boss_hard", "play_endless", "pass_wave_campaign" };
        List<AchievementModule> tiers = GameManager.AchievementDataList;
        foreach (string name in counted)
        {
            LanguageKey key = (LanguageKey)Enum.Parse(typeof(LanguageKey), "msg_" + name);
            int first = tiers.FindIndex(a => a.key == key);
            // Each counted key's tiers begin at a multiple of six, so they fill one block of six
            // rows.
            Assert.Equal(0, first % 6);
            // Rows of another key become -1 and are dropped by the positive filter, so the
            // comparison fails on a foreign row, a repeated condition or one out of order.
            int[] conditions = tiers.GetRange(first, 6).Select(a => a.key == key ? a.condition : -1).ToArray();
            Assert.Equal(conditions.Where(c => c > 0).OrderBy(c => c).Distinct(), conditions);
            // Save slot first / 6 is the same object that GetAchievementSaveInfo returns for the
            // key.
            Assert.Same(Save.listAchievement[first / 6], AchievementControl.GetAchievementSaveInfo(key));
        }

        GameObject badge = MenuControl.instance.iAchievementNofity.gameObject;
        Assert.False(badge.activeSelf);
        TestScene.Tap("Game/Menu/bSpin", "ShowSpin");
        TestScene.Tap(Spin + "bSpin", "StartSpin");
        AchievementSaveInfo spins = AchievementControl.GetAchievementSaveInfo(LanguageKey.msg_roll_lucky);
        // A single spin brings the roll count to 1, which reaches the first tier and turns on the
        // badge.
        Assert.Equal(1, spins.completedValue);
        Assert.True(badge.activeSelf);
        // A rewarded tier waits for the next tier's count.
        spins.levelRewarded = 1;
        MenuControl.instance.InitUINotify();
        Assert.False(badge.activeSelf);
    }

    [Fact]
    public void TheWheelPaysTheSlotUnderTheArrowAndSpinsComeFreeBoughtOrByVideo()
    {
        TestScene.Start();
        TestScene.Tap("Game/Menu/bSpin", "ShowSpin");
        // The wheel shows 14 slot quantity lines.
        Assert.Equal(14, TestScene.Screen().Split('\n').Count(l => l.StartsWith(Spin + "itemGroup/SpinItem(Clone)/tItemQuantity: ")));
        TestScene.Tap(Spin + "bSpin", "StartSpin");
        // The first spin uses the one spin on a fresh save.
        Assert.Equal(0, Save.spinCount.GetValue());
        Transform wheel = EngineHost.FindPath(Spin + "itemGroup").transform;
        SpinItem[] slots = wheel.GetComponentsInChildren<SpinItem>();
        // Counts are taken while the wheel turns, so that the winning type's gain can be measured
        // afterwards.
        int[] held = slots.Select(s => Held(s.item.type)).ToArray();
        TestScene.Wait(6f);
        Assert.NotEqual(0f, wheel.eulerAngles.z);
        Vector3 arrow = Find<Image>(Spin + "iArrow").transform.position;
        // The winning slot is the one whose icon lies nearest the arrow once the wheel stops.
        SpinItem won = slots.OrderBy(s => Vector3.Distance(s.iItemIcon.transform.position, arrow)).First();
        Assert.Equal(held[Array.IndexOf(slots, won)] + won.item.quantity, Held(won.item.type));
        Assert.Contains(Reward + "0/tValue: " + won.item.quantity + "\n", TestScene.Screen());
        Assert.Same(won.iItemIcon.sprite, Find<Image>(Reward + "0").sprite);
        TestScene.Tap(Spin + "bSpin", "StartSpin");
        // With no spins left, the spin button does nothing.
        Assert.Equal(0, Save.spinCount.GetValue());

        TestScene.Tap(Spin + "bFree", "GetFreeSpin");
        TestScene.Tap(Spin + "bFree", "GetFreeSpin");
        TestScene.Tap(Spin + "bVideo", "WatchVideoGetMoreSpin");
        // Two free taps and one video give 2 spins, so the second free tap adds none.
        Assert.Equal(2, Save.spinCount.GetValue());
        Save.coin = new SafeInt(2600);
        TestScene.Tap(Spin + "bBuy", "BuySpin");
        TestScene.Tap(Spin + "bBuy", "BuySpin");
        // With 2600 coins, one purchase costs 2500 and leaves 100, so the second is refused and
        // the buy button turns gray.
        Assert.Equal(new[] { 3, 100 }, new[] { Save.spinCount.GetValue(), Save.coin.GetValue() });
        Assert.Same(SpinControl.instance.sprBuyGray, SpinControl.instance.bBuy.image.sprite);

        // The free spin's countdown is kept across launches and gives the spin back when it ends.
        Relaunch(() => { });
        // The free spin used before the relaunch stays used while its countdown runs.
        Assert.Equal(0, Save.haveFreeSpin.GetValue());
        // Moving the countdown start back six hours ends it, so the free spin is back after the
        // launch.
        Relaunch(() => PlayerPrefs.SetString("TimeCount_FreeSpin", DateTime.Now.AddHours(-6).Ticks.ToString()));
        Assert.Equal(1, Save.haveFreeSpin.GetValue());
        // The unclaimed daily gift opens at launch, so it is closed first.
        TestScene.Tap(Gift + "bClose", "Close");
        TestScene.Tap("Game/Menu/bSpin", "ShowSpin");
        Assert.Same(SpinControl.instance.sprFree, SpinControl.instance.bFree.image.sprite);
    }

    [Fact]
    public void ChestsAreBoughtWithCrystalsOpenAfterTheirCountdownAndTheRewardPopupCollectsOnePayout()
    {
        TestScene.Start();
        ChestGroupControl chest = Find<ChestGroupControl>(Chest.TrimEnd('/'));
        Button[] buttons = { chest.bNormalBuy, chest.bEpicBuy, chest.bOpenNormal, chest.bOpenEpic };
        // Sprites are recorded before the popup opens, and gray marks each button whose sprite has
        // changed since then with g.
        Sprite[] plain = buttons.Select(b => b.image.sprite).ToArray();
        Func<string> gray = () => string.Concat(buttons.Select((b, i) => b.image.sprite == plain[i] ? "-" : "g"));
        Func<int> rewards = () => Enumerable.Range(0, 5).Count(i => Shown(Reward + i));
        TestScene.Tap("Game/Menu/bSpin", "ShowSpin");
        Assert.True(Save.canOpenNormalChest && Save.canOpenEpicChest);
        // With no crystals and no chests, all four buttons turn gray, and buying does nothing.
        Assert.Equal("gggg", gray());
        TestScene.Tap(Chest + "bNormalBuy", "BuyNormal");
        Assert.Equal(0, Held(PackItemType.ChestNormal));

        Save.crystal = new SafeInt(36);
        TestScene.Tap(Chest + "bNormalBuy", "BuyNormal");
        Assert.Equal("---g", gray());
        TestScene.Tap(Chest + "bEpicBuy", "BuyEpic");
        // 36 crystals pay for one chest of each kind and leave 1, after which both buy buttons
        // turn gray.
        Assert.Equal(new[] { 1, 1, 1 }, new[] { Held(PackItemType.Crystal), Held(PackItemType.ChestNormal), Held(PackItemType.ChestEpic) });
        Assert.Equal("gg--", gray());

        TestScene.Tap(Chest + "bOpenNormal", "OpenNormal");
        Assert.False(Save.canOpenNormalChest);
        // Opening a normal chest starts its countdown, which grays its open button and shows the
        // timer; its reward popup lists 3 items, and the epic one lists 5.
        Assert.Equal('g', gray()[2]);
        Assert.True(Shown(Chest + "iBgTimeCountNormal"));
        Assert.Equal(3, rewards());
        TestScene.Tap(P + "POPUP_REWARDED/Board/bOk", "Close");
        TestScene.Tap(Chest + "bOpenEpic", "OpenEpic");
        Assert.Equal(5, rewards());

        // Moving the countdown start back an hour ends it within the next short wait.
        TimeCountExtension.TimeCountExtension.GetTimeCountItem("OpenNormalChest").startTicks -= TimeSpan.TicksPerHour;
        TestScene.Wait(0.1f);
        Assert.True(Save.canOpenNormalChest);
        Assert.False(Shown(Chest + "iBgTimeCountNormal"));
    }

    [Fact]
    public void AChestOpenedDuringItsCountdownStaysShutAndASecondSpinTapWaitsForTheWheel()
    {
        TestScene.Start();
        Save.chestNormalCount = new SafeInt(2);
        Save.chestEpicCount = new SafeInt(2);
        TestScene.Tap("Game/Menu/bSpin", "ShowSpin");
        TestScene.Tap(Chest + "bOpenNormal", "OpenNormal");
        TestScene.Tap(Chest + "bOpenEpic", "OpenEpic");
        TestScene.Tap(P + "POPUP_REWARDED/Board/bOk", "Close");
        // Counts are taken after each kind has been opened once, when both countdowns are running.
        int[] held = { Held(PackItemType.ChestNormal), Held(PackItemType.ChestEpic) };
        TestScene.Tap(Chest + "bOpenNormal", "OpenNormal");
        TestScene.Tap(Chest + "bOpenEpic", "OpenEpic");
        // Opening during a countdown leaves the counts as they were and shows no reward popup.
        Assert.Equal(held, new[] { Held(PackItemType.ChestNormal), Held(PackItemType.ChestEpic) });
        Assert.False(Shown(P + "POPUP_REWARDED"));

        TestScene.Tap(Spin + "bFree", "GetFreeSpin");
        TestScene.Tap(Spin + "bSpin", "StartSpin");
        TestScene.Wait(0.5f);
        // A spin tap while the wheel turns does not use another spin.
        TestScene.Tap(Spin + "bSpin", "StartSpin");
        Assert.Equal(1, Save.spinCount.GetValue());
        // a spin bought while the wheel turns waits for it too
        Save.coin = new SafeInt(2500);
        TestScene.Tap(Spin + "bBuy", "BuySpin");
        TestScene.Tap(Spin + "bSpin", "StartSpin");
        Assert.Equal(2, Save.spinCount.GetValue());
        TestScene.Wait(6f);
        // After both taps made during the turn, only one reward is shown.
        Assert.Equal(1, Enumerable.Range(0, 5).Count(i => Shown(Reward + i)));
        TestScene.Tap(Spin + "bSpin", "StartSpin");
        // Once the wheel stops, a tap spends the bought spin.
        Assert.Equal(1, Save.spinCount.GetValue());
    }
}
