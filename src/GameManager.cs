/*
 * Holds the game's global state in static fields and owns the player save. LoadData reads an
 * AES-encrypted JSON string from PlayerPrefs and checks it against a stored MD5 value; it then
 * either deserializes it or builds defaults, fills any missing fields and rolls the daily counters
 * forward. SaveData runs the same path in reverse, and when a GameManager instance exists it
 * batches the PlayerPrefs flush through a short Invoke. The other helpers read or change dataSave
 * (stars, ships, items, achievements), look up level waves, map reward types to sprites and build
 * UI effects. LoadData must run, with GameDefine.instance ready, before any helper touches
 * dataSave.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Assets.USecurity;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameManager : MonoBehaviour
{
    #region Instance

    /// <summary>
    /// Set in Awake; SaveData uses it to defer the disk flush and flushes at once while it is null.
    /// </summary>
    public static GameManager instance;

    public static Dictionary<int, Dictionary<int, List<EnemyObject>>> EnemyDataDict;
    public static Dictionary<int, Dictionary<int, List<StoneObject>>> StoneDataDict;
    public static List<AchievementModule> AchievementDataList;
    public static BossInfoSaveModule bossInfo;
    public static LevelDefine levelDefine;

    public static GameMode currentGameMode = GameMode.CAMPAIGN;
    public static bool isAutoShowPopupLevel = false;
    /// <summary>
    /// The one in-memory save, null until LoadData runs; apart from SaveData, the save helpers
    /// below dereference it directly, so LoadData must come first.
    /// </summary>
    public static DataSaveModule dataSave;
    public static bool isUnlockAll = false;
    public static bool isBossLevel = false;
    public static int startShipId = 0;
    public static int startShipSkin = 0;
    public static bool isUsingPower = false;
    public static bool isUsingSuperPower = false;
    public static bool isUsingMissile = false;
    public static bool isUsingShield = false;
    public static bool isUsingHeart = false;
    public static LanguageType currentLanguage;
    public static bool rated = false;
    #endregion

    private bool isPaused;

    /// <summary>
    /// Reflects only Unity's reachability report for the device network, not a confirmed connection
    /// to any server.
    /// </summary>
    public static bool isNetworkConnected
    {
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }

    private void Awake()
    {
        // The last instance to wake replaces any earlier one; SaveData relies on it for deferred
        // flushing.
        instance = this;
    }

    /// <summary>
    /// Reads the BossConfig text asset from Resources and parses its JSON into bossInfo; the asset
    /// must exist under that name.
    /// </summary>
    public static void LoadBossInfo()
    {
        TextAsset text = Resources.Load("BossConfig") as TextAsset;
        bossInfo = JsonUtility.FromJson<BossInfoSaveModule>(text.text);
    }

    public static void LoadData()
    {
        // The encrypted save and its MD5 check value live under two PlayerPrefs keys written by
        // SaveData; absent keys come back as empty strings.
        string dataHash = PlayerPrefs.GetString("fuckingHack", string.Empty);
        string md5Check = PlayerPrefs.GetString("md5", string.Empty);
        // With no save yet, or one whose hash does not match, fresh defaults are built and
        // written at once.
        if (dataHash != string.Empty)
        {
            // Built the same way SaveData builds it: MD5 over the stored ciphertext plus the
            // password encrypted with itself. Changing the recipe on either side makes every
            // existing save fail this check and be replaced by defaults.
            string hash = AES.Encrypt(GameDefine.instance.password, GameDefine.instance.password);
            string tempMd5 = Md5.ComputeHash(dataHash + hash);
            if (tempMd5.Equals(md5Check))
            {
                string dataString = AES.Decrypt(dataHash, GameDefine.instance.password);
                dataSave = JsonUtility.FromJson<DataSaveModule>(dataString);
            }
        }
        if (dataSave == null)
        {
            // Create new data 

            dataSave = new DataSaveModule();

            dataSave.coin = new SafeInt(0);
            dataSave.crystal = new SafeInt(0);
            // Levels are 1-based, so levelMax and currentLevel both start at the first level.
            dataSave.levelMax = new SafeInt(1);
            dataSave.currentLevel = new SafeInt(1);

            // init list stage
            dataSave.listStage = new List<Stage>();
            // 200 stages, with listStage[i] holding level i + 1; GetTotalStar indexes by this
            // position.
            for (int i = 0; i < 200; i++)
            {
                Stage stage = new Stage();
                dataSave.listStage.Add(stage);
                stage.level = i + 1;
                stage.star = new SafeInt(0);
            }

            dataSave.listShipSaveInfo = new List<ShipSaveInfo>();
            // 9 ship ids times 4 skins gives 36 entries in id-major order, so entry id * 4 + skin
            // is that ship; only ids 0 to 2 with skins 0 and 1 start unlocked, 6 ships in all.
            for (int i = 0; i < 9; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    ShipSaveInfo ship = new ShipSaveInfo();
                    dataSave.listShipSaveInfo.Add(ship);
                    ship.id = new SafeInt(i);
                    if (i < 3 && j < 2)
                    {
                        ship.isUnlocked = new SafeInt(1);
                    }
                    else
                    {
                        ship.isUnlocked = new SafeInt(0);
                    }

                    ship.itemCount = new SafeInt(0);
                    ship.levelLimit = new SafeInt(9);
                    ship.power = new SafeInt(10);
                    ship.skin = new SafeInt(j);
                }
            }
            dataSave.soundVolume = 1.0f;
            dataSave.musicVolume = 1.0f;
            dataSave.dailySpinFreeTime = 0;
            dataSave.isRated = false;
            dataSave.listCardSaveInfo = new List<CardSaveInfo>();
            // One card for each CardType value 0 to 5, each at level 0.
            for (int i = 0; i < 6; i++)
            {
                CardSaveInfo card = new CardSaveInfo();
                dataSave.listCardSaveInfo.Add(card);
                card.cardType = (CardType)i;
                card.level = new SafeInt(0);
            }

            // Creation time in ticks; InitDataSaveProperty refills it only when it reads back as
            // 0.
            dataSave.startDate = DateTime.Now.Ticks;
            dataSave.listDailyGift = new List<int>();
            // 28 daily-gift flags, all 0; the day rollover below clears them again whenever
            // dailyCount restarts at 1.
            for (int i = 0; i < 28; i++)
            {
                dataSave.listDailyGift.Add(0);
            }

            dataSave.listItemSaveInfo = new List<ItemSaveInfo>();
            // One entry per ItemType in Enum.GetValues order, which is ascending by value;
            // UpdateSaveItem indexes this list by (int)ItemType, so the two agree only while
            // ItemType values run 0, 1, 2 with no gaps.
            Array itemArray = Enum.GetValues(typeof(ItemType));
            for (int i = 0; i < itemArray.Length; i++)
            {
                ItemSaveInfo item = new ItemSaveInfo();
                item.type = (ItemType)itemArray.GetValue(i);
                item.number = new SafeInt(0);
                dataSave.listItemSaveInfo.Add(item);
            }

            // Must exist before InitNewDailyQuest runs, since that method writes into all three
            // slots.
            dataSave.dailyQuestReward = new ClaimStatus[3];
            for (int i = 0; i < 3; i++)
            {
                dataSave.dailyQuestReward[i] = ClaimStatus.CANT;
            }

            // Stored as local midnight, so the day check below measures whole days from the start
            // of the last play day.
            DateTime now = DateTime.Now;
            DateTime today = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
            dataSave.lastDatePlayTicks = today.Ticks;

            InitNewDailyQuest();

            dataSave.listAchievement = new List<AchievementSaveInfo>();
            // 30 achievement slots; CheckAchievementReward reads them by id.
            for (int i = 0; i < 30; i++)
            {
                AchievementSaveInfo achievement = new AchievementSaveInfo();
                achievement.levelRewarded = 0;
                achievement.completedValue = 0;
                dataSave.listAchievement.Add(achievement);
            }

            dataSave.endlessHighestWave = new SafeInt(0);
            dataSave.endlessTime = new SafeInt(0);
            dataSave.endlessRewardLevel = new SafeInt(0);

            dataSave.listBossSaveData = new List<BossModeSaveData>();
            // 50 boss-mode slots, all at 0 stars.
            for (int i = 0; i < 50; i++)
            {
                BossModeSaveData bossData = new BossModeSaveData();
                bossData.star = 0;
                dataSave.listBossSaveData.Add(bossData);
            }

            dataSave.dailyCount = 1;
            // A new save starts with one spin and a free spin available.
            dataSave.spinCount = new SafeInt(1);
            dataSave.haveFreeSpin = new SafeInt(1);
            SaveData();
        }
        // check player save & add more data if need
        InitDataSaveProperty();
        DateTime currentDateTime = DateTime.Now;
        // Because lastDatePlayTicks is a midnight, Days counts calendar days passed: stored
        // yesterday's midnight and now 10:00 today gives 1 day 10 hours, so Days is 1.
        TimeSpan lastTimeSpan = currentDateTime - new DateTime(dataSave.lastDatePlayTicks);
        if (lastTimeSpan.Days >= 1)
        {
            DateTime newDateTime = new DateTime(currentDateTime.Year, currentDateTime.Month, currentDateTime.Day, 0, 0, 0);
            dataSave.lastDatePlayTicks = newDateTime.Ticks;
            // dailyCount advances by the days missed while the sum stays under 29: from 5 with 3
            // days gone, 5 < 26, so it becomes 8; from 27 with 2 days gone, 27 < 27 fails, so it
            // restarts at 1 and every gift flag is cleared.
            if (dataSave.dailyCount < 29 - lastTimeSpan.Days)
            {
                dataSave.dailyCount += lastTimeSpan.Days;
            }
            else
            {
                dataSave.dailyCount = 1;
                for (int i = 0; i < dataSave.listDailyGift.Count; i++)
                {
                    dataSave.listDailyGift[i] = 0;
                }
            }
            // Each new day brings a fresh set of quests and cleared claim flags, and the result is
            // saved straight away.
            InitNewDailyQuest();
            SaveData();
        }

        // SaveData copies currentLanguage back into the save, so the two stay in step.
        currentLanguage = dataSave.language;
    }

    /// <summary>
    /// Fills each field that came back null or zero from JSON with the same default LoadData builds
    /// for a new save; fields already present are left untouched.
    /// </summary>
    public static void InitDataSaveProperty()
    {
        if (dataSave.coin == null)
        {
            dataSave.coin = new SafeInt(0);
        }

        if (dataSave.crystal == null)
        {
            dataSave.crystal = new SafeInt(0);
        }

        if (dataSave.levelMax == null)
        {
            dataSave.levelMax = new SafeInt(1);
        }

        if (dataSave.currentLevel == null)
        {
            dataSave.currentLevel = new SafeInt(1);
        }

        if (dataSave.listStage == null)
        {
            dataSave.listStage = new List<Stage>();
            for (int i = 0; i < 200; i++)
            {
                Stage stage = new Stage();
                dataSave.listStage.Add(stage);
                stage.level = i + 1;
                stage.star = new SafeInt(0);
            }
        }

        if (dataSave.listShipSaveInfo == null)
        {
            dataSave.listShipSaveInfo = new List<ShipSaveInfo>();
            for (int i = 0; i < 9; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    ShipSaveInfo ship = new ShipSaveInfo();
                    dataSave.listShipSaveInfo.Add(ship);
                    ship.id = new SafeInt(i);
                    if (i < 3 && j < 2)
                    {
                        ship.isUnlocked = new SafeInt(1);
                    }
                    else
                    {
                        ship.isUnlocked = new SafeInt(0);
                    }

                    ship.itemCount = new SafeInt(0);
                    ship.levelLimit = new SafeInt(9);
                    ship.power = new SafeInt(10);
                    ship.skin = new SafeInt(j);
                }
            }
        }

        if (dataSave.listCardSaveInfo == null)
        {
            dataSave.listCardSaveInfo = new List<CardSaveInfo>();
            for (int i = 0; i < 6; i++)
            {
                CardSaveInfo card = new CardSaveInfo();
                dataSave.listCardSaveInfo.Add(card);
                card.cardType = (CardType)i;
                card.level = new SafeInt(0);
            }
        }

        if (dataSave.startDate == 0)
        {
            dataSave.startDate = DateTime.Now.Ticks;
        }

        if (dataSave.listDailyGift == null)
        {
            dataSave.listDailyGift = new List<int>();
            for (int i = 0; i < 28; i++)
            {
                dataSave.listDailyGift.Add(0);
            }
        }

        if (dataSave.listItemSaveInfo == null)
        {
            dataSave.listItemSaveInfo = new List<ItemSaveInfo>();
            Array itemArray = Enum.GetValues(typeof(ItemType));
            for (int i = 0; i < itemArray.Length; i++)
            {
                ItemSaveInfo item = new ItemSaveInfo();
                item.type = (ItemType)itemArray.GetValue(i);
                item.number = new SafeInt(0);
                dataSave.listItemSaveInfo.Add(item);
            }
        }

        if (dataSave.dailyQuestReward == null)
        {
            dataSave.dailyQuestReward = new ClaimStatus[3];
            for (int i = 0; i < 3; i++)
            {
                dataSave.dailyQuestReward[i] = ClaimStatus.CANT;
            }
        }

        // dailyQuestReward is guaranteed non-null by the block above, which InitNewDailyQuest
        // needs.
        if (dataSave.lastDatePlayTicks == 0)
        {
            DateTime now = DateTime.Now;
            DateTime today = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
            dataSave.lastDatePlayTicks = today.Ticks;
            InitNewDailyQuest();
        }

        if (dataSave.listAchievement == null)
        {
            dataSave.listAchievement = new List<AchievementSaveInfo>();
            for (int i = 0; i < 30; i++)
            {
                AchievementSaveInfo achievement = new AchievementSaveInfo();
                achievement.levelRewarded = 0;
                achievement.completedValue = 0;
                dataSave.listAchievement.Add(achievement);
            }
        }

        if (dataSave.endlessHighestWave == null)
        {
            dataSave.endlessHighestWave = new SafeInt(0);
        }

        if (dataSave.endlessTime == null)
        {
            dataSave.endlessTime = new SafeInt(0);
        }

        if (dataSave.endlessRewardLevel == null)
        {
            dataSave.endlessRewardLevel = new SafeInt(0);
        }

        if (dataSave.listBossSaveData == null)
        {
            dataSave.listBossSaveData = new List<BossModeSaveData>();
            for (int i = 0; i < 50; i++)
            {
                BossModeSaveData bossData = new BossModeSaveData();
                bossData.star = 0;
                dataSave.listBossSaveData.Add(bossData);
            }
        }

        if (dataSave.dailyCount == 0)
        {
            dataSave.dailyCount = 1;
        }

        // haveFreeSpin is only set together with spinCount, so a save holding spinCount but
        // lacking haveFreeSpin keeps it null.
        if (dataSave.spinCount == null)
        {
            dataSave.spinCount = new SafeInt(1);
            dataSave.haveFreeSpin = new SafeInt(1);
        }
    }

    /// <summary>
    /// Resets all three claim flags and draws five quests, one from each fixed index band of
    /// GameDefine's list. Integer Random.Range excludes its upper bound, so the bands are 0–3, 4–7,
    /// 8–10, 11–13 and 14–16, and the list needs at least 17 entries.
    /// </summary>
    public static void InitNewDailyQuest()
    {
        for (int i = 0; i < 3; i++)
        {
            dataSave.dailyQuestReward[i] = ClaimStatus.CANT;
        }
        dataSave.listDailyQuest = new List<DailyQuestSaveModule>();
        dataSave.listDailyQuest.Add(GameDefine.instance.listAllDailyQuestModule[UnityEngine.Random.Range(0, 4)]);
        dataSave.listDailyQuest.Add(GameDefine.instance.listAllDailyQuestModule[UnityEngine.Random.Range(4, 8)]);
        dataSave.listDailyQuest.Add(GameDefine.instance.listAllDailyQuestModule[UnityEngine.Random.Range(8, 11)]);
        dataSave.listDailyQuest.Add(GameDefine.instance.listAllDailyQuestModule[UnityEngine.Random.Range(11, 14)]);
        dataSave.listDailyQuest.Add(GameDefine.instance.listAllDailyQuestModule[UnityEngine.Random.Range(14, 17)]);
    }

    public static void SaveData()
    {
        // Does nothing while no save is loaded.
        if (dataSave != null)
        {
            // Copied here so the stored language always follows the current selection.
            dataSave.language = currentLanguage;
            string json = JsonUtility.ToJson(dataSave);
            string dataString = AES.Encrypt(json, GameDefine.instance.password);
            string hash = AES.Encrypt(GameDefine.instance.password, GameDefine.instance.password);

            // Must match the recomputation in LoadData, or the next load rebuilds defaults.
            string md5 = Md5.ComputeHash(dataString + hash);
            PlayerPrefs.SetString("md5", md5);
            PlayerPrefs.SetString("fuckingHack", dataString);

            if (instance != null)
            {
                // Cancelling first makes repeated saves within 0.2 seconds collapse into one
                // PlayerPrefs.Save; the method is invoked by name, so renaming SavePref breaks the
                // call.
                instance.CancelInvoke("SavePref");
                instance.Invoke("SavePref", 0.2f);
            }
            else
            {
                // With no instance to schedule on, the flush happens immediately.
                PlayerPrefs.Save();
            }
        }
    }


    void SavePref()
    {
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Linear search over the id and skin pair; returns null when no entry matches, for example any
    /// skin above 3.
    /// </summary>
    public static ShipSaveInfo GetShipSaveInfo(int id, int skin)
    {
        for (int i = 0; i < dataSave.listShipSaveInfo.Count; i++)
        {
            if (dataSave.listShipSaveInfo[i].id.GetValue() == id && dataSave.listShipSaveInfo[i].skin.GetValue() == skin)
            {
                return dataSave.listShipSaveInfo[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Sums stars over list positions from startLevel up to but not including endLevel; since
    /// position i holds level i + 1, GetTotalStar(0, 10) covers levels 1 to 10.
    /// </summary>
    public static int GetTotalStar(int startLevel, int endLevel)
    {
        int total = 0;
        for (int i = startLevel; i < endLevel; i++)
        {
            total += dataSave.listStage[i].star.GetValue();
        }

        return total;
    }

    /// <summary>
    /// Difficulty 1, and any value outside 1 to 3, needs no stars. Medium needs 10 up to level 5,
    /// then 10 more every 6 levels: level 6 gives (1 / 6 + 2) * 10 = 20, level 17 gives (12 / 6 +
    /// 2) * 10 = 40. Hard needs 20 up to level 3, then 10 more every 4 levels: level 4 gives 30,
    /// level 7 gives (4 / 4 + 3) * 10 = 40.
    /// </summary>
    public static int GetRequireStar(int level, int difficult)
    {
        if (difficult == 1)
        {
            return 0;
        }
        if (difficult == 2)
        {
            int result;
            if (level <= 5)
            {
                result = 10;
            }
            else
            {
                result = ((level - 5) / 6 + 2) * 10;
            }

            return result;
        }
        if (difficult == 3)
        {
            int result;
            if (level <= 3)
            {
                result = 20;
            }
            else
            {
                result = ((level - 3) / 4 + 3) * 10;
            }
            return result;
        }
        return 0;
    }

    public static string GetDifficultName()
    {
        // Reads the static difficultLevelCampaign rather than a parameter; any value other than 1,
        // 2 or 3 gives an empty string.
        switch (difficultLevelCampaign)
        {
            case 1:
                return LanguageManager.GetText(LanguageKey.btn_easy);

            case 2:
                return LanguageManager.GetText(LanguageKey.btn_medium);

            case 3:
                return LanguageManager.GetText(LanguageKey.btn_hard);
        }
        return string.Empty;
    }

    public static int GetTotalStarCount()
    {
        int total = 0;
        // Same result as GetTotalStar(0, listStage.Count).
        for (int i = 0; i < dataSave.listStage.Count; i++)
        {
            total += dataSave.listStage[i].star.GetValue();
        }

        return total;
    }

    public static Sprite PackItemTypeToSprite(PackItemType type)
    {
        // Chests and currencies map to fixed sprites, and ships to the first skin sprite of that
        // id. Item sprites are looked up by (int)ItemType, so listItemsSpr must follow the enum's
        // order. Any unmatched type falls back to the coin sprite.
        switch (type)
        {
            case PackItemType.ChestEpic:
                {
                    return GameDefine.instance.sprChestEpic;
                }
            case PackItemType.ChestNormal:
                {
                    return GameDefine.instance.sprChestNormal;
                }
            case PackItemType.Coin:
                {
                    return GameDefine.instance.sprCoin;
                }
            case PackItemType.Crystal:
                {
                    return GameDefine.instance.sprCrystal;
                }

            case PackItemType.ItemHeart:
                {
                    return GameDefine.instance.listItemsSpr[(int)ItemType.IT_HEART];
                }
            case PackItemType.ItemMissile:
                {
                    return GameDefine.instance.listItemsSpr[(int)ItemType.IT_MISSILE];
                }
            case PackItemType.ItemPower:
                {
                    return GameDefine.instance.listItemsSpr[(int)ItemType.IT_POWER];
                }
            case PackItemType.ItemShield:
                {
                    return GameDefine.instance.listItemsSpr[(int)ItemType.IT_SHIELD];
                }
            case PackItemType.ItemSuperPower:
                {
                    return GameDefine.instance.listItemsSpr[(int)ItemType.IT_SUPER_POWER];
                }
            case PackItemType.Ship0:
                {
                    return GameDefine.instance.listShipInfo[0].listSkinSprites[0];
                }
            case PackItemType.Ship1:
                {
                    return GameDefine.instance.listShipInfo[1].listSkinSprites[0];
                }
            case PackItemType.Ship2:
                {
                    return GameDefine.instance.listShipInfo[2].listSkinSprites[0];
                }
            case PackItemType.Ship3:
                {
                    return GameDefine.instance.listShipInfo[3].listSkinSprites[0];
                }
            case PackItemType.Ship4:
                {
                    return GameDefine.instance.listShipInfo[4].listSkinSprites[0];
                }
            case PackItemType.Ship5:
                {
                    return GameDefine.instance.listShipInfo[5].listSkinSprites[0];
                }
            case PackItemType.Ship6:
                {
                    return GameDefine.instance.listShipInfo[6].listSkinSprites[0];
                }
            case PackItemType.Ship7:
                {
                    return GameDefine.instance.listShipInfo[7].listSkinSprites[0];
                }
            case PackItemType.Ship8:
                {
                    return GameDefine.instance.listShipInfo[8].listSkinSprites[0];
                }
            case PackItemType.Ship9:
                {
                    // There is no ship 9: like a chest roll, Ship9 stands for ship 8.
                    return GameDefine.instance.listShipInfo[8].listSkinSprites[0];
                }
        }

        return GameDefine.instance.sprCoin;
    }

    /// <summary>
    /// addValue can be negative when spending. Ship rewards go to skin 0 of that ship id; Ship9,
    /// with no ship 9 saved, goes to ship 8 as chest rolls do.
    /// </summary>
    public static void UpdateSaveItem(PackItemType type, int addValue)
    {
        // Types not listed here leave the save unchanged. The ship cases need a skin-0 entry for
        // that id, since GetShipSaveInfo returns null otherwise.
        switch (type)
        {
            case PackItemType.ChestEpic:
                dataSave.chestEpicCount += new SafeInt(addValue);
                break;
            case PackItemType.ChestNormal:
                dataSave.chestNormalCount += new SafeInt(addValue);
                break;
            case PackItemType.Coin:
                dataSave.coin += new SafeInt(addValue);
                break;
            case PackItemType.Crystal:
                dataSave.crystal += new SafeInt(addValue);
                break;

            case PackItemType.ItemHeart:
                // Indexing by (int)ItemType relies on listItemSaveInfo being built in enum order,
                // as LoadData builds it.
                dataSave.listItemSaveInfo[(int)ItemType.IT_HEART].number += new SafeInt(addValue);
                break;
            case PackItemType.ItemMissile:
                dataSave.listItemSaveInfo[(int)ItemType.IT_MISSILE].number += new SafeInt(addValue);
                break;
            case PackItemType.ItemPower:
                dataSave.listItemSaveInfo[(int)ItemType.IT_POWER].number += new SafeInt(addValue);
                break;
            case PackItemType.ItemShield:
                dataSave.listItemSaveInfo[(int)ItemType.IT_SHIELD].number += new SafeInt(addValue);
                break;
            case PackItemType.ItemSuperPower:
                dataSave.listItemSaveInfo[(int)ItemType.IT_SUPER_POWER].number += new SafeInt(addValue);
                break;
            case PackItemType.Ship0:
                GetShipSaveInfo(0, 0).itemCount += new SafeInt(addValue);
                break;
            case PackItemType.Ship1:
                GetShipSaveInfo(1, 0).itemCount += new SafeInt(addValue);
                break;
            case PackItemType.Ship2:
                GetShipSaveInfo(2, 0).itemCount += new SafeInt(addValue);
                break;
            case PackItemType.Ship3:
                GetShipSaveInfo(3, 0).itemCount += new SafeInt(addValue);
                break;
            case PackItemType.Ship4:
                GetShipSaveInfo(4, 0).itemCount += new SafeInt(addValue);
                break;
            case PackItemType.Ship5:
                GetShipSaveInfo(5, 0).itemCount += new SafeInt(addValue);
                break;
            case PackItemType.Ship6:
                GetShipSaveInfo(6, 0).itemCount += new SafeInt(addValue);
                break;
            case PackItemType.Ship7:
                GetShipSaveInfo(7, 0).itemCount += new SafeInt(addValue);
                break;
            case PackItemType.Ship8:
                GetShipSaveInfo(8, 0).itemCount += new SafeInt(addValue);
                break;
            case PackItemType.Ship9:
                GetShipSaveInfo(8, 0).itemCount += new SafeInt(addValue);
                break;
        }
    }

    public static void SetNativeSize(Image img, float widthSize = -1.0f, float heightSize = -1.0f)
    {
        // -1 means a side was not given. After snapping to the sprite's native size, the
        // width-to-height ratio keeps the aspect when only one side is set: for a 200 by 100
        // image, width 50 gives 50 by 25 and height 50 gives 100 by 50. With both set it stretches
        // to exactly that size; with neither it stays native.
        img.SetNativeSize();
        float ratio = img.rectTransform.rect.width / img.rectTransform.rect.height;
        if (widthSize > -1.0f && heightSize == -1.0f)
        {
            img.rectTransform.sizeDelta = new Vector2(widthSize, widthSize / ratio);
        }
        else if (widthSize == -1.0f && heightSize > -1.0f)
        {
            img.rectTransform.sizeDelta = new Vector2(heightSize * ratio, heightSize);
        }
        else if (widthSize > -1.0f && heightSize > -1.0f)
        {
            img.rectTransform.sizeDelta = new Vector2(widthSize, heightSize);
        }
    }

    public static Sprite ConvertSpriteToGrayscale(Sprite spr)
    {
        // Reads the whole texture behind the sprite, not just its rect, so an atlas sprite yields
        // a gray copy of the full atlas; the texture must be readable for GetPixels32.
        Color32[] original = spr.texture.GetPixels32();
        Texture2D grayTexture = new Texture2D(spr.texture.width, spr.texture.height);
        for (int x = 0; x < spr.texture.width; x++)
        {
            for (int y = 0; y < spr.texture.height; y++)
            {
                // GetPixels32 is row-major starting at the bottom row, so x + y * width is the
                // pixel at (x, y), matching SetPixel's coordinates.
                Color32 pixel = original[x + y * spr.texture.width];

                // The channels are packed into one int and unpacked again, which yields the same
                // r, g and b values.
                int rgb = 65536 + pixel.r;
                rgb = (rgb * 256) + pixel.g;
                rgb = (rgb * 256) + pixel.b;

                int b = (rgb % 256);
                rgb = Mathf.FloorToInt(rgb / 256);
                int g = rgb % 256;
                rgb = Mathf.FloorToInt(rgb / 256);
                int r = rgb % 256;

                // Weighted luminance with green counting most and blue least; the alpha of every
                // output pixel is set to 1.
                float l = (0.2126f * r / 255f) + 0.7152f * (g / 255f) + 0.0722f * (b / 255f);
                Color col = new Color(l, l, l, 1);
                grayTexture.SetPixel(x, y, col);

            }
        }
        // Uploads the SetPixel changes so the new sprite actually shows them.
        grayTexture.Apply();
        // The pivot is centered; pixels-per-unit is left at the Sprite.Create default.
        return Sprite.Create(grayTexture, new Rect(0.0f, 0.0f, grayTexture.width, grayTexture.height), new Vector2(0.5f, 0.5f));
    }

    public static void CreateRewardEffect(int count, Vector3 position, Sprite spr, int value = 500, bool showPopup = true)
    {
        // At most 5 flying effects are spawned, whatever count is. The popup still shows the full
        // value.
        int effectCount = count > 5 ? 5 : count;
        for (int i = 0; i < effectCount; i++)
        {
            RewardEffect reward =
                PoolManager.Spawn<RewardEffect>("RewardEffect", position, Quaternion.Euler(0.0f, 0.0f, 0.0f));
            // A spawn that yields no object just skips that effect.
            if (reward != null)
            {
                reward.SetReward(position, spr);
            }
        }

        if (!showPopup)
        {
            return;
        }

        // An open reward popup gets the item appended. Otherwise the popup is shown after a 1
        // second delay and its item count is reset before adding, so rewards from an earlier
        // showing are not counted.
        GameObject rewardPopup = PopupManager.instance.GetPopupObject(PopupName.POPUP_REWARDED);
        if (rewardPopup.activeInHierarchy)
        {
            PopupRewardControl.instance.AddItem(spr, value);
        }
        else
        {
            PopupManager.instance.ShowPopup(PopupName.POPUP_REWARDED, 0.7f, 1f);
            PopupRewardControl.instance.itemCount = 0;
            PopupRewardControl.instance.AddItem(spr, value);
        }
    }

    /// <summary>
    /// AchievementDataList holds six tiers per achievement back to back, so the next unclaimed tier
    /// is at id * 6 + levelRewarded: id 2 with one tier claimed reads entry 13. Returns true only
    /// when completedValue has reached that tier's condition; an out-of-range id or tier index
    /// gives false.
    /// </summary>
    public static bool CheckAchievementReward(int id)
    {
        if (id < dataSave.listAchievement.Count)
        {
            AchievementSaveInfo achie = dataSave.listAchievement[id];

            if (id * 6 + achie.levelRewarded < AchievementDataList.Count)
            {
                if (achie.completedValue >= AchievementDataList[id * 6 + achie.levelRewarded].condition)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public static LevelDefine.LevelDefineItem GetLeveDefineItem(int level, int wave)
    {
        // Linear search for the exact level and wave pair; with no match the first entry is
        // returned, so listLevelDefine must not be empty.
        int count = levelDefine.listLevelDefine.Count;
        for (int i = 0; i < count; i++)
        {
            LevelDefine.LevelDefineItem item = levelDefine.listLevelDefine[i];
            if (item.level == level && item.wave == wave)
            {
                return item;
            }
        }

        return levelDefine.listLevelDefine[0];
    }

    public static DateTime CheckTime;

    public static void StartCheckTime()
    {
        // Pair with EndCheckTime, which logs the milliseconds since this call; the start time is
        // one shared static, so nested timings overwrite each other.
        CheckTime = DateTime.Now;
    }

    public static void EndCheckTime(string msg)
    {
        Debug.Log(msg + ": " + (DateTime.Now - CheckTime).TotalMilliseconds + "ms");
    }

    public static long ElapsedTime()
    {
        // On Android, milliseconds since device boot via SystemClock.elapsedRealtime, which
        // ignores changes to the wall clock; other platforms always get 0.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass systemClock = new AndroidJavaClass("android.os.SystemClock");
            return systemClock.CallStatic<long>("elapsedRealtime");
        }
        return 0;
    }

    public static void ShowNotify(string text, string title = "Caution")
    {
        // ShowPopup returns the popup object even when it is already open, so a second call just
        // replaces the text.
        PopupManager.instance.ShowPopup(PopupName.POPUP_NOTIFY, 0.7f).GetComponent<PopupNotifyControl>().SetText(text,
            title);
    }

    public static void ShowNotify(LanguageKey infoKey, string title = "Caution")
    {
        PopupManager.instance.ShowPopup(PopupName.POPUP_NOTIFY, 0.7f).GetComponent<PopupNotifyControl>().SetText(infoKey
            , title);
    }

    public bool IsClickOnUI
    {
        get
        {
            // Checks only the first touch against the UI event system; with no touches, including
            // mouse-only input, the result is false.
            if (Input.touchCount > 0)
            {
                if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// <para> Lấy số wave của level (level mặc định = 1) </para>
    /// </summary>
    public static int GetMaxWaveInLevel(int level)
    {
        // Keeps the highest wave listed for the level and stops early once a wave of 10 is found;
        // a level with no entries gives 0. Example: entries for waves 1 to 8 return 8.
        int wave = 0;
        int count = levelDefine.listLevelDefine.Count;
        for (int i = 0; i < count; i++)
        {
            LevelDefine.LevelDefineItem item = levelDefine.listLevelDefine[i];
            if (item.level == level && item.wave > wave)
            {
                wave = item.wave;
                if (wave == 10 || item.level > level)
                {
                    return wave;
                }
            }
        }

        return wave;
    }


    /// <summary>
    /// Cleared by PopupManager.ShowPopup and set again when the popup's slide-in tween completes.
    /// </summary>
    public static bool canClickBackButton = true;
    /// <summary>
    /// Expected to be 1 to 3; read by GetDifficultName.
    /// </summary>
    public static int difficultLevelCampaign = 1;
    public static GameState gameState = GameState.SELECT_LEVEL;
    public static bool isLevelShowRatePopup;
    public static int currentLevel = 1;
    public static int currentLevelTemp = 1;
    public static int maxcontinuePlayLevel = 2;
}
