/*
 * Pooled shield projectile that flies along its facing at half the given speed, destroys any boss
 * bullet it overlaps and returns itself to the pool once it leaves the play area.
 */
using UnityEngine;

public class BullShield9 : MonoBehaviour
{
    private float sec;
    private float x;
    private float y;
    private Transform mTransform;
    public Rigidbody2D rig;

    private void Awake()
    {
        mTransform = transform;
        rig = GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// Write-only property: assigning a value launches the shield at once through Move.
    /// </summary>
    public float speed
    {
        set { Move(value); }
    }

    public void Move(float _speed)
    {
        // Velocity follows the current facing, so rotation must be set before speed is assigned; a
        // speed of 10 gives 5 units per second.
        rig.velocity = mTransform.up.normalized * _speed * 0.5f;
    }


    // Update is called once per frame
    private void Update()
    {
        if (sec == 1)
        {
            Invoke("Destroy", 0.27f);
            sec = 0;
        }

        y = mTransform.position.y;
        x = mTransform.position.x;

        // Stays alive while x is in (-10, 10) and y in (-6.5, 6.5); outside that it stops and goes
        // back to the pool.
        if (y > -6.5 && y < 6.5 && x < 10 && x > -10) return;
        Destroy2();
    }


    private void OnTriggerEnter2D(Collider2D c)
    {
        // Only the boss bullet is removed here; the shield keeps flying after the hit.
        if (c.CompareTag("BossBull"))
        {
            c.GetComponent<BossBullet>().Destroy2(false);
        }
    }

    private void Destroy2()
    {
        rig.velocity = Vector2.zero;
        PoolManager.Clear<BullShield9>(this);
    }
}
