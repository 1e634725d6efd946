/*
 * Plays an enemy's death effect. When enabled, it plays the die sound through SoundManager, shows
 * each sprite in listSprites for 0.1 seconds, and then returns itself to PoolManager. While active
 * and below y 19, it also drifts down at 2 units per second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyClearEffect : MonoBehaviour
{
    public AudioSource AS_DIE;
    /// <summary>
    /// One WaitForSeconds is shared by every step of the coroutine, so no new one is made for each
    /// frame.
    /// </summary>
    WaitForSeconds wfs = new WaitForSeconds(0.1f);
    SpriteRenderer render;
    public List<Sprite> listSprites;

    void Awake()
    {
        render = GetComponent<SpriteRenderer>();
    }

    private void OnEnable()
    {
        if (AS_DIE == null)
        {
            AS_DIE = GetComponent<AudioSource>();
        }

        if (AS_DIE != null)
        {
            SoundManager.instance.PlaySoundSelf(AS_DIE, AudioClipType.ENEMY_DIE, 0.2f);
        }

        StartCoroutine(ClearCrt());
    }
    void Update()
    {
        if (gameObject.activeInHierarchy)
        {
            if (transform.position.y < 19f)
            {
                transform.position += new Vector3(0, -Time.deltaTime * 2, 0);
            }
        }
    }

    void OnDisable()
    {
    }
    public void Clear()
    {
        PoolManager.Clear<EnemyClearEffect>(this);
    }
    IEnumerator ClearCrt()
    {
        // With 5 sprites the effect lasts about 0.5 s. If the list is empty there is no yield, so
        // the effect is released inside OnEnable at once.
        for (int i = 0; i < listSprites.Count; i++)
        {
            render.sprite = listSprites[i];
            yield return wfs;
        }

        PoolManager.Clear<EnemyClearEffect>(this);
    }
}
