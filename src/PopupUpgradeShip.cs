/*
 * Drives a ship upgrade screen. A row of small buttons picks one of the ships, and the chosen id
 * goes through currentShipId's setter, which reloads that ship's saved state, its unlock prices
 * and the look of the three action buttons. Upgrades raise a ship's bullet level limit from 9
 * toward 12, or its power from 10 toward 17. Each step costs coins from the ship's price lists and
 * needs a minimum reached level from the condition tables. A purchase changes
 * GameManager.dataSave, writes the ship's save record and calls GameManager.SaveData, then the
 * button states are refreshed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using DG.Tweening;
using Spine.Unity;

public class PopupUpgradeShip : MonoBehaviour
{
    public Text tLimit;
    public Text tPower;
    public Text tUpgrade1;
    public Text tUpgrade2;

	public SkeletonGraphic shipAnimation;
    private SkeletonRenderer skeletonRenderer;

    public List<Button> listShipSmallButton;
    public Image shipIcon;
	public Text tShipName;
    public Text tBuyByCoin;
	public Text tBuyByInApp;
    private int _currentShipId;
	private ShipSaveInfo shipSaveInfo;

    public GameObject locked;
    public GameObject unlocked;

    public Image iLevelLimitValue;
    public Image iPowerValue;

    public Text tUpgradeLevelLimitPrice;
    public Text tUpgradePowerPrice;
    private int _levelLimit;
    public Text tUnlockPrice;
    public Text tUnlockPriceAlpha;
    public Image iUnlockPriceIcon;

    public Button bUpgradePower;
    public Button bUpgradeLevelLimit;
    public Button bUnlock;

    private int _power;
    public int currentShipSkin;

	/// <summary>
	/// Full white keeps a button sprite as drawn; the lock colour dims it and half fades it to mark
	/// an action that cannot be taken now.
	/// </summary>
	Color buttonColorNormal = new Color(1f, 1f, 1f, 1f);
	Color buttonColorLock = new Color(0.5f, 0.6f, 0.5f, 0.5f);

	/// <summary>
	/// Minimum levelMax for each level limit step, three entries per ship, read at currentShipId *
	/// 3 + (levelLimit - 9). For example, ship 2 at limit 10 reads index 7, which is 8. The 27
	/// entries cover ship ids 0 to 8.
	/// </summary>
	private int[] conditionLimit = new int[] {1, 6 , 11, 2 , 7 ,12, 3  ,8 ,13 ,5 ,10 ,15 ,14 ,19 ,24 ,23 ,29 ,35 ,30 ,37 ,44,38,45,52,44,54,64};
	/// <summary>
	/// Minimum levelMax for each power step, seven entries per ship, read at currentShipId * 7 +
	/// (power - 10). For example, ship 1 at power 12 reads index 9, which is 7. The 63 entries
	/// cover ship ids 0 to 8.
	/// </summary>
	private int[] conditionPower = new int[] {0,3,6,9,12,15,18,1,4,7,10,13,16,19,
												 2,5,8,11,14,17,21,5,9,13,17,21,25,29,13,17,21,25,29,33,37,22,27,32,37,42,47,52,
												 29,34,39,44,49,54,59,36,41,46,51,56,61,66,43,48,53,58,63,68,73
											    };
	/// <summary>
	/// Reached level needed before ships 3 to 8 can be bought, read at currentShipId - 3; ships 0
	/// to 2 have no level requirement.
	/// </summary>
	private int[] unlockLevel = new int[] { 4, 12, 20, 28, 35, 42 };

    /// <summary>
    /// Assigning the id to itself runs its setter, so the screen is rebuilt from current save data
    /// each time the popup opens.
    /// </summary>
    private void OnEnable()
    {		
		InitText();
		currentShipId = _currentShipId;
    }

	void InitText()
	{
		tLimit.text = LanguageManager.GetText(LanguageKey.btn_limit_lv);
		tPower.text = LanguageManager.GetText (LanguageKey.title_power);
	}

    /// <summary>
    /// Bullet level limit shown in the bar, with 12 as the top; the fill is value / 12, so 10 fills
    /// about 0.83.
    /// </summary>
    public int levelLimit
    {
        get
        {
            return _levelLimit;
        }
        set
        {
            // An equal value does nothing, so the price is not refreshed here when the value is
            // unchanged; InitShipInfo sets the price again itself.
            if (value != _levelLimit)
            {
                if (value <= 12)
                {
                    _levelLimit = value;
                    iLevelLimitValue.fillAmount =value/12f;
                    if (value < 12)
                    {
                        // The price list starts at limit 9, so after a raise to 10 the label shows
                        // bulletLevelPrice[1]. The getter is read after _levelLimit is assigned,
                        // so it already holds the new value.
                        coinUpgradeBulletLevel = GameDefine.instance.listShipInfo[currentShipId].bulletLevelPrice[levelLimit - 9];						
                    }
                    else
                    {
                        tUpgradeLevelLimitPrice.text = LanguageManager.GetText(LanguageKey.title_max);
                    }
                }
                else
                {
                    // Values above 12 are not stored; only the price label switches to the max
                    // text.
                    tUpgradeLevelLimitPrice.text = LanguageManager.GetText(LanguageKey.title_max);
                }
            }
        }
    }

    /// <summary>
    /// Power level shown in the bar, with 17 as the top; the fill is value / 17.
    /// </summary>
    public int power
    {
        get
        {
            return _power;
        }
        set
        {
            if (value != _power)
            {
                if (value <= 17)
                {
                    _power = value;
                    iPowerValue.fillAmount =value/17f;
                    if (value < 17)
                    {
                        // Power prices start at level 10, so power 12 shows powerLevelPrice[2].
                        coinUpgradePower = GameDefine.instance.listShipInfo[currentShipId].powerLevelPrice[power - 10];
                    }
                    else
                    {
                        tUpgradePowerPrice.text = LanguageManager.GetText(LanguageKey.title_max);
                    }
                }
                else
                {
                    // Values above 17 are rejected, but the price label still switches to the max
                    // text.
                    tUpgradePowerPrice.text = LanguageManager.GetText(LanguageKey.title_max);
                }
            }
        }
    }
    int _coinUnlock;
    int _crystalUnlock;
    /// <summary>
    /// A positive price is written to the shared unlock label with the coin icon, sized through
    /// GameManager.SetNativeSize. Zero or a negative price is stored but leaves the label as it
    /// was.
    /// </summary>
    int coinUnlock
    {
        get
        {
            return _coinUnlock;
        }
        set
        {
            _coinUnlock = value;
            if (value > 0)
            {
                tUnlockPrice.text = value.ToString();
                tUnlockPriceAlpha.text = string.Empty;
                iUnlockPriceIcon.sprite = GameDefine.instance.sprCoin;
                GameManager.SetNativeSize(iUnlockPriceIcon, 72, -1);
            }
        }
    }
    /// <summary>
    /// Uses the same label and icon as coinUnlock, so whichever positive price is set last is the
    /// one displayed.
    /// </summary>
    int crystalUnlock
    {
        get
        {
            return _crystalUnlock;
        }
        set
        {
            _crystalUnlock = value;
            if (value > 0)
            {
                tUnlockPrice.text = value.ToString();
                tUnlockPriceAlpha.text = string.Empty;
                iUnlockPriceIcon.sprite = GameDefine.instance.sprCrystal;
                GameManager.SetNativeSize(iUnlockPriceIcon, 72, -1);
            }
        }
    }
    int _coinUpgradeBulletLevel;
    int coinUpgradeBulletLevel
    {
        get
        {
            return _coinUpgradeBulletLevel;
        }
        set
        {
            _coinUpgradeBulletLevel = value;
            tUpgradeLevelLimitPrice.text = value.ToString();
        }
    }
    int _coinUpgradePower;
    int coinUpgradePower
    {
        get
        {
            return _coinUpgradePower;
        }
        set
        {
            _coinUpgradePower = value;
            tUpgradePowerPrice.text = value.ToString();
        }
    }

    /// <summary>
    /// The setter restores the normal background on the previously selected small button before
    /// storing the new id, then highlights the new one.
    /// </summary>
    public int currentShipId
    {
        get
        {
            return _currentShipId;
        }
        set
        {
            listShipSmallButton[_currentShipId].image.sprite = GameDefine.instance.sprSmallSpaceShipBg;
            _currentShipId = value;
            listShipSmallButton[value].image.sprite = GameDefine.instance.sprSmallSpaceShipBgChoosing;
			// InitShipInfo has to run first, because the three status methods read the power,
			// levelLimit and unlock prices it loads for the new ship.
			InitShipInfo();
            InitButtonUnlockStatus();
            InitButtonUpgradePowerStatus();
            InitButtonUpgradeLevelLimitStatus();
			tShipName.text = GameDefine.instance.listShipInfo[currentShipId].shipName;
        }
    }

    /// <summary>
    /// Loads the Spine asset for the current skin, then reads the ship's save record and shows
    /// either the locked or the unlocked panel according to its isUnlocked flag.
    /// </summary>
    void InitShipInfo()
    {		
		ChangeDataAsset(GameDefine.instance.listShipInfo[currentShipId].listSkinSpineDataAsset[currentShipSkin]);
		shipSaveInfo = GameManager.GetShipSaveInfo(currentShipId, currentShipSkin);

        if (shipSaveInfo.isUnlocked.GetValue() == 1)
        {
            locked.SetActive(false);
            unlocked.SetActive(true);
        }
        else
        {
            locked.SetActive(true);
            unlocked.SetActive(false);
        }

        power = shipSaveInfo.power.GetValue();
        levelLimit = shipSaveInfo.levelLimit.GetValue();

        // Crystal is assigned after coin, so when both prices are positive the label shows the
        // crystal price.
        coinUnlock = GameDefine.instance.listShipInfo[currentShipId].unLockPrice;
        crystalUnlock = GameDefine.instance.listShipInfo[currentShipId].unlockCrystalPrice;

        // These lookups repeat the ones in the setters because the setters skip a value equal to
        // the previous ship's. The bounds checks leave the label alone once the level is past the
        // end of the price list.
        if (levelLimit-9 < GameDefine.instance.listShipInfo[currentShipId].bulletLevelPrice.Count)
        {
            coinUpgradeBulletLevel = GameDefine.instance.listShipInfo[currentShipId].bulletLevelPrice[levelLimit-9];
        }

        if (GameDefine.instance.listShipInfo[currentShipId].powerLevelPrice.Count > power - 10)
        {
            coinUpgradePower = GameDefine.instance.listShipInfo[currentShipId].powerLevelPrice[power - 10];
        }

        // For ships 3 and up whose required level has not been reached, the requirement message
        // replaces the price written above.
        if (currentShipId >= 3)
        {
            int level = unlockLevel[currentShipId - 3];
            if (level > GameManager.dataSave.levelMax.GetValue())
            {
                tUnlockPrice.text = LanguageManager.GetText(LanguageKey.msg_require_level).Replace("{0}", level.ToString());
                tUnlockPriceAlpha.text = string.Empty;
                return;
            }           
        }
    }
	/// <summary>
	/// Builds the ship buttons once and then selects ship 0.
	/// </summary>
	void Start ()
    {
        InitSmallButton();
    }

    void InitSmallButton()
    {
        
        for (int i = 0; i < listShipSmallButton.Count; i++)
        {
            // Copying the loop index gives each click handler its own ship id; capturing i
            // directly would give every handler the loop's final value.
            int id = i;

            // Each small button's first child image shows skin 0 of the ship with the same index,
            // so listShipSmallButton needs no more entries than listShipInfo.
            listShipSmallButton [i].transform.GetChild (0).GetComponent<Image> ().sprite = GameDefine.instance.listShipInfo [i].listSkinSprites [0];
            listShipSmallButton[i].onClick.AddListener(() => { SoundManager.instance.PlaySound(AudioClipType.CLICK); currentShipId = id; });
        }
        currentShipId = 0;
    }

    /// <summary>
    /// Runs the same checks as InitButtonUpgradeLevelLimitStatus, so pressing a dimmed button only
    /// plays the click and refreshes the labels.
    /// </summary>
    public void UpgradeLevelMLimit()
    {
        SoundManager.instance.PlaySound(AudioClipType.CLICK);
        if (levelLimit-9 < GameDefine.instance.listShipInfo[currentShipId].bulletLevelPrice.Count)
        {
            int coin = GameDefine.instance.listShipInfo[currentShipId].bulletLevelPrice[levelLimit-9];
			int condition =conditionLimit [currentShipId * 3 + (levelLimit - 9)];

            // All three must hold: enough reached level for this step, enough coins, and a limit
            // below 12. The quest and achievement counters move once per successful step.
            if ((GameManager.dataSave.levelMax.GetValue() >= condition) && (GameManager.dataSave.coin.GetValue() >= coin) && (levelLimit < 12))
            {
				DailyQuestControl.IncreaseQuestValue(IDDailyQuest.OTHER_UPGRADE_SPACESHIP_1_TIME, 1);
				AchievementControl.GetAchievementSaveInfo(LanguageKey.msg_upgrade).completedValue++;
                GameManager.dataSave.coin = new SafeInt(GameManager.dataSave.coin.GetValue()- coin);
                // The increment goes through the setter, which moves the bar and loads the next
                // step's price before the new limit is written to the ship's save record.
                levelLimit++;
                GameManager.GetShipSaveInfo(currentShipId, currentShipSkin).levelLimit = new SafeInt(levelLimit);
                SoundManager.instance.PlaySound(AudioClipType.UPGRADE);

                GameManager.SaveData();
            }
        }

        // The power button is refreshed too, since the coin total it compares against may have
        // dropped.
        InitButtonUpgradeLevelLimitStatus();
        InitButtonUpgradePowerStatus();
    }

    /// <summary>
    /// Mirrors the level limit upgrade for power, using the seven-per-ship conditionPower table and
    /// powerLevelPrice counted from level 10.
    /// </summary>
    public void UpgradePower()
    {
        SoundManager.instance.PlaySound(AudioClipType.CLICK);
        if (GameDefine.instance.listShipInfo[currentShipId].powerLevelPrice.Count > power - 10)
        {
            int price = GameDefine.instance.listShipInfo[currentShipId].powerLevelPrice[power - 10];	
			int condition =conditionPower[currentShipId * 7 + (power - 10)];

			if ((GameManager.dataSave.levelMax.GetValue() >= condition) && (GameManager.dataSave.coin.GetValue() >= price) && (power < 17))
            {
				DailyQuestControl.IncreaseQuestValue(IDDailyQuest.OTHER_UPGRADE_SPACESHIP_1_TIME, 1);
				AchievementControl.GetAchievementSaveInfo(LanguageKey.msg_upgrade).completedValue++;
                // The setter updates the bar and the next price before the coins are deducted and
                // the new power is saved.
                power++;
                GameManager.dataSave.coin = new SafeInt(GameManager.dataSave.coin.GetValue() - price);
                GameManager.GetShipSaveInfo(currentShipId, currentShipSkin).power = new SafeInt(power);
                SoundManager.instance.PlaySound(AudioClipType.UPGRADE);

                GameManager.SaveData();
            }
        }

        InitButtonUpgradePowerStatus();
        InitButtonUpgradeLevelLimitStatus();
    }

    /// <summary>
    /// Save records are laid out four per ship, so ship 2 with skin 1 is listShipSaveInfo[9]. An
    /// index past the list ends the call before any sound plays.
    /// </summary>
    public void Unlock()
    {
        if (currentShipId * 4 + currentShipSkin >= GameManager.dataSave.listShipSaveInfo.Count) return;
        SoundManager.instance.PlaySound(AudioClipType.CLICK);
        int level = currentShipId >= 3 ? unlockLevel[currentShipId - 3] : 0;
        if (GameManager.dataSave.levelMax.GetValue() >= level)
        {
            // Crystals are tried first; coins pay only when the crystal price is zero or the
            // player has too few crystals.
            if ((crystalUnlock > 0) && (GameManager.dataSave.crystal.GetValue() >=crystalUnlock))
            {
                GameManager.dataSave.crystal = new SafeInt(GameManager.dataSave.crystal.GetValue() - crystalUnlock);
                GameManager.dataSave.listShipSaveInfo[currentShipId*4+currentShipSkin].isUnlocked = new SafeInt(1);
                // InitShipInfo re-reads the record, so the unlocked panel replaces the locked one
                // at once.
                InitShipInfo();
                SoundManager.instance.PlaySound(AudioClipType.COIN);

                GameManager.SaveData();
            }
            else if ((coinUnlock > 0) && (coinUnlock <= GameManager.dataSave.coin.GetValue()))
            {
                GameManager.dataSave.coin = new SafeInt(GameManager.dataSave.coin.GetValue() - coinUnlock);
                GameManager.GetShipSaveInfo(currentShipId, currentShipSkin).isUnlocked = new SafeInt(1);
                InitShipInfo();
                SoundManager.instance.PlaySound(AudioClipType.COIN);

                GameManager.SaveData();
            }            
        }        
        InitButtonUnlockStatus();
        InitButtonUpgradePowerStatus();
        InitButtonUpgradeLevelLimitStatus();
    }

	//Changing skeleton image on shop screen
	public void ChangeDataAsset(SkeletonDataAsset skeleton)
    {
		// Assigning the asset alone does not rebuild the graphic; Initialize(true) makes the
		// skeleton reload from the new asset.
		shipAnimation.skeletonDataAsset = skeleton;
		shipAnimation.Initialize(true);
    }
    /// <summary>
    /// Sets the power button's tint and caption from the same tests that UpgradePower applies.
    /// </summary>
    void InitButtonUpgradePowerStatus()
    {
        if (GameDefine.instance.listShipInfo[currentShipId].powerLevelPrice.Count > power - 10)
        {
            int coin = GameDefine.instance.listShipInfo[currentShipId].powerLevelPrice[power - 10];
            int condition = conditionPower[currentShipId * 7 + (power - 10)];
            if ((GameManager.dataSave.levelMax.GetValue() >= condition) && (GameManager.dataSave.coin.GetValue() >= coin) && (power < 17))
            {
                bUpgradePower.image.color = buttonColorNormal;
				tUpgrade2.text = LanguageManager.GetText(LanguageKey.title_upgrade);
			}
            else
            {
                bUpgradePower.image.color = buttonColorLock;
                if (GameManager.dataSave.coin.GetValue() < coin)
				{
					tUpgrade2.text = LanguageManager.GetText (LanguageKey.msg_not_enough_gold_1);
				}
                // This test runs after the coin test, so when both fail the caption shows the
                // level requirement.
                if (GameManager.dataSave.levelMax.GetValue() < condition)
				{
					tUpgrade2.text = LanguageManager.GetText (LanguageKey.msg_require_level).Replace("{0}",condition.ToString());
				}
			}
		}
		else 
		{
			// Once power - 10 is past the end of the price list, the button stays dimmed with the
			// max caption.
			bUpgradePower.image.color = buttonColorLock;
			 tUpgrade2.text = LanguageManager.GetText (LanguageKey.title_max);
		}
    }

    /// <summary>
    /// Works like the power status method, but for the level limit button, using conditionLimit and
    /// bulletLevelPrice.
    /// </summary>
    void InitButtonUpgradeLevelLimitStatus()
    {
        if (levelLimit - 9 < GameDefine.instance.listShipInfo[currentShipId].bulletLevelPrice.Count)
        {
            int coin = GameDefine.instance.listShipInfo[currentShipId].bulletLevelPrice[levelLimit-9];
			int condition =conditionLimit [currentShipId * 3 + (levelLimit - 9)];
            if ((GameManager.dataSave.levelMax.GetValue() >= condition) && (GameManager.dataSave.coin.GetValue() >= coin) && (levelLimit<12))
            {
                bUpgradeLevelLimit.image.color = buttonColorNormal;
				tUpgrade1.text = LanguageManager.GetText(LanguageKey.title_upgrade);
			}
            else
            {                
                bUpgradeLevelLimit.image.color = buttonColorLock;
                if (GameManager.dataSave.coin.GetValue() < coin)
				{
					tUpgrade1.text = LanguageManager.GetText (LanguageKey.msg_not_enough_gold_1);
				}
                if (GameManager.dataSave.levelMax.GetValue() < condition)
				{
					tUpgrade1.text = LanguageManager.GetText (LanguageKey.msg_require_level).Replace("{0}",condition.ToString());
				}
			}
		}
		else 
		{
			bUpgradeLevelLimit.image.color = buttonColorLock;
			 tUpgrade1.text = LanguageManager.GetText (LanguageKey.title_max);
		}
    }

    /// <summary>
    /// Only ships 3 and up are handled here; for ships 0 to 2 the button tint and label keep what
    /// InitShipInfo and earlier calls set.
    /// </summary>
    void InitButtonUnlockStatus()
    {
        if (currentShipId >= 3)
        {
            int level = unlockLevel[currentShipId - 3];
            if (GameManager.dataSave.levelMax.GetValue() >= level)
            {
                // The price shown follows the same crystal-before-coin order as Unlock.
                if ((crystalUnlock > 0) && (GameManager.dataSave.crystal.GetValue() >= crystalUnlock))
                {
                    bUnlock.image.color = buttonColorNormal;
                    tUnlockPrice.text = crystalUnlock.ToString();
                    tUnlockPriceAlpha.text = string.Empty;
                }
                else if ((coinUnlock > 0) && (coinUnlock <= GameManager.dataSave.coin.GetValue()))
                {
                    tUnlockPrice.text = coinUnlock.ToString();
                    tUnlockPriceAlpha.text = string.Empty;
                    bUnlock.image.color = buttonColorNormal;
                }
                else
                {
                    bUnlock.image.color = buttonColorLock;
                    // When neither price is affordable, the label shows the shortfall message and
                    // the alpha text carries the price, the crystal price if there is one.
                    if (crystalUnlock > 0)
                    {
                        tUnlockPrice.text = LanguageManager.GetText(LanguageKey.msg_not_enough_crystal_1);
                        tUnlockPriceAlpha.text = crystalUnlock.ToString();
                    }
                    else
                    {
                        tUnlockPrice.text = LanguageManager.GetText(LanguageKey.msg_not_enough_gold_1);
                        tUnlockPriceAlpha.text = coinUnlock.ToString();
                    }
                }
            }
            else
            {
                bUnlock.image.color = buttonColorLock;
                // The line break puts the required level on its own line under the message.
                tUnlockPrice.text = LanguageManager.GetText(LanguageKey.msg_require_level).Replace("{0}","\n" + level.ToString());
                tUnlockPriceAlpha.text = string.Empty;
            }			
		} 
    }

    /// <summary>
    /// Stops at ship 8, the last id covered by unlockLevel and the condition tables.
    /// </summary>
    public void NextId()
    {
        if (currentShipId < 8)
        {
            currentShipId++;            
        }
    }

    public void BackId()
    {
        if (currentShipId > 0)
        {
            currentShipId--;           
        }
    }

}
