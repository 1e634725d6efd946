/*
 * Checks the first two launches on one save through the screen's text: the first shows the menu
 * and a zeroed top bar, and the relaunch counts a second opening and shows the daily gift instead
 * of the menu.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    /// <summary>
    /// Builds the expected screen line for a localized label; the "Null" check stops a missing text
    /// from matching.
    /// </summary>
    static string Line(string path, LanguageKey key)
    {
        string text = LanguageManager.GetText(key);
        Assert.NotEqual("Null", text);
        return path + ": " + text + "\n";
    }

    [Fact]
    public void MenuShowsItsTextsAndTheTopBarAndTheSecondLaunchOpensTheDailyGift()
    {
        TestScene.Start();
        TestScene.Wait(1f);
        string screen = TestScene.Screen();
        // The play label is shown uppercased, so its line is built by hand rather than through
        // Line.
        Assert.Contains("Game/Menu/tPlay: " + LanguageManager.GetText(LanguageKey.btn_play).ToUpper() + "\n", screen);
        Assert.Contains(Line("Game/Menu/tUpgrade", LanguageKey.title_upgrade), screen);
        Assert.Contains(Line("Game/Menu/tDailyTask", LanguageKey.title_daily_task), screen);
        Assert.Contains("Game/TopBar/tCoin: 0\n", screen);
        Assert.Contains("Game/TopBar/tCrystal: 0\n", screen);
        Assert.DoesNotContain("POPUP_DAILY_REWARD", screen);
        Assert.Equal(1, GameManager.dataSave.openGameCount);

        // Keeps the save folder set by Start, so the open count carries over.
        TestScene.Launch();
        TestScene.Wait(1f);
        Assert.Equal(2, GameManager.dataSave.openGameCount);
        screen = TestScene.Screen();
        Assert.Contains(Line("Game/Popups/POPUP_DAILY_REWARD/Board/tTitle", LanguageKey.title_dailygift), screen);
        Assert.Contains("Game/Popups/POPUP_DAILY_REWARD/Board/gridView/content/Day28/tItemQuantity: ", screen);
        Assert.DoesNotContain("Game/Menu/", screen);
    }
}
