/*
 * Pooled stone explosion. On each enable it plays the explosion sound through its own AudioSource
 * when both that source and the SoundManager exist, then returns itself to the pool after one
 * second.
 */
using UnityEngine;

public class StoneClearEffect : MonoBehaviour
{
    AudioSource AS;
    bool inited;

    void Awake()
    {
        AS = GetComponent<AudioSource>();

        inited = true;
    }

    void OnEnable()
    {
        if (!inited)
        {
            return;
        }

        if (AS == null)
        {
            AS = GetComponent<AudioSource>();
        }

        if (SoundManager.instance != null && AS != null)
        {
            SoundManager.instance.PlaySoundSelf(AS, AudioClipType.STONE_EXPLOSION);
        }

        Invoke("Clear", 1);
    }

    public void Clear()
    {
        PoolManager.Clear<StoneClearEffect>(this);
    }
}
