using UnityEngine;
using DG.Tweening;

/// <summary>
/// The player's ship, beside Player: follows the finger while PLAYING, fires by typeBull and
/// levelBull, applies the laser damage of ships 4 and 8, and handles death, lives and revival.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public static PlayerController Instance;

    public int typeBull;
    public int realLevelBull;
    public bool super;
    public bool isFireSheildStart;
    public ShipSaveInfo shipSaveInfo;
    public LayerMask maskCheck;
    public float minDropBonusDuration = 4f;

    public float fireRate = 0.2f;
    public float subFireRate = 0.6f;
    public float shieldFireRate = 1.5f;
    public float bulletSpeed = 20f;
    public Sprite sprRocket;

    int _levelBull;
    Player player;
    Transform mTransform;
    Vector3 lastTouch;
    bool dragging;
    bool reviving;
    float fireTime, subFireTime, shieldFireTime;

    /// <summary>
    /// realLevelBull keeps the highest level reached, so a ship with a higher limit gets it back.
    /// </summary>
    public int levelBull
    {
        get { return _levelBull; }
        set
        {
            _levelBull = value;
            if (value > realLevelBull)
            {
                realLevelBull = value;
            }
        }
    }

    public int maxPower
    {
        get { return shipSaveInfo.levelLimit.GetValue(); }
    }

    void Awake()
    {
        Instance = this;
        mTransform = transform;
        player = GetComponent<Player>();
    }

    void Update()
    {
        if (GameManager.gameState != GameState.PLAYING || reviving)
        {
            dragging = false;
            return;
        }
        Move();

        // Super power fires as level 13, one above the highest level limit.
        int lv = super ? 13 : levelBull;
        float dmg = shipSaveInfo.power.GetValue();
        if (typeBull == 4 || typeBull == 8)
        {
            // A laser deals per second what the bullets of the same level would.
            LaserDamage(dmg * (1 + lv / 3f) / fireRate * Time.deltaTime);
        }
        else if ((fireTime -= Time.deltaTime) <= 0f)
        {
            fireTime = fireRate;
            Fire(lv, dmg);
        }

        if (typeBull == 6 && (subFireTime -= Time.deltaTime) <= 0f)
        {
            subFireTime = subFireRate;
            FireSubBullets(lv, dmg / 2f);
        }
        else if (typeBull == 7 && !player.checkActive && !player.shieldItem.activeSelf && !player.shieldRebirth.activeSelf)
        {
            player.ActiveShield(Player.ShieldType.SHIP8);
        }
        else if (typeBull == 8)
        {
            if (!isFireSheildStart)
            {
                isFireSheildStart = true;
                shieldFireTime = 0f;
            }
            if ((shieldFireTime -= Time.deltaTime) <= 0f)
            {
                shieldFireTime = shieldFireRate;
                FireShield(lv);
            }
        }
    }

    /// <summary>
    /// The ship moves by the finger's world delta, kept inside the camera's view.
    /// </summary>
    void Move()
    {
        if (!Input.GetMouseButton(0))
        {
            dragging = false;
            return;
        }
        Camera cam = Camera.main;
        Vector3 touch = cam.ScreenToWorldPoint(Input.mousePosition);
        if (dragging)
        {
            Vector3 pos = mTransform.position + touch - lastTouch;
            Vector3 center = cam.transform.position;
            float h = cam.orthographicSize;
            float w = h * cam.aspect;
            mTransform.position = new Vector3(Mathf.Clamp(pos.x, center.x - w, center.x + w), Mathf.Clamp(pos.y, center.y - h, center.y + h), 0f);
        }
        lastTouch = touch;
        dragging = true;
    }

    /// <summary>
    /// One more shot every three levels: ships 1 and 7 fan out wider with the level, ship 3 aims,
    /// ship 5 fires homing rockets, the others fire parallel rows.
    /// </summary>
    void Fire(int lv, float dmg)
    {
        int count = 1 + lv / 3;
        Transform target = typeBull == 3 || typeBull == 5 ? FindTarget() : null;
        for (int i = 0; i < count; i++)
        {
            float k = i - (count - 1) / 2f;
            if (typeBull == 1 || typeBull == 7)
            {
                Spawn(Vector3.zero, k * (4f + lv)).setBull(typeBull, player.indexSkin, 0, dmg, bulletSpeed, null, typeBull, lv);
            }
            else if (typeBull == 5)
            {
                Spawn(new Vector3(k * 0.35f, 0f, 0f), 0f).setBulletRocket(sprRocket, dmg, bulletSpeed, target);
            }
            else
            {
                Spawn(new Vector3(k * 0.3f, 0f, 0f), 0f).setBull(typeBull, player.indexSkin, 0, dmg, bulletSpeed, target, typeBull, lv);
            }
        }
    }

    /// <summary>
    /// Ship 6's sub-bullets leave from both wings toward the nearest target; two more from level 7.
    /// </summary>
    void FireSubBullets(int lv, float dmg)
    {
        Transform target = FindTarget();
        int count = 2 * (1 + lv / 7);
        for (int i = 0; i < count; i++)
        {
            float x = (i % 2 == 0 ? -1f : 1f) * (0.5f + 0.2f * (i / 2));
            Spawn(new Vector3(x, -0.2f, 0f), 0f).setBullet(dmg, bulletSpeed, target);
        }
    }

    /// <summary>
    /// Ship 8 fires shield shots that cancel boss bullets, one more every four levels.
    /// </summary>
    void FireShield(int lv)
    {
        int count = 1 + lv / 4;
        for (int i = 0; i < count; i++)
        {
            BullShield9 shield = PoolManager.Spawn<BullShield9>("BullShield9", mTransform.position + Vector3.up * 0.6f, Quaternion.Euler(0f, 0f, (i - (count - 1) / 2f) * 15f));
            shield.speed = bulletSpeed;
        }
    }

    BulletController Spawn(Vector3 offset, float angle)
    {
        return PoolManager.Spawn<BulletController>("BulletController", mTransform.position + Vector3.up * 0.6f + offset, Quaternion.Euler(0f, 0f, angle));
    }

    /// <summary>
    /// The nearest living enemy on screen, else the boss, else null.
    /// </summary>
    Transform FindTarget()
    {
        Transform best = GameplayControl.instance.mainBoss != null ? GameplayControl.instance.mainBoss.transform : null;
        float min = float.MaxValue;
        foreach (Enemy e in PoolManager.GetGroup(true, "Enemy_Active_Group").GetComponentsInChildren<Enemy>())
        {
            float d = Vector3.Distance(e.transform.position, mTransform.position);
            if (e.hp > 0 && e.transform.position.y < 6.5f && d < min)
            {
                min = d;
                best = e.transform;
            }
        }
        return best;
    }

    /// <summary>
    /// The same ray Player draws the laser along; the first enemy, stone or boss on it is hit.
    /// </summary>
    void LaserDamage(float dmg)
    {
        RaycastHit2D hit = Physics2D.Raycast(mTransform.position + Vector3.up / 2f, mTransform.up, 12.8f, maskCheck);
        if (hit.collider == null)
        {
            return;
        }
        Enemy enemy = hit.collider.GetComponent<Enemy>();
        Stone stone = hit.collider.GetComponent<Stone>();
        BossController boss = hit.collider.GetComponent<BossController>();
        if (enemy != null && enemy.hp > 0)
        {
            enemy.TakeDamage(dmg);
        }
        else if (stone != null && stone.hp > 0)
        {
            stone.TakeDamage(dmg);
        }
        else if (boss != null && boss.hp > 0)
        {
            boss.hp -= dmg;
        }
    }

    /// <summary>
    /// A shield absorbs the hit. Otherwise the ship blows up: a chosen heart or a spare endless
    /// life brings it back, campaign and boss mode offer the save-life popup while continues
    /// remain, and the rest ends the run with the lose popup.
    /// </summary>
    public void Death()
    {
        if (GameManager.gameState != GameState.PLAYING || player.shieldItem.activeSelf || player.shieldRebirth.activeSelf || player.shieldShip8.activeSelf)
        {
            return;
        }
        PoolManager.Spawn<ShipDieEffect>("ShipDieEffect", mTransform.position, Quaternion.identity);
        SlowMotion();
        GameplayControl gameplay = GameplayControl.instance;
        // The replay of the lose popup (PopupWin.Replay) restores this level, as after a win.
        GameManager.currentLevelTemp = GameManager.currentLevel;
        if (GameManager.isUsingHeart)
        {
            GameManager.isUsingHeart = false;
            DailyQuestControl.IncreaseQuestValue(IDDailyQuest.OTHER_USE_3_BOOSTERS, 1);
            AchievementControl.GetAchievementSaveInfo(LanguageKey.msg_use_booster).completedValue++;
            Revive();
            return;
        }
        if (GameManager.currentGameMode == GameMode.ENDLESS)
        {
            gameplay.endlessModeLife--;
            if (gameplay.endlessModeLife > 0)
            {
                Revive();
                return;
            }
            // NextWave already raised endlessHighestWave; the run's time is kept beside it.
            if (gameplay.time > GameManager.dataSave.endlessTime.GetValue())
            {
                GameManager.dataSave.endlessTime = new SafeInt(gameplay.time);
            }
            GameManager.SaveData();
            GameManager.gameState = GameState.LOSE_POPUP;
        }
        else
        {
            GameManager.gameState = gameplay.continuePlayLevel < GameManager.maxcontinuePlayLevel ? GameState.SAVE_LIFE : GameState.LOSE_POPUP;
        }
        if (GameManager.gameState == GameState.LOSE_POPUP)
        {
            gameplay.CancelAllInvokeMethod();
        }
        gameObject.SetActive(false);
        gameplay.gameplayPopupControl.ShowPopup();
    }

    /// <summary>
    /// Brings the ship back from below the screen under the rebirth shield, as SUAdmob.ResumeGame
    /// does, while the game goes on.
    /// </summary>
    void Revive()
    {
        reviving = true;
        mTransform.position = new Vector3(0f, -10f, 0f);
        player.checkActive = false;
        player.ActiveShield(Player.ShieldType.REBIRTH);
        mTransform.DOMove(new Vector3(0f, -4f, 0f), 2f).SetDelay(1f).SetUpdate(true).OnComplete(() => { reviving = false; });
    }

    /// <summary>
    /// Time drops to 0.3 and eases back to 1 over a real second; others stop it by the id.
    /// </summary>
    void SlowMotion()
    {
        DOTween.Kill("slowmotion");
        Time.timeScale = 0.3f;
        DOTween.To(() => Time.timeScale, x => Time.timeScale = x, 1f, 1f).SetUpdate(true).SetId("slowmotion");
    }

    public void StopSlowMotionEffect()
    {
        DOTween.Kill("slowmotion");
        Time.timeScale = 1f;
    }
}
