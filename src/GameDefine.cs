/*
 * Holds the settings, sprites, prefabs and scene objects that other code reads through the static
 * instance, which Awake sets. MainScene.Load creates it first, fills the settings from
 * Inspector/GameDefine, and sets the sprite lists, prefabs and scene objects while it builds the
 * game.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene object holding the game's settings and shared objects; the scene sets every field.
/// </summary>
public class GameDefine : MonoBehaviour
{
    public static GameDefine instance;

    void Awake()
    {
        instance = this;
    }

    [Header("Settings")]
    public string password;
    public string fanpageUrl;
    /// <summary>
    /// Read from the JSON; MainScene then gives each ship its skin, bullet and sub-bullet sprites
    /// and its Spine assets.
    /// </summary>
    public List<ShipInfo> listShipInfo;
    public List<DailyQuestSaveModule> listAllDailyQuestModule;

    [Header("Sprites")]
    public Sprite sprCoin;
    public Sprite sprCrystal;
    public Sprite sprChestNormal;
    public Sprite sprChestEpic;
    public Sprite removeAdsIcon;
    /// <summary>
    /// Six sprites, item0 to item5, indexed by ItemType.
    /// </summary>
    public List<Sprite> listItemsSpr;
    public Sprite sprItemBgDontHave;
    public Sprite sprItemBgNotUse;
    public Sprite sprItemBgUsed;
    public Sprite sprSmallSpaceShipBg;
    public Sprite sprSmallSpaceShipBgChoosing;
    /// <summary>
    /// Eleven sprites, bonus0 to bonus10, copied as an array into BonusController.
    /// </summary>
    public List<Sprite> listBonusSprites;
    public Sprite bonusEffectNormal;
    public Sprite bonusEffectPower;
    public Sprite defaultBossBulletSpr;
    public Material levelLineMaterial;

    [Header("Prefabs")]
    public List<GameObject> listBossPrefap;
    public GameObject enemy10GunPrefap;
    public GameObject bossDieEffectPrefap;

    [Header("Scene objects")]
    public Transform bossStartPoint;
    public Image bossHpBar;
    public Image bossHpBar2;
    public Image bossHpBarValue;
    public Image bossHpBarValue2;
    public GameObject topBar;
    public GameObject gameplayPauseButton;
}
