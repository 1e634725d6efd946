/*
 * Wave enemy whose stats come from the EnemyObject assigned to eObj. That setter fills the fields,
 * sets scale and skin, and starts timed firing. Player bullets lower hp through the trigger, and
 * the hp setter runs the kill path in Destroy2 once hp reaches zero or less. Destroy2 adds score,
 * drops booster, scripted-ship or random bonus items, and returns the enemy to the pool. It calls
 * GameplayControl.NextWave when the pool reports the last enemy and the round count has reached
 * zero.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;

public class Enemy : MonoBehaviour
{
    float _hp;
    public AudioSource AS_DIE;

    public float hp
    {
        get { return _hp; }
        // The kill path runs on every assignment of a value at or below zero, not only on the
        // first crossing. The bullet trigger checks hp > 0 before it subtracts.
        set
        {
            _hp = value;
            if (value <= 0)
            {
                AchievementControl.GetAchievementSaveInfo(LanguageKey.msg_kill_aliens).completedValue++;

                GameplayControl.instance.totalEnemyKilledInOneLevel++;

                Destroy2();
            }
        }
    }

    private float maxHp;
    public bool dropBonus;
    public int percentBonus;


    [HideInInspector] public bool checkTake;

    public int pointForDie;

    public bool boss;
    public bool enemy18;
    public float timeDelayAnim;

    public GameObject hpBoss;
    public float speedBullet;
    public float delayStartFire;
    public bool isFire;

    public bool isLoop;
    public float timeLoop;

    public bool enemyOld;

    public int typeEnemy;
    private float randomTimeShot;

    private Transform mTransform;
    private Animator mAnimatior;
    public EnemyFly eFly;
    private static int checkTypeDuration;
    private Transform hpTransform;

    /// <summary>
    /// _eObj is stored before SetInfo runs because SetInfo reads eObj.moveToChar. Types below 10
    /// give skinID equal to the type, and types 10 and above give skinID 1. Scale is 1.1 for type
    /// 10, 0.6 for type 2 and 0.7 for every other type.
    /// </summary>
    public EnemyObject eObj
    {
        get { return _eObj; }
        set
        {
            _eObj = value;
            SetInfo(value.hp, value.percentBonus, value.pointForDie, value.delayStartFire, value.speedBullet,
                value.isFire, value.isLoop, value.timeLoop, value.typeEnemy);
            int typeClass = value.typeEnemy < 10 ? value.typeEnemy + 1 : 2;
            if (value.typeEnemy == 10)
            {
                transform.localScale = new Vector3(1.1f, 1.1f, 1f);
            }
            else if (value.typeEnemy == 2)
            {
                transform.localScale = new Vector3(0.6f, 0.6f, 1f);
            }
            else
            {
                transform.localScale = new Vector3(0.7f, 0.7f, 1f);
            }

            eflyAni.skinID = typeClass - 1;
        }
    }

    public EnemyObject _eObj;
    public EnemyFlyAnimation eflyAni;
    private GameObject enemy10gun;


    public void SetInfo(int hp, int percentDrop, int point, float delayFireStart, float speedBullet, bool isFire,
        bool isLoop, float timeLoop, int type)
    {
        this.hp = hp;
        dropBonus = true;
        percentBonus = percentDrop;
        pointForDie = point;
        this.speedBullet = speedBullet;
        this.isFire = isFire;
        this.isLoop = isLoop;
        this.timeLoop = timeLoop;
        this.delayStartFire = delayFireStart;
        this.typeEnemy = type;
        checkTake = false;
        // When moveToChar is set, firing is forced on and a random offset is drawn in plus or
        // minus half the start delay. Example: a delay of 4 gives a value in [-2, 2].
        // randomTimeShot is not reset here, so without moveToChar a pooled enemy keeps the value
        // from its previous setup.
        if (eObj.moveToChar)
        {
            this.isFire = true;
            randomTimeShot = UnityEngine.Random.Range(-(eObj.delayStartFire / 2f), delayStartFire / 2f);
        }

        // A second draw narrows the offset: a first value of 1.5 is replaced by a value in [-1.5,
        // 1.5].
        if (randomTimeShot != 0)
        {
            randomTimeShot = UnityEngine.Random.Range(-randomTimeShot, randomTimeShot);
        }

        // This sets a floor on the fire period: when timeLoop plus the offset is 2 or less,
        // timeLoop becomes 2 minus the offset, so the period is exactly 2 seconds. Example:
        // timeLoop 1 and offset 0.5 give timeLoop 1.5.
        if (timeLoop + randomTimeShot <= 2 && randomTimeShot != 0)
        {
            this.timeLoop = 2 - randomTimeShot;
        }

        if (type == 10)
        {
            // Type 10 gets a gun child object instead of the fire coroutine; OnDisable destroys
            // that child.
            enemy10gun = Instantiate(GameDefine.instance.enemy10GunPrefap, transform);
        }
        else
        {
            // Unity cannot start a coroutine on an inactive object, so an enemy set up while
            // inactive never starts firing.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(StartFire(delayStartFire));
            }
        }
    }

    public Spine.Unity.SkeletonAnimation ani;
    private Spine.Unity.SkeletonRenderer skeletonRenderer;

    public void ChangeDataAsset(SkeletonDataAsset skeleton)
    {
        if (ani == null)
        {
            return;
        }

        ani.skeletonDataAsset = skeleton;
        if (skeletonRenderer.skeletonDataAsset != null)
        {
            // Clearing the atlases and cached data before Initialize(true) makes the renderer
            // rebuild from the asset instead of keeping previously loaded data.
            for (int i = 0; i < skeletonRenderer.skeletonDataAsset.atlasAssets.Length; i++)
                skeletonRenderer.skeletonDataAsset.atlasAssets[i].Clear();
            skeletonRenderer.skeletonDataAsset.Clear();
        }

        skeletonRenderer.Initialize(true);
    }

    private void Awake()
    {
        eflyAni = GetComponent<EnemyFlyAnimation>();
        eFly = GetComponent<EnemyFly>();
        ani = GetComponent<Spine.Unity.SkeletonAnimation>();
        skeletonRenderer = GetComponent<Spine.Unity.SkeletonRenderer>();
        if (ani != null)
        {
            // Each enemy plays its animation at a random 0.4 to 0.6 speed, so identical enemies do
            // not move in step.
            ani.timeScale = UnityEngine.Random.Range(0.4f, 0.6f);
        }
    }

    IEnumerator StartFire(float delay)
    {
        // With isFire false nothing is scheduled, and the enemy never shoots.
        if (isFire)
        {
            yield return new WaitForSeconds(delay);
            FireLoop();
        }
    }

    private void Fire()
    {
        EnemyBullet bull =
            PoolManager.Spawn<EnemyBullet>("EnemyBullet", transform.position, Quaternion.identity, null);
        if (bull != null)
        {
            // Only the speed is set here. EnemyBullet.Move is not called, so the bullet keeps its
            // current sprite.
            bull.speed = eObj.speedBullet;
        }
    }

    private void FireLoop()
    {
        float timeInvoke = timeLoop + randomTimeShot;

        // The period is timeLoop plus randomTimeShot. A period of 0.0001 seconds or less schedules
        // nothing. Otherwise the first shot comes at once and repeats until CancelInvoke in
        // OnDisable or Destroy2.
        if (timeInvoke > 0.0001f)
        {
            InvokeRepeating("Fire", 0, timeLoop + randomTimeShot);
        }
    }


    public void Fly()
    {
        eFly.StartFly(eObj);
    }


    private static string ANIM_DAMAGE_TRIGGER = "Damage";

    private void OnTriggerEnter2D(Collider2D c)
    {
        // Touching the player kills it in any game state. Bullets only do damage while the game is
        // running, the enemy is alive and the bullet is below y 20.
        if (c.CompareTag("Player"))
        {
            PlayerController.Instance.Death();
        }

        if (c.CompareTag("bull") && GameManager.gameState == GameState.RUNNING && hp > 0 &&
            c.transform.position.y < 20)
        {
            DoCollideWithBullet(c);
        }
    }

    private BulletController _bullet;
    private Vector3 hitEffectPos;
    Vector3 hitEffectOffset = new Vector3(0, -0.3f, 0);

    private void DoCollideWithBullet(Collider2D c)
    {
        // An enemy that jumps when hit does so only when it is not already moving.
        if (eFly.hitTofly && !eFly.isMoving)
        {
            eFly.Jump();
        }

        _bullet = c.gameObject.GetComponent<BulletController>();
        hitEffectPos = transform.position + hitEffectOffset;
        // The hit effect sits 0.3 below the enemy's centre but at the bullet's x, so it appears
        // where the shot landed.
        hitEffectPos.x = _bullet.RefTransform.position.x;
        if (_bullet.isRocket)
        {
            RocketHitEnemy rocketHit = PoolManager.Spawn<RocketHitEnemy>("RocketHitEnemy", transform.position,
                Quaternion.Euler(0, 0, 0), null);
            if (rocketHit != null)
            {
                // Rockets get a larger impact effect cleared after 1 second; other bullets get a
                // short flash cleared after 0.1 second.
                rocketHit.Invoke("Clear", 1);
            }
        }
        else
        {
            HitEnemyEffect hitEffect = PoolManager.Spawn<HitEnemyEffect>("HitEnemyEffect", hitEffectPos, Quaternion.Euler(0, 0, 0),
                null);
            if (hitEffect != null)
            {
                hitEffect.Invoke(nameof(HitEnemyEffect.Clear), 0.1f);
            }
        }

        // Damage goes through the hp setter, so a killing hit runs Destroy2 on this enemy before
        // the bullet is returned to the pool.
        hp = hp - _bullet.dmg;
        _bullet.Destroy2();
    }


    public void TakeDamage(float dmg)
    {
        hp -= dmg;
    }

    void Drop(int type)
    {
        BonusController bonus =
            PoolManager.Spawn<BonusController>("BonusController", transform.position, Quaternion.Euler(0, 0, 0), null);
        // The type is written to the field and also passed to SetType, so the bonus is fully set
        // up before it is used.
        bonus.type = type;
        bonus.SetType(type);
    }

    private void DropBonus()
    {
        // Boss mode never drops random bonuses.
        if (GameManager.currentGameMode == GameMode.BOSS) return;

        int type = BonusController.GetRandomType(PlayerController.Instance.typeBull,
            PlayerController.Instance.levelBull, PlayerController.Instance.minDropBonusDuration);
        // A type of -1 means no drop is available, and dropBonus is also cleared for this enemy.
        dropBonus = type != (-1);
        if (!dropBonus) return;

        // Scripted ship drops take priority and skip the percentage roll.
        if (DropBonusTryShip())
        {
            GameplayControl.instance.lastSpawnShipTime = Time.realtimeSinceStartup;
        }
        else
        {
            // Random.Range(0, 100) returns 0 to 99, so a percentBonus of 30 drops on rolls 0 to
            // 29, which is 30 percent of kills.
            if (UnityEngine.Random.Range(0, 100) >= percentBonus) return;

            // At 50 percent or more, the rolled type is ignored and the drop is an even split
            // between super power and the bullet item.
            if (percentBonus >= 50)
            {
                var poss = UnityEngine.Random.Range(0, 100);
                BonusController bonus = PoolManager.Spawn<BonusController>("BonusController", transform.position,
                    Quaternion.Euler(0, 0, 0), null);
                if (bonus != null)
                {
                    if (poss < 50)
                        bonus.SuperPower();
                    else
                        bonus.SetType(BonusController.BULLET_ITEM_INDEX);
                }
            }
            else
            {
                // Below 50 percent, the rolled type is used and the ship spawn time is reset.
                GameplayControl.instance.lastSpawnShipTime = Time.realtimeSinceStartup;
                BonusController bonus = PoolManager.Spawn<BonusController>("BonusController", transform.position,
                    Quaternion.identity, null);
                if (bonus != null)
                {
                    bonus.SetType(type);
                }
            }
        }
    }

    bool DropBonusTryShip()
    {
        // Scripted ship drop table: level 34 at wave 2 drops ship 8; wave 9 on levels 8, 12, 16,
        // 20, 24 and 30 drops ships 4 to 9 in order; level 31 at wave 5 drops ship 5. Once
        // checkDrop is set, no further scripted ship drops happen until something else clears it.
        if (GameManager.currentLevel == 34)
        {
            if (!GameplayControl.instance.checkDrop && GameplayControl.instance.waveCount == 2)
            {
                Drop(BonusController.SHIP_8_INDEX);
                GameplayControl.instance.checkDrop = true;
                return true;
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

                if (GameManager.currentLevel == 12)
                {
                    Drop(BonusController.SHIP_5_INDEX);
                    GameplayControl.instance.checkDrop = true;
                    return true;
                }

                if (GameManager.currentLevel == 16)
                {
                    Drop(BonusController.SHIP_6_INDEX);
                    GameplayControl.instance.checkDrop = true;
                    return true;
                }

                if (GameManager.currentLevel == 20)
                {
                    Drop(BonusController.SHIP_7_INDEX);
                    GameplayControl.instance.checkDrop = true;
                    return true;
                }

                if (GameManager.currentLevel == 24)
                {
                    Drop(BonusController.SHIP_8_INDEX);
                    GameplayControl.instance.checkDrop = true;
                    return true;
                }

                if (GameManager.currentLevel == 30)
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


    private void OnDisable()
    {
        // The gun child is destroyed rather than pooled. Coroutines and invokes are stopped so a
        // pooled enemy does not keep firing.
        if (enemy10gun != null)
        {
            Destroy(enemy10gun);
        }

        StopAllCoroutines();
        CancelInvoke();
    }

    public void Destroy2(bool createEffect = true)
    {
        // Score is added on every call, including calls made from the hp setter.
        GameplayControl.instance.score += new SafeInt(pointForDie);
        // Booster flags take precedence over normal drops, with power checked before super power.
        // The first enemy destroyed while a flag is set drops the matching item and clears the
        // flag.
        if (GameManager.isUsingPower)
        {
            DailyQuestControl.IncreaseQuestValue(IDDailyQuest.OTHER_USE_3_BOOSTERS, 1);

            AchievementControl.GetAchievementSaveInfo(LanguageKey.msg_use_booster).completedValue++;
            Drop(BonusController.BULLET_ITEM_INDEX);
            GameManager.isUsingPower = false;
        }
        else if (GameManager.isUsingSuperPower)
        {
            DailyQuestControl.IncreaseQuestValue(IDDailyQuest.OTHER_USE_3_BOOSTERS, 1);

            AchievementControl.GetAchievementSaveInfo(LanguageKey.msg_use_booster).completedValue++;
            Drop(BonusController.SUPER_ITEM_INDEX);
            GameManager.isUsingSuperPower = false;
        }
        else if (dropBonus)
        {
            DropBonus();
        }

        if (createEffect)
        {
            EnemyClearEffect bang =
                PoolManager.Spawn<EnemyClearEffect>("EnemyClearEffect", transform.position, Quaternion.Euler(0, 0, 0),
                    null);
            if (bang != null)
            {
                bang.Invoke("Clear", 1f);
            }
        }

        // Movement and all scheduled calls on both components are stopped before the enemy goes
        // back to the pool.
        eFly.StopMove();
        eFly.CancelInvoke();
        base.CancelInvoke();
        bool isLast = PoolManager.Clear<Enemy>(this);
        // The round counter goes down on every call, whether or not the pool reports this enemy as
        // last.
        GameplayControl.instance.enemyInRoundCount--;
        if (GameManager.currentLevel == 48 && GameplayControl.instance.waveCount >= 4)
        {
            Debug.Log("isLast :  " + isLast + "\n EnemyInRoundCount : " + GameplayControl.instance.enemyInRoundCount);
        }

        // The next wave starts only when the pool reports the last enemy and the round counter has
        // also reached zero.
        if (isLast && GameplayControl.instance.enemyInRoundCount <= 0)
        {
            GameplayControl.instance.NextWave();
        }
    }
}
