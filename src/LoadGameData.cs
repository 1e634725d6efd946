using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level and wave data from Resources (JsonUtility form):
/// LevelDefine.json = LevelDefine; a definition's id names its data file, shared by many waves:
/// Waves/Enemy_id.json = {"items":[EnemyObject...]}, Waves/Stone_id.json = {"items":[StoneObject...]},
/// Waves/Config_id.json = LevelConfigModule, a stone round: bossCount stones of bossHp hp and the
/// given speed, falling from posSpawn one every delayTime seconds.
/// Every load parses the file again, so each (level, wave) gets its own list.
/// </summary>
public class LoadGameData
{
    [System.Serializable]
    public class Items<T>
    {
        public List<T> items;
    }

    public static void LoadLevelDefineData()
    {
        GameManager.levelDefine = JsonUtility.FromJson<LevelDefine>(Resources.Load<TextAsset>("LevelDefine").text);
        GameManager.EnemyDataDict = new Dictionary<int, Dictionary<int, List<EnemyObject>>>();
        GameManager.StoneDataDict = new Dictionary<int, Dictionary<int, List<StoneObject>>>();
    }

    /// <summary>
    /// Loads every wave defined for the level and returns how many there are.
    /// </summary>
    public static int LoadData(int level)
    {
        int waveCount = 0;
        foreach (LevelDefine.LevelDefineItem item in GameManager.levelDefine.listLevelDefine)
        {
            if (item.level != level)
            {
                continue;
            }
            waveCount++;
            switch (item.dataFileType)
            {
                case LevelDefine.DataFileType.ENEMY:
                    LoadEnemyData(level, item.wave);
                    break;
                case LevelDefine.DataFileType.STONE:
                    LoadStoneData(level, item.wave);
                    break;
                case LevelDefine.DataFileType.CONFIG:
                    LoadConfig(level, item.wave);
                    break;
            }
        }
        return waveCount;
    }

    public static void LoadEnemyData(int level, int wave)
    {
        SetWave(GameManager.EnemyDataDict, level, wave, ReadFile<Items<EnemyObject>>("Enemy_", level, wave).items);
    }

    public static void LoadStoneData(int level, int wave)
    {
        SetWave(GameManager.StoneDataDict, level, wave, ReadFile<Items<StoneObject>>("Stone_", level, wave).items);
    }

    public static void LoadConfig(int level, int wave)
    {
        LevelConfigModule config = ReadFile<LevelConfigModule>("Config_", level, wave);
        List<StoneObject> listStone = new List<StoneObject>();
        for (int i = 0; i < config.bossCount; i++)
        {
            StoneObject stone = new StoneObject();
            stone.hp = config.bossHp;
            stone.speed = config.speed;
            stone.delayTime = i * config.delayTime;
            stone.posSpawn = config.posSpawn;
            stone.x = config.posSpawn.x;
            stone.y = config.posSpawn.y;
            listStone.Add(stone);
        }
        SetWave(GameManager.StoneDataDict, level, wave, listStone);
    }

    static T ReadFile<T>(string prefix, int level, int wave)
    {
        int id = GameManager.GetLeveDefineItem(level, wave).id;
        return JsonUtility.FromJson<T>(Resources.Load<TextAsset>("Waves/" + prefix + id).text);
    }

    static void SetWave<T>(Dictionary<int, Dictionary<int, List<T>>> dict, int level, int wave, List<T> list)
    {
        if (!dict.ContainsKey(level))
        {
            dict[level] = new Dictionary<int, List<T>>();
        }
        dict[level][wave] = list;
    }
}
