/*
 * One enemy's settings, filled by JsonUtility from the items of a Waves/Enemy_id.json file. Each
 * field takes the JSON value of the same name and keeps its default when the file leaves it out.
 */
using UnityEngine;

/// <summary>
/// One enemy of a wave, read from the wave data files.
/// </summary>
[System.Serializable]
public class EnemyObject
{
    public int typeEnemy;
    public int hp;
    public int percentBonus;
    public int pointForDie;
    public float delayStartFire;
    public float speedBullet;
    public bool isFire;
    public bool isLoop;
    public float timeLoop;
    public Vector3[] paths;
    public bool loopPath;
    public bool isCuver;
    public float durationMove;
    public bool hitTofly;
    public float durationHit;
    public bool jumpToChar;
    public float delayJump;
    public bool moveToChar;
    public float durationMoveToChar;
    public bool newType;
    public float delayTimeStart;
    public float flyEndless;
}
