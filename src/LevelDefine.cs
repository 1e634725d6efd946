/*
 * Serializable list of entries, each tying an id, level and wave to whether its data is enemy,
 * stone or config data.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelDefine
{
    public enum DataFileType
    {
        ENEMY,
        STONE,
        CONFIG,
    }

    [System.Serializable]
    public struct LevelDefineItem
    {
        public int id;
        public int level;
        public int wave;

        public DataFileType dataFileType;
    }

    public List<LevelDefineItem> listLevelDefine;
}
