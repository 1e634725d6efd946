/*
 * Player projectile taken from the pool and then set up by one of the setter methods, which store
 * its damage, sprite and type and launch it. Depending on the arguments, it flies straight by
 * rigidbody velocity, turns once toward a target in MoveDir2, or follows a curved coroutine path
 * onto a target in MoveDir for rockets. Enemy reads dmg, isRocket and RefTransform on contact and
 * then calls Destroy2. Update also calls Destroy2 once the bullet leaves the screen bounds, and
 * Destroy2 stops all motion, coroutines and trail before handing the object back to PoolManager.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class BulletController : MonoBehaviour
{
    public bool isRocket;

    /// <summary>
    /// Type value that gets a slight negative gravity in the setBull overloads instead of straight
    /// flight.
    /// </summary>
    public const int NIGHT_MARE = 31;
    public float dmg;

    /// <summary>
    /// The setBull overloads write these three values; setBullet and setBulletRocket leave them as
    /// they were.
    /// </summary>
    public float dmgPerEnemy;
    public float dmgPercentagePerBoss;
    public float dmgPercentagePerEnemy;

    public float speed;

    private Vector3 localPosition;
    private bool isMove;

    public Sprite[] imageBull;

    public Collider2D[] coll;

    private int typeBull;

    private float sec;
    private float y;
    private float x;
    public ParticleSystem effect;

    private Transform mTransform;
    /// <summary>
    /// Read-only access to the cached transform; Enemy uses its x to line up the hit effect with
    /// the bullet.
    /// </summary>
    public Transform RefTransform => mTransform;
    public SpriteRenderer mSpriteRenderer;
    private Rigidbody2D mRigidbody2D;

    private bool hasEffect;
    private BoxCollider2D bullet9Box;

    public int GetTypeBullet()
    {
        return typeBull;
    }

    public TrailRenderer trail;

    private void Awake()
    {
        // The trail starts off, and each setter decides whether to turn it on.
        trail.enabled = false;
        mTransform = transform;
        mSpriteRenderer = GetComponent<SpriteRenderer>();
        mRigidbody2D = GetComponent<Rigidbody2D>();
    }

    private void OnEnable()
    {
        // Clearing on enable stops a reused pooled bullet from drawing a streak from where it was
        // last active.
        trail.Clear();
    }

    public void setBullet(float dmg, float sp, Transform dir = null, int type = 20, float dirMaxDelta = 15)
    {
        isRocket = false;
        typeBull = type;
        this.dmg = dmg;
        bool changeSkin = false;
        // With skin 2 on ship bullet type 6, damage is raised by half, so 10 becomes 15, and the
        // alternate sprite is used.
        if (Player.Instance.indexSkin == 2 && PlayerController.Instance.typeBull == 6)
        {
            dmg = dmg + (dmg * 0.5f);
            this.dmg = dmg;
            changeSkin = true;
        }

        // Type 20 always gets a sub-bullet sprite: index 1 with the skin bonus, index 0 without
        // it. Other types only change sprite when the skin bonus applies.
        if (type == 20)
        {
            var sprite = changeSkin
                ? GameDefine.instance.listShipInfo[6].listSubBulletSprites[1]
                : GameDefine.instance.listShipInfo[6].listSubBulletSprites[0];
            if (mSpriteRenderer == null)
            {
                mSpriteRenderer = GetComponent<SpriteRenderer>();
            }

            if (mSpriteRenderer != null && sprite != null)
            {
                mSpriteRenderer.sprite = sprite;
            }
        }
        else if (changeSkin)
        {
            var sprite = GameDefine.instance.listShipInfo[6].listSubBulletSprites[0];
            if (mSpriteRenderer == null)
            {
                mSpriteRenderer = GetComponent<SpriteRenderer>();
            }

            if (mSpriteRenderer != null && sprite != null)
            {
                mSpriteRenderer.sprite = sprite;
            }
        }

        speed = sp;
        if (dir != null)
        {
            trail.enabled = true;
            // The turn limit is raised by 15, so the default gives MoveDir2 a 30 degree turn.
            StartCoroutine(MoveDir2(dir, dirMaxDelta + 15));
        }
        else
        {
            trail.enabled = false;
            // Without a target the bullet flies straight along its facing at half the given speed.
            mRigidbody2D.velocity = mTransform.up.normalized * speed * 0.5f;
        }
    }


    /// <summary>
    /// Sprite comes from the ship table by ship id and skin index; a null entry leaves the previous
    /// sprite. Type 30 and NIGHT_MARE get a negative gravity scale, which accelerates them against
    /// the physics gravity, and start at 0.3 of speed. All other types have gravity cleared so
    /// leftover values from a previous pooled use do not apply.
    /// </summary>
    public void setBull(int ShipId, int ShipSkin, int box, float damage, float sp, Transform dir = null, int type = 0,
        int levelBullet = 0, float dmgPercentagePerBoss = 0, float dmgPercentagePerEnemy = 0, float damagePerEnemy = 0,
        bool showTrail = false)
    {
        isRocket = false;
        this.dmgPercentagePerBoss = dmgPercentagePerBoss;
        this.dmgPercentagePerEnemy = dmgPercentagePerEnemy;
        if (mSpriteRenderer == null)
        {
            mSpriteRenderer = GetComponent<SpriteRenderer>();
        }

        if (mSpriteRenderer != null)
        {
            Sprite sprite = GameDefine.instance.listShipInfo[ShipId].listSkinBulletSprites[ShipSkin];
            if (sprite != null)
            {
                mSpriteRenderer.sprite = sprite;
            }
        }

        dmg = damage;
        dmgPerEnemy = damagePerEnemy;
        speed = sp;
        typeBull = type;
        if (type == 30)
        {
            mRigidbody2D.gravityScale = -5;
            mRigidbody2D.velocity = mTransform.up.normalized * speed * 0.3f;
        }
        else if (type == NIGHT_MARE)
        {
            mRigidbody2D.gravityScale = -0.05f;
            mRigidbody2D.velocity = mTransform.up.normalized * speed * 0.3f;
        }
        else
        {
            mRigidbody2D.gravityScale = 0;
            // A target above y 6.5 is not chased, and the bullet falls through to straight flight.
            if (dir != null && dir.position.y <= 6.5f) // fix trail run on down screen
            {
                trail.enabled = true;
                StartCoroutine(MoveDir2(dir));
            }
            else if (showTrail == false)
            {
                trail.enabled = false;
                mRigidbody2D.velocity = mTransform.up.normalized * speed * 0.5f;
            }
            else // show trail
            {
                trail.enabled = true;
                mRigidbody2D.velocity = mTransform.up.normalized * speed * 0.5f;
            }
        }
    }

    /// <summary>
    /// Same launch rules as the overload above, but the sprite is passed in directly; a null sprite
    /// keeps whatever the renderer already shows.
    /// </summary>
    public void setBull(Sprite spr, int box, float damage, float sp, Transform dir = null, int type = 0,
        int levelBullet = 0, float dmgPercentagePerBoss = 0, float dmgPercentagePerEnemy = 0, float damagePerEnemy = 0,
        bool showTrail = false)
    {
        isRocket = false;
        this.dmgPercentagePerBoss = dmgPercentagePerBoss;
        this.dmgPercentagePerEnemy = dmgPercentagePerEnemy;
        if (mSpriteRenderer == null)
        {
            mSpriteRenderer = GetComponent<SpriteRenderer>();
        }

        if (mSpriteRenderer != null && spr != null)
        {
            mSpriteRenderer.sprite = spr;
        }

        dmg = damage;
        dmgPerEnemy = damagePerEnemy;
        speed = sp;
        typeBull = type;
        if (type == 30)
        {
            mRigidbody2D.gravityScale = -5;
            mRigidbody2D.velocity = mTransform.up.normalized * speed * 0.3f;
        }
        else if (type == NIGHT_MARE)
        {
            mRigidbody2D.gravityScale = -0.05f;
            mRigidbody2D.velocity = mTransform.up.normalized * speed * 0.3f;
        }
        else
        {
            mRigidbody2D.gravityScale = 0;
            if (dir != null && dir.position.y <= 6.5f) // fix trail run on down screen
            {
                trail.enabled = true;
                StartCoroutine(MoveDir2(dir));
            }
            else if (showTrail == false)
            {
                trail.enabled = false;
                mRigidbody2D.velocity = mTransform.up.normalized * speed * 0.5f;
            }
            else // show trail
            {
                trail.enabled = true;
                mRigidbody2D.velocity = mTransform.up.normalized * speed * 0.5f;
            }
        }
    }

    public void setBulletRocket(Sprite spr, float dmg, float sp, Transform dir = null, int type = 30,
        float dirMaxDelta = 15)
    {
        isRocket = true;
        typeBull = type;
        this.dmg = dmg;
        // Each CardDamage point adds 5 percent of the base damage: 20 damage with 3 cards gives 20
        // + 1 * 3 = 23.
        dmg += (dmg / 20) * PlayerPrefs.GetInt("CardDamage", 0);
        this.dmg = dmg;
        if (spr != null && mSpriteRenderer != null)
        {
            mSpriteRenderer.sprite = spr;
        }

        speed = sp;
        if (dir != null)
        {
            trail.enabled = true;
            StartCoroutine(MoveDir(dir, dirMaxDelta));
        }
        else
        {
            trail.enabled = false;
            mRigidbody2D.velocity = mTransform.up.normalized * speed * 0.5f;
        }
    }

    /// <summary>
    /// Rotates toward the target by at most dirMaxDelta degrees and then sets full speed, not the
    /// halved speed of straight flight. Example: facing z 0, target angle 90 and limit 30 give z
    /// 30. A missing or inactive target resets the facing to straight up.
    /// </summary>
    private IEnumerator MoveDir2(Transform dir, float dirMaxDelta = 15f)
    {
        if (dir != null && dir.gameObject.activeSelf)
        {
            var targetZAngle = GetZangleFromTwoPosition(mTransform, dir);
            float zAngle = mTransform.eulerAngles.z;
            float toZAngle = Mathf.MoveTowardsAngle(zAngle, targetZAngle, dirMaxDelta);
            mTransform.eulerAngles = new Vector3(0, 0, toZAngle);
        }
        else
        {
            mTransform.eulerAngles = new Vector3(0, 0, 0);
        }

        mRigidbody2D.velocity = mTransform.up.normalized * speed;

        // All the work happens before this single yield, and StartCoroutine runs that part at
        // once, so the velocity is set before the setter returns.
        yield return null;
    }


    /// <summary>
    /// Moves the rocket from its start point to the target's current position over about half a
    /// second, because t grows by twice the frame time. If the target vanishes or leaves the screen
    /// bounds, the rocket flies on along its facing at 1.5 times speed, and the coroutine ends
    /// without going back to the pool.
    /// </summary>
    private IEnumerator MoveDir(Transform target, float speed)
    {
        float t = 0;
        Vector3 startPos = transform.position;
        Vector3 endPos = target.position;
        float range = Random.Range(-1.0f, 1.0f);
        while (t < 1)
        {
            t += Time.deltaTime * 2;
            if (target == null || target.position.y >= 6.5f || target.position.x < -10f || target.position.x > 10f ||
                target.position.y <= -6.5f)
            {
                mRigidbody2D.velocity = mTransform.up.normalized * this.speed * 1.5f;
                yield break;
            }

            Vector3 pos = Vector3.Lerp(startPos, target.position, t);
            // The side offset is range * sin(t * pi), added to x and taken from y. It is zero at
            // both ends and largest at t = 0.5, which bends the path into an arc that differs per
            // rocket.
            pos.x += range * Mathf.Sin(Mathf.Clamp01(t) * Mathf.PI);
            pos.y -= range * Mathf.Sin(Mathf.Clamp01(t) * Mathf.PI);
            transform.position = new Vector3(pos.x, pos.y, 0.0f);
            Vector2 dir = target.position - transform.position;
            float rot = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            // Atan2 gives the angle from +x, and the minus 90 turns the sprite's up axis to face
            // the target.
            transform.rotation = Quaternion.Euler(0, 0, rot - 90);
            yield return null;
        }

        // Reaching the target sends the rocket back to the pool; the hit itself is handled by the
        // trigger on Enemy.
        Destroy2(true);
    }

    public float GetZangleFromTwoPosition(Transform fromTrans, Transform toTrans)
    {
        if (fromTrans == null || toTrans == null)
        {
            return 0;
        }

        // Atan2(dx, dy) measures clockwise from +y, and the negation turns it into Unity's
        // counter-clockwise z. Example: a target directly to the right gives Atan2(1, 0) = 90
        // degrees, so the result is -90, which points up toward the right.
        return -Get360Angle(Mathf.Atan2(toTrans.position.x - fromTrans.position.x,
            toTrans.position.y - fromTrans.position.y) * Mathf.Rad2Deg);
    }

    ///<summary>X度の角度の値がある場合、0〜360度の間として出力します</summary>
    public float Get360Angle(float angle)
    {
        // Wraps the angle by whole turns: -30 becomes 330 and 725 becomes 5. Exactly 360 is left
        // as 360.
        while (0 > angle)
        {
            angle += 360;
        }

        while (360 < angle)
        {
            angle -= 360;
        }

        return angle;
    }

    private void LookRotationObj()
    {
    }


    // Update is called once per frame
    private void Update()
    {
        y = mTransform.position.y;
        x = mTransform.position.x;
        // The top bound is 7.5 here, one unit above the shield's bound, and the side bounds are
        // plus or minus 10.
        if (y > -6.5 && y < 7.5 && x < 10 && x > -10) return;
        Destroy2(true);
    }

    private void OnDisable()
    {
    }


    private void Stop()
    {
        // Stop and Move use isMove as a latch, so Move launches only once until Stop clears it.
        if (isMove)
        {
            isMove = false;
            mRigidbody2D.velocity = Vector2.zero;
        }
    }

    private void Move()
    {
        if (isMove) return;
        isMove = true;
        mRigidbody2D.velocity = mTransform.up.normalized * speed * 0.5f;
    }

    public void Destroy2(bool auto = false)
    {
        // Coroutines are stopped first so MoveDir or MoveDir2 cannot move or relaunch the object
        // after it is back in the pool. The trail is cleared so the next use starts without a
        // streak.
        StopAllCoroutines();
        CancelInvoke();
        trail.Clear();
        trail.enabled = false;
        mRigidbody2D.velocity = Vector2.zero;
        PoolManager.Clear<BulletController>(this);
    }
}
