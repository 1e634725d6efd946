using UnityEngine;

/// <summary>
/// One stone of a wave, read from the wave data files.
/// </summary>
[System.Serializable]
public class StoneObject
{
    public int type;
    public float hp;
    public float speed;
    public bool isDrop;
    public int percentDrop;
    public int point;
    public float delayTime;
    public float x;
    public float y;
    public Vector3 posSpawn;
}
