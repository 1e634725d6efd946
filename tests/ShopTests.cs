/*
 * Tests ship upgrades and unlocks in the upgrade popup and purchases in the shop, reading prices
 * and messages from the printed screen and balances from the save. Save sets coins, crystals and
 * the highest level on the live save module before a popup opens, and OpenUpgrade shows a given
 * ship. Buy opens a shop tab and invokes a product's button directly, since the items share one
 * path. Purchase tests set static answers on the test purchasing module and reset them in finally
 * blocks so other tests see the defaults.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
    const string Up = "Game/Popups/POPUP_UPGRADE_SHIP/Board/", Shop = "Game/Popups/POPUP_SHOP/Board/";

    static string Text(LanguageKey key, string arg = null)
    {
        string text = LanguageManager.GetText(key);
        // Fills the {0} placeholder of a translated message, e.g. the level requirement with "3".
        return arg == null ? text : text.Replace("{0}", arg);
    }

    static DataSaveModule Save(int coin, int crystal, int levelMax)
    {
        DataSaveModule save = GameManager.dataSave;
        save.coin = new SafeInt(coin);
        save.crystal = new SafeInt(crystal);
        save.levelMax = new SafeInt(levelMax);
        return save;
    }

    static void OpenUpgrade(int ship)
    {
        TestScene.Tap("Game/Menu/bUpgrade", "ShowUpgradeShipPopup");
        TestScene.Tap(Up + "Ship" + ship, "-");
    }

    // Opens the tab and taps its index-th product (the items share one name).
    static void Buy(int tab, int index)
    {
        TestScene.Tap(Shop + "bTab" + (ShopTab)tab, "OPENTAB", tab.ToString());
        // The group path is the tab's enum name in lower case plus Group, e.g. PACK gives
        // packGroup.
        Transform content = EngineHost.FindPath(Shop + ((ShopTab)tab).ToString().ToLower() + "Group/gridView/content").transform;
        // Products are counted from child 1, so index 0 is the second child.
        content.GetChild(index + 1).GetComponent<Button>().onClick.Invoke();
        // One frame lets the purchase result reach the save.
        EngineHost.Frame();
    }

    [Fact]
    public void UpgradingAShipTakesTheCoinsSavesTheValuesAndThePlayerUsesThem()
    {
        TestScene.Start();
        Save(10000, 0, 1);
        OpenUpgrade(0);
        string screen = TestScene.Screen();
        Assert.Contains(Up + "tShipName: Star Falcon\n", screen);
        Assert.Contains(Up + "unlocked/tUpgradeLevelLimitPrice: 2000\n", screen);
        Assert.Contains(Up + "unlocked/tUpgradePowerPrice: 500\n", screen);
        Assert.Contains(Up + "unlocked/tUpgrade2: " + Text(LanguageKey.title_upgrade) + "\n", screen);

        // One power step (500) and one level-limit step (2000) take 2500 of the 10000, leaving
        // 7500 after relaunch; the next power step costs 1000.
        TestScene.Tap(Up + "unlocked/bUpgradePower", "UpgradePower");
        TestScene.Tap(Up + "unlocked/bUpgradeLevelLimit", "UpgradeLevelMLimit");
        Assert.Contains(Up + "unlocked/tUpgradePowerPrice: 1000\n", TestScene.Screen());
        // The level-limit bar now fills to 10 of 12.
        Assert.Equal(10f / 12f, EngineHost.FindPath(Up + "iLevelLimitValue").GetComponent<Image>().fillAmount, 3);

        TestScene.Wait(0.3f);
        TestScene.Launch();
        Assert.Equal(7500, GameManager.dataSave.coin.GetValue());
        TestScene.Tap("Game/Menu/bPlay", "Play");
        EngineHost.Touch(360, 240);
        EngineHost.Frame();
        EngineHost.Release();
        EngineHost.Frame();
        TestScene.Tap("Game/Popups/POPUP_LEVEL/Board/bPlay", "Play");
        TestScene.Wait(3f);
        // The upgraded values reach gameplay: max power is 10 and a fired bullet deals 11 damage.
        Assert.Equal(10, PlayerController.Instance.maxPower);
        Transform bullets = PoolManager.GetGroup(true, "BulletController_Active_Group").transform;
        Assert.True(bullets.childCount > 0);
        Assert.Equal(11f, bullets.GetChild(0).GetComponent<BulletController>().dmg);
    }

    [Fact]
    public void AnUpgradeShortOfCoinsOrLevelSaysSoAndChangesNothing()
    {
        TestScene.Start();
        DataSaveModule save = Save(400, 0, 1);
        OpenUpgrade(0);
        // 400 coins are below the 500 price, so the button text turns to the not-enough message
        // and a tap spends nothing.
        Assert.Contains(Up + "unlocked/tUpgrade2: " + Text(LanguageKey.msg_not_enough_gold_1) + "\n", TestScene.Screen());
        TestScene.Tap(Up + "unlocked/bUpgradePower", "UpgradePower");
        Assert.Equal(400, save.coin.GetValue());

        // The second power step of ship 0 needs level 3.
        save.coin = new SafeInt(5000);
        TestScene.Tap(Up + "unlocked/bUpgradePower", "UpgradePower");
        TestScene.Tap(Up + "unlocked/bUpgradePower", "UpgradePower");
        // The first tap spends 500 and raises power to 11; the second is refused for level, so
        // coins stay at 4500.
        Assert.Equal(11, GameManager.GetShipSaveInfo(0, 0).power.GetValue());
        Assert.Equal(4500, save.coin.GetValue());
        Assert.Contains(Up + "unlocked/tUpgrade2: " + Text(LanguageKey.msg_require_level, "3") + "\n", TestScene.Screen());
    }

    [Fact]
    public void ALockedShipUnlocksForItsCoinsOrCrystalsFromItsUnlockLevel()
    {
        TestScene.Start();
        DataSaveModule save = Save(15000, 0, 3);
        OpenUpgrade(3);
        // At level 3 ship 3 shows its level requirement and hides the unlocked panel; the tap
        // leaves it locked.
        Assert.Contains(Up + "locked/tUnlockPrice: " + Text(LanguageKey.msg_require_level, "\\n4") + "\n", TestScene.Screen());
        Assert.False(EngineHost.FindPath(Up + "unlocked").activeSelf);
        TestScene.Tap(Up + "locked/bUnlock", "Unlock");
        Assert.Equal(0, GameManager.GetShipSaveInfo(3, 0).isUnlocked.GetValue());

        save.levelMax = new SafeInt(4);
        // Paging away and back refreshes the popup so it reads the raised level.
        TestScene.Tap(Up + "bNextId", "NextId");
        TestScene.Tap(Up + "bBackId", "BackId");
        TestScene.Tap(Up + "locked/bUnlock", "Unlock");
        Assert.Equal(1, GameManager.GetShipSaveInfo(3, 0).isUnlocked.GetValue());
        // Unlocking spends all 15000 coins and opens the unlocked panel with its next level-limit
        // price of 3500.
        Assert.Equal(0, save.coin.GetValue());
        Assert.Contains(Up + "unlocked/tUpgradeLevelLimitPrice: 3500\n", TestScene.Screen());

        // Ship 6 costs 80 crystals from level 28.
        save = Save(0, 79, 28);
        TestScene.Tap(Up + "Ship6", "-");
        string screen = TestScene.Screen();
        // 79 crystals are one short: the price line shows the not-enough message, with 80 in the
        // alpha text.
        Assert.Contains(Up + "locked/tUnlockPrice: " + Text(LanguageKey.msg_not_enough_crystal_1) + "\n", screen);
        Assert.Contains(Up + "locked/tUnlockPriceAlpha: 80\n", screen);
        save.crystal = new SafeInt(80);
        TestScene.Tap(Up + "locked/bUnlock", "Unlock");
        Assert.Equal(1, GameManager.GetShipSaveInfo(6, 0).isUnlocked.GetValue());
        Assert.Equal(0, save.crystal.GetValue());
        TestScene.Wait(0.3f);
        TestScene.Launch();
        Assert.Equal(1, GameManager.GetShipSaveInfo(6, 0).isUnlocked.GetValue());
    }

    [Fact]
    public void TheShopOpensOnTheAskedTabShowsTheStorePricesAndAnUnpaidBuyCreditsNothing()
    {
        // Store prices are set per product id on the test purchasing module and cleared in finally
        // so later tests start without them.
        StandardPurchasingModule.Prices["com.example.spaceshooter.crystal2"] = "$4.99";
        try
        {
            TestScene.Start();
            TestScene.Tap("Game/TopBar/bShopCrystal", "ShowShop", "3");
            string item = Shop + "crystalGroup/gridView/content/item(Clone)/";
            // Until prices arrive the price text shows the loading message; 0.1 seconds later the
            // set price appears, and another product shows $0.99.
            Assert.Contains(item + "tPrice: " + Text(LanguageKey.title_loading) + "\n", TestScene.Screen());
            TestScene.Wait(0.1f);
            string screen = TestScene.Screen();
            Assert.Contains(item + "tInfo: " + Text(LanguageKey.msg_get_crestals, "300") + "\n" + item + "tBuy: " + Text(LanguageKey.btn_buy) + "\n" + item + "tPrice: $4.99\n", screen);
            Assert.Contains(item + "tPrice: $0.99\n", screen);
            // The gold group is not printed while another tab is open.
            Assert.DoesNotContain("goldGroup", screen);

            TestScene.Tap(Shop + "bTabPACK", "OPENTAB", "1");
            screen = TestScene.Screen();
            Assert.DoesNotContain("crystalGroup", screen);
            item = Shop + "packGroup/gridView/content/item(Clone)/";
            Assert.Contains(item + "tName: " + Text(LanguageKey.txt_legendary_pack) + "\n", screen);
            Assert.Contains(item + "itemsRect/iItem2/tValue: 200k\n", screen);
            Assert.Contains(item + "tPrice: $0.99\n", screen);
            Assert.DoesNotContain(Text(LanguageKey.title_loading), screen);

            TestScene.Tap(Shop + "bTabGOLD", "OPENTAB", "0");
            TestScene.Tap(Shop + "goldGroup/gridView/content/item(Clone)", "BuyProduct");
            Buy(1, 0);
            // Without a paid answer from the purchasing module, both purchases leave coins and
            // crystals at 0.
            Assert.Equal(0, GameManager.dataSave.coin.GetValue());
            Assert.Equal(0, GameManager.dataSave.crystal.GetValue());
        }
        finally
        {
            StandardPurchasingModule.Prices.Clear();
        }
    }

    [Fact]
    public void PaidPurchasesCreditEachGroupsGoodsAndSave()
    {
        // Makes the test purchasing module report each purchase as paid; reset in finally.
        StandardPurchasingModule.TestAnswersPaid = true;
        try
        {
            TestScene.Start();
            TestScene.Tap("Game/TopBar/bShopCoin", "ShowShop", "0");
            TestScene.Wait(0.1f);
            TestScene.Tap(Shop + "goldGroup/gridView/content/item(Clone)", "BuyProduct");
            // Purchases on the gold, crystal, pack and misc tabs; after relaunch the sums show in
            // the save, e.g. coins 10000 + 200000 + 2000 and crystals 300 + 500.
            Buy(3, 1);
            Buy(1, 0);
            Buy(1, 5);
            Buy(2, 3);
            Buy(2, 5);
            // Buying remove-ads shows a notify popup and takes its item off the misc list, so
            // index 5 then points at double gold.
            Assert.Contains(Shop.Replace("SHOP", "NOTIFY") + "tInfo: " + Text(LanguageKey.msg_remove_ads_forever) + "\n", TestScene.Screen());
            Buy(2, 5); // double gold, now where remove-ads was
            TestScene.Wait(0.3f);
            TestScene.Launch();
            DataSaveModule save = GameManager.dataSave;
            Assert.Equal(10000 + 200000 + 2000, save.coin.GetValue());
            Assert.Equal(300 + 500, save.crystal.GetValue());
            Assert.Equal(1, GameManager.GetShipSaveInfo(8, 0).isUnlocked.GetValue());
            Assert.Equal(new[] { 0, 0, 10, 5, 10 }, Array.ConvertAll(save.listItemSaveInfo.GetRange(0, 5).ToArray(), i => i.number.GetValue()));
            Assert.True(save.isRemoveAds);
            Assert.True(save.isDoubleGoldForever);

            // Bought once, remove-ads and double gold leave the misc tab.
            TestScene.Tap("Game/TopBar/bShopCoin", "ShowShop", "0");
            TestScene.Tap(Shop + "bTabMISC", "OPENTAB", "2");
            // With both one-time products bought, six products are left in the misc content.
            Assert.Equal(6, EngineHost.FindPath(Shop + "miscGroup/gridView/content").transform.childCount);
        }
        finally
        {
            StandardPurchasingModule.TestAnswersPaid = false;
        }
    }

    [Fact]
    public void UnlockTakesTheShownSkinAndAFirstShipsSkinAsksNoUnlockLevel()
    {
        TestScene.Start();
        DataSaveModule save = Save(15000, 0, 4);
        // Setting currentShipSkin before opening makes the popup show skin 2 of ship 0.
        EngineHost.FindPath("Game/Popups/POPUP_UPGRADE_SHIP").GetComponent<PopupUpgradeShip>().currentShipSkin = 2;
        OpenUpgrade(0);
        TestScene.Tap(Up + "locked/bUnlock", "Unlock");
        Assert.Equal(0, GameManager.GetShipSaveInfo(0, 2).isUnlocked.GetValue());
        // Switching to ship 3 keeps skin 2 shown, so the unlock opens skin 2 of ship 3, leaves its
        // skin 0 locked and spends all 15000 coins.
        TestScene.Tap(Up + "Ship3", "-");
        TestScene.Tap(Up + "locked/bUnlock", "Unlock");
        Assert.Equal(new[] { 0, 1 }, new[] { GameManager.GetShipSaveInfo(3, 0).isUnlocked.GetValue(), GameManager.GetShipSaveInfo(3, 2).isUnlocked.GetValue() });
        Assert.Equal(0, save.coin.GetValue());
    }
}
