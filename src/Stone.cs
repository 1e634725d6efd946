/*
 * Falling stone obstacle. Assigning stoneObj sets its scaled hp, drop settings and downward
 * velocity. Update freezes it outside the PLAYING state, restores the saved velocity afterwards,
 * and removes it below y = -8. Bullets and TakeDamage lower its hp, touching the player kills the
 * player, and a shield removes it. Destroy spawns the explosion, may drop a bonus, returns the
 * stone to the pool and advances the wave when the pool reports the wave done and no stones remain
 * in the round.
 */
using UnityEngine;

public class Stone : MonoBehaviour
{
    public float hp;
    public float speed;

    public GameObject bonus; // bonus sinh ra sau khi enemy chet

    public bool dropBonus; // co sinh ra bonus khi enemy chet ko
    public int percentBonus; // ty le sinh ra bonus khi chet

    private bool checkTake; // co ban trung

    public bool chicken;
    public int pointForDie;

    public GameObject effect;
    public Sprite[] sprites;

    PlayerController mPlayerController;
    Transform mTransform;

    public StoneObject stoneObj
    {
        get
        {
            return _stoneObj;
        }

        set
        {
            _stoneObj = value;
            // SetInfo uses rig and mTransform from Awake, so stoneObj must be assigned only after
            // the object is awake.
            delayTime = _stoneObj.delayTime;

            SetInfo(value.type, value.hp, value.speed, value.isDrop, value.percentDrop, value.point);
        }
    }

    StoneObject _stoneObj;
    float delayTime;

    Collider2D col;
    Rigidbody2D rig;
    AudioSource AS;
    
    public Collider2D[] bCol2D;

    public GameObject[] effectSub;

    Vector2 tempRigVelocity;

    void Awake()
    {
        rig = GetComponent<Rigidbody2D>();
        col = GetComponent<Collider2D>();
        mPlayerController = PlayerController.Instance;
        mTransform = transform;
    }

    void Start()
    {
    }

    void OnEnable()
    {
        Init();
    }

    void Init()
    {
        if (!chicken)
        {
            return;
        }
    }

    public void UpHp(int hpUp)
    {
        hp += hpUp;
    }

    public void SetInfo(int type, float hp, float speed, bool isDrop, int percentDrop, int point)
    {
        // Hp grows 20% per difficulty step above 1: base 10 at difficulty 3 becomes 10 + 0.2 * 2 *
        // 10 = 14.
        this.hp = hp + 0.2f * (GameManager.difficultLevelCampaign - 1) * hp;
        this.speed = speed;
        // dropBonus is set to true here, and DropBonus later recomputes it from the random bonus
        // type.
        dropBonus = true;
        percentBonus = percentDrop;
        pointForDie = point;
        Init();
        // Moves along the stone's negative local up axis at its speed plus 2 per difficulty level,
        // so speed 3 at difficulty 2 gives 7. The value is stored so Update can restore it after a
        // pause.
        rig.velocity = -mTransform.up * (this.speed + GameManager.difficultLevelCampaign * 2);
        tempRigVelocity = rig.velocity;
    }

    void Update()
    {
        // Outside PLAYING the stone stops and skips the bottom check. Once play resumes, the
        // stored velocity is put back.
        if (GameManager.gameState != GameState.PLAYING)
        {
            if (rig.velocity != Vector2.zero)
            {
                rig.velocity = Vector2.zero;
            }

            return;
        }
        else
        {
            if (rig.velocity == Vector2.zero)
            {
                rig.velocity = tempRigVelocity;
            }
        }

        // Falling below local y = -8 removes the stone without an effect or a drop, but it still
        // counts against the round.
        if (mTransform.localPosition.y <= -8)
        {
            Destroy(false);
        }
    }

    public void TakeDamage(float dmg)
    {
        hp -= dmg;

        if (hp <= 0)
        {
            Destroy(true);
        }
    }

    BulletController _hitBull;
    Vector3 hitEffectPos = new Vector3(0, -0.4f, 0);

    /// <summary>
    /// The hp check also lets any contact remove a stone whose hp is already zero or less.
    /// </summary>
    void OnTriggerEnter2D(Collider2D c)
    {
        if (c.CompareTag("Shield"))
        {
            Destroy(false);
        }

        if (c.CompareTag("Player") && GameManager.gameState == GameState.PLAYING)
        {
            PlayerController.Instance.Death();
        }

        if (c.CompareTag("bull") || hp <= 0)
        {
            _hitBull = c.gameObject.GetComponent<BulletController>();

            if (_hitBull != null)
            {
                // The hit effect appears 0.4 below the bullet, and the bullet returns to the pool
                // after dealing its dmg.
                PoolManager.Spawn<HitEnemyEffect>("HitEnemyEffect", _hitBull.RefTransform.position + hitEffectPos, Quaternion.Euler(0, 0, 0));
                hp -= _hitBull.dmg;

                PoolManager.Clear<BulletController>(_hitBull);
            }

            if (hp <= 0)
            {
                Destroy(true);
            }
        }
    }

    void Drop(int type)
    {
        BonusController bonus = PoolManager.Spawn<BonusController>("BonusController", transform.position, Quaternion.Euler(0, 0, 0));
        bonus.type = type;
        bonus.SetType(type);
    }

