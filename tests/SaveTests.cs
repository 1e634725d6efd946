/*
 * Checks the persistent save: the default content written on first launch, its encrypted storage
 * with a hash beside it, the day-change rules applied at load, and the reset when the hash doesn't
 * match. Tests write through GameManager.SaveData, read through LoadData or a full relaunch, and
 * compare the JSON of the whole save module.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.USecurity;
using UnityEngine;
using Xunit;

public class SaveTests
{
    [Fact]
    public void FirstLaunchWritesTheDefaultSaveEncryptedAndTheNextLoadReadsItBack()
    {
        TestScene.Start();
        DataSaveModule save = GameManager.dataSave;
        Assert.Equal(200, save.listStage.Count);
        Assert.Equal(36, save.listShipSaveInfo.Count);
        Assert.Equal(new[] { "0/0", "0/1", "1/0", "1/1", "2/0", "2/1" },
            save.listShipSaveInfo.Where(s => s.isUnlocked.GetValue() == 1).Select(s => s.id + "/" + s.skin));
        Assert.Equal(new[] { 0, 1, 1 }, new[] { save.coin.GetValue(), save.levelMax.GetValue(), save.dailyCount });
        Assert.Equal(28, save.listDailyGift.Count);
        Assert.Equal(30, save.listAchievement.Count);
        Assert.Equal(1, save.openGameCount);
        // Quest slot i is drawn from index bands[i] to bands[i+1]-1 of all quests, e.g. slot 2
        // from 8 to 10.
        int[] bands = { 0, 4, 8, 11, 14, 17 };
        Assert.Equal(5, save.listDailyQuest.Count);
        for (int i = 0; i < 5; i++)
        {
            Assert.InRange(GameDefine.instance.listAllDailyQuestModule.IndexOf(save.listDailyQuest[i]), bands[i], bands[i + 1] - 1);
        }

        string data = PlayerPrefs.GetString("fuckingHack");
        string password = GameDefine.instance.password;
        // The stored hash covers the encrypted data followed by the password encrypted with
        // itself, so changing either part breaks the match.
        Assert.Equal(Md5.ComputeHash(data + AES.Encrypt(password, password)), PlayerPrefs.GetString("md5"));
        string json = JsonUtility.ToJson(save);
        // Decrypting the stored string gives back exactly the JSON of the in-memory save.
        Assert.Equal(json, AES.Decrypt(data, password));
        Assert.True(File.Exists(Path.Combine(Environment.GetEnvironmentVariable("PLAYERPREFS_DIR"), "PlayerPrefs.json")));

        // Clearing dataSave makes LoadData rebuild it from the stored string.
        GameManager.dataSave = null;
        GameManager.LoadData();
        Assert.Equal(json, JsonUtility.ToJson(GameManager.dataSave));

        TestScene.Launch();
        // A relaunch counts as another opening and keeps the drawn quests.
        Assert.Equal(2, GameManager.dataSave.openGameCount);
        Assert.Equal(save.listDailyQuest.Select(q => q.id), GameManager.dataSave.listDailyQuest.Select(q => q.id));
    }

    [Fact]
    public void ADayChangeMovesTheDailyCountOnAndDrawsNewQuests()
    {
        TestScene.Start();
        DataSaveModule save = GameManager.dataSave;
        // Three days back with count 5 moves the count to 8 and replaces the quests and quest
        // reward states.
        save.lastDatePlayTicks = DateTime.Today.AddDays(-3).Ticks;
        save.dailyCount = 5;
        save.listDailyQuest = new List<DailyQuestSaveModule>();
        save.dailyQuestReward[0] = ClaimStatus.CAN;
        GameManager.SaveData();
        GameManager.LoadData();
        save = GameManager.dataSave;
        Assert.Equal(8, save.dailyCount);
        Assert.Equal(DateTime.Today.Ticks, save.lastDatePlayTicks);
        Assert.Equal(5, save.listDailyQuest.Count);
        Assert.All(save.dailyQuestReward, c => Assert.Equal(ClaimStatus.CANT, c));

        // Past day 28 the gifts start over.
        save.lastDatePlayTicks = DateTime.Today.AddDays(-3).Ticks;
        // Count 27 plus three days would pass 28, so the count restarts at 1 and the gift flags
        // clear.
        save.dailyCount = 27;
        save.listDailyGift[0] = 1;
        GameManager.SaveData();
        GameManager.LoadData();
        Assert.Equal(1, GameManager.dataSave.dailyCount);
        Assert.All(GameManager.dataSave.listDailyGift, g => Assert.Equal(0, g));
    }

    [Fact]
    public void ASaveWhoseHashDoesNotMatchIsReplacedByAFreshOne()
    {
        TestScene.Start();
        GameManager.dataSave.coin = new SafeInt(900);
        GameManager.SaveData();
        // A hash that differs from the data's makes the next launch discard the save: coins fall
        // back to 0, the open count to 1, and a new hash is written.
        PlayerPrefs.SetString("md5", "0");
        PlayerPrefs.Save();
        TestScene.Launch();
        Assert.Equal(0, GameManager.dataSave.coin.GetValue());
        Assert.Equal(1, GameManager.dataSave.openGameCount);
        Assert.Equal(Md5.ComputeHash(PlayerPrefs.GetString("fuckingHack") + AES.Encrypt(GameDefine.instance.password, GameDefine.instance.password)), PlayerPrefs.GetString("md5"));
    }
}
