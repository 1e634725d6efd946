/*
 * Exercises the menu's settings, language, top bar, other and promotion features through taps on
 * scene paths, reading either the printed screen or what the game writes to the console. Printed
 * redirects console output while an action runs, with host logging on, and restores both
 * afterwards; opened addresses and toasts are read from it. Shown reports whether a popup's object
 * is active, and Back waits out a popup's slide-in before tapping the back button. Persistence is
 * checked by relaunching the scene after a short wait.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SettingsTests
{
    /// <summary>
    /// Board paths of two popups, ending in a slash so child names can be appended.
    /// </summary>
    const string Setting = "Game/Popups/POPUP_SETTING/Board/", Other = "Game/Popups/POPUP_OTHER/Board/";
    const string Languages = "Game/Popups/POPUP_CHOOSE_LANGUAGE/Board/gridView/content/";

    static string Printed(Action act)
    {
        TextWriter old = Console.Out;
        StringWriter sw = new StringWriter();
        Console.SetOut(sw);
        EngineHost.LogEnabled = true;
        // The finally block restores console output and logging even when the action throws, so a
        // failing tap doesn't leave later tests writing into this buffer.
        try { act(); }
        finally { Console.SetOut(old); EngineHost.LogEnabled = false; }
        return sw.ToString();
    }

    static bool Shown(PopupName popup)
    {
        return PopupManager.instance.GetPopupObject(popup).activeInHierarchy;
    }

    static void Back()
    {
        // Waits 1.1 seconds first: while a popup is still sliding in, Back is only counted, as the
        // back-button test shows.
        TestScene.Wait(1.1f);
        TestScene.Tap("Game/TopBar/bBack", "Back");
    }

    [Fact]
    public void SoundAndMusicTogglesShowTheSaveSwitchTheVolumesAndKeepThem()
    {
        TestScene.Start();
        TestScene.Tap("Game/Menu/bSetting", "ShowSetting");
        Assert.Contains(Setting + "tgSound: on\n" + Setting + "tgMusic: on\n", TestScene.Screen());
        TestScene.Tap(Setting + "tgSound", "-");
        // Turning both off sets music volume to 0 at once; the wait lets the values be saved
        // before relaunch.
        TestScene.Tap(Setting + "tgMusic", "-");
        Assert.Equal(0f, SoundManager.instance.AS_MUSIC.volume);
        TestScene.Wait(0.3f);

        // After relaunch both volumes read 0 from the save and the toggles show off; turning music
        // on again restores volume 1 without touching sound.
        TestScene.Launch();
        Assert.Equal(new[] { 0f, 0f }, new[] { GameManager.dataSave.soundVolume, GameManager.dataSave.musicVolume });
        Assert.Equal(0f, SoundManager.instance.AS_MUSIC.volume);
        TestScene.Tap("Game/Menu/bSetting", "ShowSetting");
        Assert.Contains(Setting + "tgSound: off\n" + Setting + "tgMusic: off\n", TestScene.Screen());
        TestScene.Tap(Setting + "tgMusic", "-");
        Assert.Equal(1f, SoundManager.instance.AS_MUSIC.volume);
        Assert.Equal(new[] { 0f, 1f }, new[] { GameManager.dataSave.soundVolume, GameManager.dataSave.musicVolume });
    }

    [Fact]
    public void ChoosingALanguageSwitchesTheTextsOnScreenAndIsUsedAtTheNextLaunch()
    {
        TestScene.Start();
        string english = LanguageManager.GetText(LanguageKey.title_setting);
        TestScene.Tap("Game/Menu/bSetting", "ShowSetting");
        TestScene.Tap(Setting + "bLanguage", "ChooseLanguage");
        string screen = TestScene.Screen();
        foreach (LanguageType lang in LanguageManager.instance.languageDict.Keys)
        {
            Assert.Contains(Languages + lang + "/tName: " + lang + "\n", screen);
            Assert.Equal(lang.ToString(), EngineHost.FindPath(Languages + lang).GetComponent<ChooseLanguageItem>().flagIcon.sprite.texture.name);
        }
        Assert.Equal("English", PopupSettingControl.instance.iLanguage.sprite.texture.name);

        // Picking an entry closes the language popup, swaps the setting's flag and re-texts labels
        // already on screen, such as the menu's play label in upper case.
        TestScene.Tap(Languages + "Vietnamese", "-");
        Assert.False(Shown(PopupName.POPUP_CHOOSE_LANGUAGE));
        Assert.Equal("Vietnamese", PopupSettingControl.instance.iLanguage.sprite.texture.name);
        string title = LanguageManager.GetText(LanguageKey.title_setting);
        Assert.NotEqual(english, title);
        screen = TestScene.Screen();
        Assert.Contains(Setting + "tTitle: " + title + "\n", screen);
        Assert.Contains("Game/Menu/tPlay: " + LanguageManager.GetText(LanguageKey.btn_play).ToUpper() + "\n", screen);
        // The wait lets the choice be saved; the relaunch then shows the daily reward popup in the
        // chosen language.
        TestScene.Wait(0.3f);

        TestScene.Launch();
        TestScene.Wait(0.1f);
        Assert.Equal(LanguageType.Vietnamese, LanguageManager.currentLanguage);
        Assert.Contains("POPUP_DAILY_REWARD/Board/tTitle: " + LanguageManager.GetText(LanguageKey.title_dailygift) + "\n", TestScene.Screen());
    }

    [Fact]
    public void TopBarFollowsTheSaveAndBackClosesTheTopPopupOrLeavesTheMap()
    {
        TestScene.Start();
        GameManager.dataSave.coin = new SafeInt(1234);
        GameManager.dataSave.crystal = new SafeInt(56);
        // One short wait is enough for the top bar to show values set directly on the save.
        TestScene.Wait(0.1f);
        Assert.Contains("Game/TopBar/tCoin: 1234\nGame/TopBar/tCrystal: 56\n", TestScene.Screen());

        TestScene.Tap("Game/Menu/bSetting", "ShowSetting");
        TestScene.Tap(Setting + "bLanguage", "ChooseLanguage");
        // While a popup slides in, Back only counts presses; the 50th lets the next one through.
        for (int i = 0; i < 50; i++)
        {
            // Null means the tap reached Back, which only counted it; the popup stays open.
            Assert.Null(EngineHost.Tap("Game/TopBar/bBack", "Back"));
        }
        Assert.True(Shown(PopupName.POPUP_CHOOSE_LANGUAGE));
        // The 51st press closes only the top popup, leaving the setting popup beneath it open.
        TestScene.Tap("Game/TopBar/bBack", "Back");
        Assert.False(Shown(PopupName.POPUP_CHOOSE_LANGUAGE));
        Assert.True(Shown(PopupName.POPUP_SETTING));
        Back();
        Assert.False(Shown(PopupName.POPUP_SETTING));

        TestScene.Tap("Game/Menu/bPlay", "Play");
        Assert.Equal(GameWindow.GW_SELECT_LEVEL, WindowManager.GetOpeningWindow());
        // On the map, Back returns to the menu window rather than closing a popup.
        Back();
        Assert.Equal(GameWindow.GW_MENU, WindowManager.GetOpeningWindow());
    }

    [Fact]
    public void OtherPopupOpensItsAddressesAndCountsTheSocialQuests()
    {
        TestScene.Start();
        TestScene.Tap("Game/Menu/bOther", "ShowOther");
        // The fifth quest slot becomes a social quest whose value counts qualifying taps.
        DailyQuestSaveModule social = GameManager.dataSave.listDailyQuest[4];
        social.id = IDDailyQuest.SOCIAL_GO_FANPAGE;
        social.value = 0;
        string printed = Printed(() =>
        {
            TestScene.Tap(Other + "bLikePage", "ViewFanPage");
            TestScene.Tap(Other + "bInviteFriends", "InviteFriendFB");
            TestScene.Tap(Other + "bShareGame", "Share");
            TestScene.Tap(Other + "bMessenger", "ShareViaFBMessenger");
            TestScene.Tap(Other + "bMoreGames", "MoreGames");
        });
        // Without the apps the fan page opens as a web page, its app link prefix replaced, and the
        // messenger button shows a missing-app toast.
        Assert.Contains("OpenURL: " + GameDefine.instance.fanpageUrl.Replace("fb://page/", "https://www.facebook.com/") + "\n", printed);
        Assert.Contains("Result : AppInvite https://play.google.com/store/", printed);
        Assert.Contains("ShareLink success!", printed);
        Assert.Contains("Toast: Facebook Messenger are missing", printed);
        Assert.Contains("OpenURL: https://play.google.com/store/apps/developer?id=", printed);
        // The five taps leave the fan-page quest at 1.
        Assert.Equal(1, social.value);

        // With the apps installed the fan page opens in the app and Messenger counts the invite quest.
        AndroidNativeFunctions.TestAppsInstalled = true;
        social.id = IDDailyQuest.SOCIAL_INVITE_FRIEND;
        printed = Printed(() =>
        {
            TestScene.Tap(Other + "bLikePage", "ViewFanPage");
            TestScene.Tap(Other + "bMessenger", "ShareViaFBMessenger");
        });
        Assert.Contains("OpenURL: " + GameDefine.instance.fanpageUrl + "\n", printed);
        Assert.Contains("OpenURL: fb-messenger://share?link=", printed);
        // The invite quest counts on from the existing value, 1 to 2.
        Assert.Equal(2, social.value);

        // Daily gift replaces the other popup instead of stacking over it.
        TestScene.Tap(Other + "bDailyGift", "ShowDailyGift");
        Assert.True(Shown(PopupName.POPUP_DAILY_REWARD));
        Assert.False(Shown(PopupName.POPUP_OTHER));
    }

    [Fact]
    public void PromotedGameShowsInItsLevelsWithItsIconAndOpensItsStore()
    {
        TestScene.Start();
        SURemoteConfig config = SUGame.Get<SURemoteConfig>();
        config.Icon_Url = "https://example.com/icon.png";
        SelectLevelControl map = EngineHost.FindPath("Game/SelectLevel").GetComponent<SelectLevelControl>();
        ExchangeItem item = map.otherGameItem;
        OtherGameDatabase database = map.otherGameDatabase;
        // Level 1, the show level and the hide level: only the middle one shows the item, as the
        // final assert expects.
        int[] levels = { 1, config.Level_show_related_app, config.Level_hide_related_app };
        bool[] shown = new bool[3];
        for (int i = 0; i < 3; i++)
        {
            GameManager.dataSave.levelMax = new SafeInt(levels[i]);
            TestScene.Tap("Game/Menu/bPlay", "Play");
            TestScene.Wait(0.3f);
            shown[i] = item.gameObject.activeInHierarchy;
            if (i == 1)
            {
                // The icon can't be fetched: the database's first icon stands in.
                Assert.Same(database.listOtherGames[0].appIcon, item.iGameIcon.sprite);
                Assert.Contains("OpenURL: " + config.Related_app_url + "\n", Printed(() => TestScene.Tap("Game/SelectLevel/otherGameItem", "OnClick")));
            }
            // Each round goes back to the menu so the next Play rebuilds the map with the new
            // levelMax.
            Back();
        }
        Assert.Equal(new[] { false, true, false }, shown);

        // An icon kept from an earlier fetch is used.
        PlayerPrefs.SetString(config.Icon_Url, Convert.ToBase64String(new Texture2D(8, 8).EncodeToJPG()));
        GameManager.dataSave.levelMax = new SafeInt(levels[1]);
        TestScene.Tap("Game/Menu/bPlay", "Play");
        TestScene.Wait(0.3f);
        Assert.Equal(8, item.iGameIcon.sprite.texture.width);
        Back();

        TestScene.Tap("Game/Menu/bExchange", "OnClick");
        TestScene.Wait(0.3f);
        ExchangeItem[] listed = EngineHost.FindPath("Game/Popups/Exchange").GetComponentsInChildren<ExchangeItem>();
        // The exchange popup lists one item per database entry, in order, and each opens its store
        // page.
        Assert.Equal(database.listOtherGames, listed.Select(e => e.info));
        Assert.Contains("OpenURL: " + database.listOtherGames[0].playStoreUrl + "\n",
            Printed(() => TestScene.Tap("Game/Popups/Exchange/board/ExchangeItem(Clone)", "OnClick")));
        TestScene.Tap("Game/Popups/Exchange/bClose", "Close");
        // Close deactivates the popup object itself.
        Assert.False(EngineHost.FindPath("Game/Popups/Exchange").activeSelf);
    }

    [Fact]
    public void MenuOpensThePolicyAddressAndItsPopups()
    {
        TestScene.Start();
        // Policy opens its link; each menu button then opens its popup, and Back closes it again.
        Assert.Contains("OpenURL: " + MenuControl.instance.policyLink + "\n", Printed(() => TestScene.Tap("Game/Menu/bPolicy", "OpenPolicySite")));
        var buttons = new[]
        {
            ("bUpgrade", "ShowUpgradeShipPopup", PopupName.POPUP_UPGRADE_SHIP), ("bSpin", "ShowSpin", PopupName.POPUP_SPIN_CHEST),
            ("bSetting", "ShowSetting", PopupName.POPUP_SETTING), ("bDailyTask", "ShowDailyTask", PopupName.POPUP_QUEST),
            ("bDailyGift", "ShowDailyGift", PopupName.POPUP_DAILY_REWARD), ("bOther", "ShowOther", PopupName.POPUP_OTHER)
        };
        foreach (var (button, method, popup) in buttons)
        {
            TestScene.Tap("Game/Menu/" + button, method);
            Assert.True(Shown(popup), button);
            Back();
            Assert.False(Shown(popup), button);
        }
        TestScene.Tap("Game/Menu/bPlay", "Play");
        Assert.Equal(GameWindow.GW_SELECT_LEVEL, WindowManager.GetOpeningWindow());
    }
}
