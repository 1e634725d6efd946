/*
 * The save's contents as one serializable class. Counters are SafeInt values, and the lists hold
 * the entries per stage, ship, card, item, daily gift, quest, achievement and boss.
 */
using System.Collections.Generic;

/// <summary>
/// Everything kept in the save; GameManager.LoadData fills a new one.
/// </summary>
[System.Serializable]
public class DataSaveModule
{
    public SafeInt coin;
    public SafeInt crystal;
    /// <summary>
    /// LevelButton treats every level above levelMax as locked.
    /// </summary>
    public SafeInt levelMax;
    /// <summary>
    /// LevelButton.OnClick writes the tapped level here as a new SafeInt.
    /// </summary>
    public SafeInt currentLevel;
    /// <summary>
    /// LevelButton reads listStage[level] for levels 1 to 50, so the list needs at least 51
    /// entries.
    /// </summary>
    public List<Stage> listStage;
    public List<ShipSaveInfo> listShipSaveInfo;
    public float soundVolume;
    public float musicVolume;
    public long dailySpinFreeTime;
    public bool isRated;
    public int rateStar;
    public List<CardSaveInfo> listCardSaveInfo;
    public long startDate;
    /// <summary>
    /// One flag per day: 0 is unclaimed and nonzero claimed; DailyRewardControl reads index
    /// dailyCount - 1 as today.
    /// </summary>
    public List<int> listDailyGift;
    public int dailyCount;
    public List<ItemSaveInfo> listItemSaveInfo;
    public ClaimStatus[] dailyQuestReward;
    public long lastDatePlayTicks;
    public List<DailyQuestSaveModule> listDailyQuest;
    public List<AchievementSaveInfo> listAchievement;
    public SafeInt endlessHighestWave;
    public SafeInt endlessTime;
    public SafeInt endlessRewardLevel;
    public List<BossModeSaveData> listBossSaveData;
    public SafeInt spinCount;
    public SafeInt haveFreeSpin;
    // LoadData never sets the chest counts, so they start at 0 here.
    public SafeInt chestNormalCount = new SafeInt(0);
    public SafeInt chestEpicCount = new SafeInt(0);
    public bool canOpenNormalChest;
    public bool canOpenEpicChest;
    public bool isRemoveAds;
    public bool isDoubleGoldForever;
    public int openGameCount;
    public LanguageType language;
}
