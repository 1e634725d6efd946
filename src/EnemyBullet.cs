/*
 * Enemy projectile that moves down its own axis each frame at speed and returns to the pool when
 * it leaves the area, hits a shield or reaches the player.
 */
using UnityEngine;

public class EnemyBullet : MonoBehaviour
{
    public Sprite[] sprites;
    public float speed;

    private Transform mTransform;
    private float x;
    private float y;
    private SpriteRenderer render;

    private Rigidbody2D rig;

    private void Awake()
    {
        rig = GetComponent<Rigidbody2D>();
        mTransform = transform;
        render = GetComponent<SpriteRenderer>();
    }

    public void Move(float speed)
    {
        this.speed = speed;
        // Picks a random sprite; Random.Range with ints excludes the upper bound, so every index
        // is valid.
        GetComponent<SpriteRenderer>().sprite = sprites[UnityEngine.Random.Range(0, sprites.Length)];
    }

    public void Update()
    {
        // Translate works in local space by default, so the bullet travels along its own down
        // axis.
        mTransform.Translate(Vector3.down * Time.deltaTime * speed);
        y = mTransform.localPosition.y;
        x = mTransform.localPosition.x;
        if (speed == 0)
        {
            // Bounds are plus or minus 14 vertically and plus or minus 8 horizontally, checked on
            // local position.
            if (y > -14f && y < 14f && x > -8f && x < 8f) return;
            HitFlore();
        }
        else
        {
            if (y > -14f && y < 14f && x > -8f && x < 8f) return;
            HitFlore();
        }
    }

    private void OnDisable()
    {
    }

    private void OnTriggerEnter2D(Collider2D c)
    {
        if (c.CompareTag("Shield"))
        {
            HitFlore();
        }

        if (c.CompareTag("Player"))
        {
            PlayerController player = GameplayControl.instance.playerController;
            // A player with bullet type 8 is not killed, and the bullet just returns to the pool.
            if (player != null && player.typeBull != 8)
            {
                if (GameManager.gameState == GameState.RUNNING)
                {
                    player.Death();
                    // After a kill the method returns before HitFlore, so the bullet is not
                    // returned to the pool here.
                    return;
                }
            }

            HitFlore();
        }
    }

    public void HitFlore()
    {
        PoolManager.Clear<EnemyBullet>(this);
    }

    private void Des()
    {
    }
}
