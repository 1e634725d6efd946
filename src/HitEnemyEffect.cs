/*
 * Two-frame hit flash: it shows i1 on enable, switches to i2 at 0.05 seconds and returns to the
 * pool at 0.1 seconds.
 */
using UnityEngine;

public class HitEnemyEffect : MonoBehaviour
{
    public Sprite i1, i2;
    private SpriteRenderer render;

    private void Awake()
    {
        render = GetComponent<SpriteRenderer>();
    }

    void OnEnable()
    {
        if (render != null)
        {
            render.sprite = i1;
        }

        Invoke(nameof(Clear), 0.1f);
        Invoke(nameof(ChangeSprite), 0.05f);
    }

    void ChangeSprite()
    {
        render.sprite = i2;
    }

    public void Clear()
    {
        PoolManager.Clear<HitEnemyEffect>(this);
    }
}
