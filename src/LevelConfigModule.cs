/*
 * Serializable record of level timing, spawn position and boss count and hp fields, with no logic.
 */
using UnityEngine;

[System.Serializable]
public class LevelConfigModule
{
    public int dataLevel;
    public int dataRound;
    public float delayTime;
    public float speed;
    public float randomTimeShot;
    public Vector3 posSpawn;
    public bool checkKt;
    public int bossCount;
    public int bossHp;
}