    /// <summary>
    /// Forces a one-time ship pickup at fixed level and wave pairs: level 34 at wave 2, levels 8 to
    /// 30 at wave 9, and level 31 at wave 5. GameplayControl.checkDrop blocks a second drop, and a
    /// true result means the ship was dropped.
    /// </summary>
    bool DropBonusTryShip()
    {
        if (GameManager.currentLevel == 34)
        {
            if (!GameplayControl.instance.checkDrop)
            {
                if (GameplayControl.instance.waveCount == 2)
                {
                    Drop(BonusController.SHIP_8_INDEX);

                    GameplayControl.instance.checkDrop = true;

                    return true;
                }
            }
        }
        else if (GameplayControl.instance.waveCount == 9)
        {
            if (!GameplayControl.instance.checkDrop)
            {
                if (GameManager.currentLevel == 8)
                {
                    Drop(BonusController.SHIP_4_INDEX);

                    GameplayControl.instance.checkDrop = true;

                    return true;
                }
                else if (GameManager.currentLevel == 12)
                {
                    Drop(BonusController.SHIP_5_INDEX);

                    GameplayControl.instance.checkDrop = true;

                    return true;
                }
                else if (GameManager.currentLevel == 16)
                {
                    Drop(BonusController.SHIP_6_INDEX);

                    GameplayControl.instance.checkDrop = true;

                    return true;
                }
                else if (GameManager.currentLevel == 20)
                {
                    Drop(BonusController.SHIP_7_INDEX);

                    GameplayControl.instance.checkDrop = true;

                    return true;
                }
                else if (GameManager.currentLevel == 24)
                {
                    Drop(BonusController.SHIP_8_INDEX);

                    GameplayControl.instance.checkDrop = true;

                    return true;
                }
                else if (GameManager.currentLevel == 30)
                {
                    Drop(BonusController.SHIP_9_INDEX);

                    GameplayControl.instance.checkDrop = true;

                    return true;
                }
            }
        }
        else if (GameplayControl.instance.waveCount == 5)
        {
            if (!GameplayControl.instance.checkDrop)
            {
                if (GameManager.currentLevel == 31)
                {
                    Drop(BonusController.SHIP_5_INDEX);
                    GameplayControl.instance.checkDrop = true;

                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Boss mode never drops. A type of -1 turns dropBonus off until SetInfo runs again. A
    /// scheduled ship drop comes first. Otherwise a draw below percentBonus drops something: stones
    /// at 50% or more give an even chance of a super power or a bullet item, and lower ones give
    /// the random type. For example, percentBonus 30 drops on draws 0 to 29. Both the ship drop and
    /// the lower-percent drop stamp lastSpawnShipTime.
    /// </summary>
    void DropBonus()
    {
        if (GameManager.currentGameMode == GameMode.BOSS)
        {
            return;
        }

        int bonusType = BonusController.GetRandomType(PlayerController.Instance.typeBull, PlayerController.Instance.levelBull, PlayerController.Instance.minDropBonusDuration);

        dropBonus = bonusType != -1;

        if (dropBonus)
        {
            if (DropBonusTryShip())
            {
                GameplayControl.instance.lastSpawnShipTime = Time.realtimeSinceStartup;
            }
            else if (Random.Range(0, 100) < percentBonus)
            {
                if (percentBonus >= 50)
                {
                    int r = Random.Range(0, 100);
                    BonusController bonus = PoolManager.Spawn<BonusController>("BonusController", transform.position, Quaternion.Euler(0, 0, 0));

                    if (r < 50)
                    {
                        bonus.SuperPower();
                    }
                    else
                    {
                        bonus.SetType(BonusController.BULLET_ITEM_INDEX);
                    }
                }
                else
                {
                    GameplayControl.instance.lastSpawnShipTime = Time.realtimeSinceStartup;

                    BonusController bonus = PoolManager.Spawn<BonusController>("BonusController", transform.position, Quaternion.identity);

                    bonus.SetType(bonusType);
                }
            }
        }
    }

    /// <summary>
    /// Only a kill, where createEffect is true, spawns the explosion scaled to the stone and a
    /// drop. A pending booster flag takes priority over the normal drop, is consumed here and
    /// counts toward the booster quest.
    /// </summary>
    void Destroy(bool createEffect = false)
    {
        if (createEffect)
        {
            StoneClearEffect stoneClear = PoolManager.Spawn<StoneClearEffect>("StoneClearEffect", transform.position, Quaternion.Euler(0, 0, 0));
            float scale = transform.localScale.x;
            stoneClear.transform.localScale = new Vector3(scale, scale, scale);

            if (GameManager.isUsingPower)
            {
                Drop(BonusController.BULLET_ITEM_INDEX);
                DailyQuestControl.IncreaseQuestValue(IDDailyQuest.OTHER_USE_3_BOOSTERS, 1);
                GameManager.isUsingPower = false;
            }
            else if (GameManager.isUsingSuperPower)
            {
                Drop(BonusController.SUPER_ITEM_INDEX);
                DailyQuestControl.IncreaseQuestValue(IDDailyQuest.OTHER_USE_3_BOOSTERS, 1);
                GameManager.isUsingSuperPower = false;
            }
            else if (dropBonus)
            {
                DropBonus();
            }
        }

        // The round counter drops on every removal, kill or not. NextWave runs only when
        // PoolManager.Clear reports the wave complete and the counter has reached zero.
        GameplayControl.instance.stoneInRoundCount--;
        rig.velocity = Vector2.zero;
        bool waveCompleted = PoolManager.Clear<Stone>(this);

        if (waveCompleted && GameplayControl.instance.stoneInRoundCount <= 0)
        {
            GameplayControl.instance.NextWave();
        }
    }
}
