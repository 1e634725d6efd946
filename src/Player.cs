/*
 * Drives the player's ship. It swaps the Spine skeleton and the weapon objects when the ship type
 * changes, runs timed shields and an eight-second super-power window, and each frame aims and
 * sizes the type-4 laser or spawns boss hit effects for type 8. It shares state with
 * PlayerController through playerCtrl (typeBull, levelBull, maxPower, super), which Update reads
 * every frame. ActiveShield hides the previous shield before showing a new one and keeps one
 * countdown coroutine in deactiveShieldCrt. Awake sets the static Instance. UseItemShield and
 * UseItemMissile also record quest and achievement progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Spine.Unity;
using DG.Tweening;

public class Player : MonoBehaviour
{
    /// <summary>
    /// The shield that is showing; NOONE means no shield.
    /// </summary>
    public enum ShieldType { NOONE, SHIP8, ITEM, REBIRTH };

    public SkeletonAnimation shipAnimation;
    SkeletonRenderer skeletonRenderer;

    public LineRenderer lazer4;
    public GameObject lazer4HitEffect;
    public GameObject lazer8Hitffect;
    public ParticleSystem laze4Electric;

    public GameObject lazer8;
    public BulletController bullLazer8;

    public PlayerController playerCtrl;
    public static Player Instance;
    Transform mTransform;
    SpriteRenderer shipRender;
    public int indexSkin = 0;

    [Header("USE ITEM")]
    public GameObject useItemGroup;
    public GameObject btUseItemShield;
    public GameObject btUseItemMissile;
    public ParticleSystem changeShipEffect;
    public GameObject shipWings;
    public bool checkActive = false;
    public GameObject shieldShip8;
    public GameObject shieldItem;
    public GameObject shieldRebirth;
    public TextMesh tShieldPercent;
    private bool safeLife = false;
    /// <summary>
    /// Tells DeactiveShield which shield object to hide; DeactiveShield sets it back to NOONE.
    /// </summary>
    ShieldType currentShieldType = ShieldType.NOONE;
    /// <summary>
    /// Handle to the running countdown, kept so that ActiveShield can stop it before it starts
    /// another.
    /// </summary>
    IEnumerator deactiveShieldCrt = null;

    /// <summary>
    /// Texture scroll offset for the type-4 beam; Update lowers it every frame while that ship is
    /// active.
    /// </summary>
    float laze4Offset;
    /// <summary>
    /// Seconds of super power left; Update counts it down only while the game state is PLAYING.
    /// </summary>
    public float superPowerTime;
    int currentBullLevel = 1;
    void Awake()
    {
        // The lazer8 object must carry a BulletController.
        bullLazer8 = lazer8.GetComponent<BulletController>();
        Instance = this;
        mTransform = transform;
        playerCtrl = GetComponent<PlayerController>();
        shipRender = GetComponent<SpriteRenderer>();
        skeletonRenderer = shipAnimation.gameObject.GetComponent<SkeletonRenderer>();
    }

    /// <summary>
    /// Assigns the new skeleton asset, then clears the atlas and skeleton data held by the
    /// renderer's asset so that Initialize(true) rebuilds the skeleton from freshly loaded data.
    /// </summary>
    public void ChangeDataAsset(SkeletonDataAsset skeleton)
    {
        shipAnimation.skeletonDataAsset = skeleton;
        if (skeletonRenderer.skeletonDataAsset != null)
        {
            for (int i = 0; i < skeletonRenderer.skeletonDataAsset.atlasAssets.Length; i++)
            {
                skeletonRenderer.skeletonDataAsset.atlasAssets[i].Clear();
            }
            skeletonRenderer.skeletonDataAsset.Clear();
        }
        skeletonRenderer.Initialize(true);
    }


    void Start()
    {
    }

    /// <summary>
    /// Adds lv and caps the result at maxPower. With level 5, lv 3 and maxPower 6, the level
    /// becomes 6. No lower bound is applied.
    /// </summary>
    public void LevelBullUp(int lv)
    {
        int newLevelBull = playerCtrl.levelBull + lv;
        if (newLevelBull > playerCtrl.maxPower)
        {
            playerCtrl.levelBull = playerCtrl.maxPower;
        }
        else
        {
            playerCtrl.levelBull = newLevelBull;
        }
    }

    public void ChangePlayer(int type)
    {
        changeShipEffect.Play();
        playerCtrl.typeBull = type;

        // type indexes listShipInfo and indexSkin picks the skin; a null skin leaves the current
        // skeleton in place.
        SkeletonDataAsset skinAsset = GameDefine.instance.listShipInfo[type].listSkinSpineDataAsset[indexSkin];
        if (skinAsset != null)
        {
            ChangeDataAsset(skinAsset);
        }

        // The type-4 beam is visible only on ship type 4, and lazer8 only on type 8.
        if (type == 4)
        {
            lazer4.gameObject.SetActive(true);
        }
        else
        {
            lazer4.gameObject.SetActive(false);
        }

        if (type == 8)
        {
            lazer8.SetActive(true);
        }
        else
        {
            lazer8.SetActive(false);
            // Leaving type 8 also clears isFireSheildStart.
            playerCtrl.isFireSheildStart = false;
        }
        playerCtrl.shipSaveInfo = GameManager.GetShipSaveInfo(type, indexSkin);

        // When the SHIP8 shield object is visible on any type other than 7, DeactiveShield hides
        // whichever shield currentShieldType records and clears safeLife.
        if (type != 7) { if (shieldShip8.activeInHierarchy) { DeactiveShield(); } }

        Debug.Log("Max Power : " + playerCtrl.maxPower);
        // The level is clamped to the new ship's maxPower. It is raised back toward realLevelBull,
        // up to the cap, when it is below both.
        if (playerCtrl.levelBull > playerCtrl.maxPower) { playerCtrl.levelBull = playerCtrl.maxPower; }
        else if (playerCtrl.levelBull < playerCtrl.maxPower && playerCtrl.levelBull < playerCtrl.realLevelBull) { playerCtrl.levelBull = Mathf.Min(playerCtrl.realLevelBull, playerCtrl.maxPower); }
    }

    public void ActiveShield(ShieldType type)
    {
        // While checkActive is set, a SHIP8 request does nothing and the current shield stays.
        // Check() clears the flag 14 to 21 seconds later, because Random.Range with ints excludes
        // the upper bound.
        if (type == ShieldType.SHIP8 && checkActive) { return; }
        // A new shield first stops the running countdown, so two countdowns never run at once;
        // switching to a different shield type also hides the current shield.
        if (deactiveShieldCrt != null) { StopCoroutine(deactiveShieldCrt); tShieldPercent.gameObject.SetActive(false); }
        if (type != currentShieldType) { DeactiveShield(); }
        currentShieldType = type;
        // Durations are 8 seconds for ITEM, 4 for REBIRTH and 6 for SHIP8. The same coroutine
        // hides the object when time runs out.
        switch (type)
        {
            case ShieldType.ITEM:
                {
                    shieldItem.SetActive(true);

                    deactiveShieldCrt = DeactiveShieldCoroutine(shieldItem, 8f);
                    StartCoroutine(deactiveShieldCrt);
                }
                break;
            case ShieldType.REBIRTH:
                {
                    shieldRebirth.SetActive(true);

                    deactiveShieldCrt = DeactiveShieldCoroutine(shieldRebirth, 4f);
                    StartCoroutine(deactiveShieldCrt);
                }
                break;
            case ShieldType.SHIP8:
                {
                    shieldShip8.SetActive(true);

                    deactiveShieldCrt = DeactiveShieldCoroutine(shieldShip8, 6f);
                    StartCoroutine(deactiveShieldCrt);

                    Invoke("Check", UnityEngine.Random.Range(14, 22));
                    checkActive = true;
                }
                break;
        }
        // safeLife stays true until DeactiveShield runs. The countdown ending only hides the
        // shield object.
        safeLife = true;
    }

    void Check()
    {
        checkActive = false;
    }

    /// <summary>
    /// Shows the share of time left as a rounded percent. With time 8 and t 2, the label reads 25%.
    /// Because it uses Time.deltaTime, a changed timeScale stretches or shrinks the countdown.
    /// </summary>
    IEnumerator DeactiveShieldCoroutine(GameObject shieldObj, float time)
    {
        float t = time;
        tShieldPercent.gameObject.SetActive(true);
        while (t > 0)
        {
            t -= Time.deltaTime;
            tShieldPercent.text = Mathf.Round((t / time) * 100) + "%";
            yield return null;
        }
        tShieldPercent.gameObject.SetActive(false);
        shieldObj.SetActive(false);
    }

    /// <summary>
    /// Hides only the object that matches currentShieldType. It does not stop the countdown
    /// coroutine.
    /// </summary>
    private void DeactiveShield()
    {
        switch (currentShieldType)
        {
            case ShieldType.ITEM:
                shieldItem.SetActive(false);
                break;
            case ShieldType.REBIRTH:
                shieldRebirth.SetActive(false);
                break;
            case ShieldType.SHIP8:
                shieldShip8.SetActive(false);
                break;
        }
        currentShieldType = ShieldType.NOONE;
        safeLife = false;
    }

    /// <summary>
    /// Calling this again resets the timer to 8 seconds instead of adding to it.
    /// </summary>
    public void SuperPower()
    {
        changeShipEffect.Play();
        shipWings.SetActive(true);
        playerCtrl.super = true;
        superPowerTime = 8f;
    }

    private void StopSuperPower()
    {
        shipWings.SetActive(false);
        playerCtrl.super = false;
    }

    void Update()
    {
        if (superPowerTime > 0 && GameManager.gameState == GameState.PLAYING)
        {
            superPowerTime -= Time.deltaTime;
            // Once the timer reaches zero, the outer check fails, so StopSuperPower runs only once
            // per activation.
            if (superPowerTime <= 0)
            {
                StopSuperPower();
            }
        }

        if (playerCtrl.typeBull == 4)
        {
            // Scroll speed grows with level. At level 3 the offset falls by 2 units per second.
            // Wrapping at -100 keeps the value bounded.
            laze4Offset -= Time.deltaTime * (playerCtrl.levelBull + 1) / 2f;
            if (laze4Offset < -100)
            {
                laze4Offset = 0;
            }
            ParticleSystem.ShapeModule shape = laze4Electric.shape;
            // The ray starts half a unit above the ship, runs 12.8 units along the ship's up axis
            // and only tests the maskCheck layers.
            RaycastHit2D hit = Physics2D.Raycast(mTransform.position + Vector3.up / 2f, mTransform.up, 12.8f, playerCtrl.maskCheck);
            if (hit.collider != null)
            {
                // On a hit, the electric particles are centred between the ship and the hit point,
                // and the shape's z scale spans the gap minus 0.3.
                laze4Electric.transform.position = new Vector3(mTransform.position.x, (hit.point.y + mTransform.position.y) / 2f, 0);
                shape.scale = new Vector3(1, 1, hit.point.y - mTransform.position.y - 0.3f);
                lazer4.SetPosition(1, new Vector3(hit.point.x, hit.point.y, 0));

                lazer4HitEffect.transform.position = new Vector3(hit.point.x, hit.point.y - 0.24f, 0);
            }
            else
            {
                // With no hit, the beam ends at a fixed y of 12 and the effects sit at fixed
                // heights.
                laze4Electric.transform.position = new Vector3(mTransform.position.x, mTransform.position.y + 5, 0);
                lazer4.SetPosition(1, new Vector3(mTransform.position.x, 12, 0));
                shape.scale = new Vector3(1, 1, 10);
                lazer4HitEffect.transform.position = new Vector3(mTransform.position.x, 10, 0);
            }
            lazer4.SetPosition(0, mTransform.position);
            // Sizes follow levelBull, and super counts as level 13. At level 5 the beam width is
            // 0.4 + 5 × 0.04 = 0.6; in super mode it is 0.92.
            laze4Electric.transform.localScale = new Vector3(0.2f + (playerCtrl.super ? 13 : playerCtrl.levelBull) * 0.017f, 1, 1);
            lazer4HitEffect.transform.localScale = new Vector3(0.2f + ((playerCtrl.super ? 13 : playerCtrl.levelBull) / 13f), 1, 1);
            lazer4.startWidth = 0.4f + (playerCtrl.super ? 13 : playerCtrl.levelBull) * 0.04f;
            lazer4.endWidth = 0.4f + (playerCtrl.super ? 13 : playerCtrl.levelBull) * 0.04f;
            lazer4.useWorldSpace = true;

            lazer4.material.SetTextureOffset("_MainTex", new Vector2(laze4Offset, 0));
        }
        else if (playerCtrl.typeBull == 8)
        {
            // Ship type 8 only spawns a visual effect here, once per frame while the ray touches
            // an object tagged Boss.
            RaycastHit2D hit = Physics2D.Raycast(mTransform.position + Vector3.up / 2f, mTransform.up, 12.8f, playerCtrl.maskCheck);
            if (hit.collider != null)
            {
                if (hit.transform.tag == "Boss")
                {
                    // The effect is jittered by ±0.2 in x and by -0.2 to 0.9 in y around the hit
                    // point.
                    PoolManager.Spawn<HitBossEffect>("HitBossEffect", new Vector3(hit.point.x + UnityEngine.Random.Range(-0.2f, 0.2f), hit.point.y + UnityEngine.Random.Range(-0.2f, 0.9f)), Quaternion.Euler(0f, 0f, 0f), null);
                }
            }
        }
    }


    public void SetLevelLaze(Vector3 target, Collider2D col)
    {
    }

    /// <summary>
    /// Touching a boss or a boss bullet calls Death only while the game is PLAYING. The shield
    /// state is not checked here.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("BossBull") || col.CompareTag("Boss"))
        {
            if (GameManager.gameState == GameState.PLAYING)
            {
                playerCtrl.Death();
            }
        }
    }

    public void UseItemShield()
    {
        DailyQuestControl.IncreaseQuestValue(IDDailyQuest.OTHER_USE_3_BOOSTERS, 1);
        AchievementControl.GetAchievementSaveInfo(LanguageKey.msg_use_booster).completedValue++;
        // Clears the GameManager flag and hides the button before starting the 8-second ITEM
        // shield.
        GameManager.isUsingShield = false;
        btUseItemShield.SetActive(false);
        ActiveShield(ShieldType.ITEM);
    }

    public void UseItemMissile()
    {
        DailyQuestControl.IncreaseQuestValue(IDDailyQuest.OTHER_USE_3_BOOSTERS, 1);
        AchievementControl.GetAchievementSaveInfo(LanguageKey.msg_use_booster).completedValue++;
        // Ends the "slowmotion" tween and restores normal time before the enemies are cleared.
        DOTween.Kill("slowmotion");
        Time.timeScale = 1f;
        GameManager.isUsingMissile = false;
        btUseItemMissile.SetActive(false);

        GameObject enemyGroup = PoolManager.GetGroup(true, typeof(Enemy) + "_Active_Group");
        List<Enemy> enemyList = new List<Enemy>();
        // Passing true also collects inactive enemies under the pooled active-enemy group, and
        // Destroy2(true) is then called on each one.
        enemyGroup.GetComponentsInChildren<Enemy>(true, enemyList);

        foreach (var enemy in enemyList)
        {
            enemy.Destroy2(true);
        }

        // The integer Range gives 5 to 9 effects, placed at whole-number positions with x from -5
        // to 4 and y from -10 to 9.
        int effectCount = UnityEngine.Random.Range(5, 10);
        for (int i = 0; i < effectCount; i++)
        {
            PoolManager.Spawn<EnemyClearEffect>("EnemyClearEffect", new Vector3(UnityEngine.Random.Range(-5,5), UnityEngine.Random.Range(-10, 10)), Quaternion.Euler(0f, 0f, 0f), null);
        }
    }
}
