/*
 * Runs a falling pickup that the player collects to upgrade or swap ship, and chooses which pickup
 * should drop. A pooled instance gets its type through SetType, falls at a random speed each time
 * it is enabled, and goes back to the pool when it passes y = -10 or touches the player.
 * GetRandomType decides between the bullet item, a ship drop or no drop. Ship drops go through
 * RandomBonusManager, which weights each unlocked ship by a fixed table and shares the weight of
 * locked lower ships among the unlocked ones. Types 0–8 are ships, 9 is the bullet item and 10 the
 * super item.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BonusController : MonoBehaviour
{
	/// <summary>
	/// Ship indices are zero-based here, while RandomBonusManager works with one-based ids, so
	/// callers add or subtract 1 when passing between them.
	/// </summary>
	public const int SHIP_1_INDEX = 0;

	public const int SHIP_2_INDEX = 1;
    
    public const int SHIP_3_INDEX = 2;

    public const int SHIP_4_INDEX = 3;
    
    public const int SHIP_5_INDEX = 4;
    
    public const int SHIP_6_INDEX = 5;
    
    public const int SHIP_7_INDEX = 6;
    
    public const int SHIP_8_INDEX = 7;
    
    public const int SHIP_9_INDEX = 8;
    
    public const int BULLET_ITEM_INDEX = 9;
    
    public const int SUPER_ITEM_INDEX = 10;
    
	public int type;
	public Sprite[] sprites;
	private SpriteRenderer render;
	public float speed;
	private bool super;
	int totalShip;
	Transform mTransform;
	PlayerController mPlayerController;
	Player mPlayer;
	public float minDropDuration = 4f;
	
	public SpriteRenderer powerEffect;
	public SpriteRenderer shipEffect;
	float effectRot;
	
	void Awake ()
	{
		render = GetComponent<SpriteRenderer>();
		mTransform = transform;
		mPlayerController = PlayerController.Instance;
		mPlayer = Player.Instance;
	}
	
	void OnEnable ()
	{
		effectRot = 0;
		// Re-rolled on every enable, so a reused pickup falls at a new speed of 1 to 2 units per
		// second.
		speed = Random.Range(1f, 2f);
	}
	
	void Update ()
	{
		if (type == BULLET_ITEM_INDEX)
		{
			// Turns one degree per frame, so the spin rate follows the frame rate rather than
			// Time.deltaTime.
			effectRot++;
			powerEffect.transform.rotation = Quaternion.Euler (0f, 0f, effectRot);
		}
		mTransform.Translate(Vector3.down * Time.deltaTime * speed);
		// Keeps falling until it passes y = -10, then returns to the pool.
		if (mTransform.position.y > -10)
			return;
		PoolManager.Clear(this);
	}

	/// <summary>
	/// Returns a code for SetType: 20 means the bullet item, -1 means nothing should drop yet, and
	/// other values are zero-based ship indices. Level 0 always yields 20. In boss mode or at full
	/// bullet level, a ship is chosen once duration seconds have passed since the last ship spawn.
	/// Otherwise rolls of 40–99, 60 in 100, try for a ship, and the other 40 give 20.
	/// </summary>
	public static int GetRandomType (int typeBullet, int levelBullet, float duration)
	{
		bool isMaxPower = true;
		int maxPower = GameManager.GetShipSaveInfo(typeBullet, Player.Instance.indexSkin).levelLimit.GetValue();
		if (levelBullet < maxPower)
		{
			isMaxPower = false;
		}
		
		int newType = 0;
		if (GameManager.currentLevel == 0)
		{
			newType = 20;
		}
		else
		{	
			int value = Random.Range(0, 100);
			var unlockedShips = GetUnlockedShips();

			if (GameManager.currentGameMode == GameMode.BOSS || isMaxPower)
			{
				if (IsDropBonusTimePass(duration) == true)
				{
					var randomShipManager = new RandomBonusManager(unlockedShips);
					// typeBullet + 1 turns the current ship index into a one-based id so that ship
					// can be left out, and the - 1 turns the chosen id back into an index.
					return (int)randomShipManager.GetRandomShip(typeBullet + 1) - 1;
				}
				else{
					newType = -1;
				}
			}
			else if (value > 39)
			{
				if (IsDropBonusTimePass(duration) == true)
				{
					var randomShipManager = new RandomBonusManager(unlockedShips);
					return (int)randomShipManager.GetRandomShip(typeBullet + 1) - 1;
				}
				else
				{
					newType = -1;
				}
			}
			else
			{
				newType = 20;
			}
		}

		return newType;
	}

	public static bool IsDropBonusTimePass(float duration)
	{
		// Measured in real time, so time spent paused or in slow motion through timeScale still
		// counts toward the wait.
		return Time.realtimeSinceStartup - GameplayControl.instance.lastSpawnShipTime >= duration;
	}
	
	public void SetType(int typeBonus)
	{
		type = typeBonus;

		// Codes from 20 up are folded into the item range: 20 gives 11 - (20 - 18) = 9, the bullet
		// item.
		if (typeBonus >= 20)
		{
			type = 11 - (typeBonus - 18);
		}
		// type indexes listBonusSprites directly, so it must lie inside that array.
		render.sprite = GameDefine.instance.listBonusSprites[type];	
		
		powerEffect.sprite = GameDefine.instance.bonusEffectNormal;
		// Items hide the ship halo, and only the bullet item shows the rotating power glow. Ships
		// are drawn at 0.9 scale with the halo at 0.4.
		if (type == BULLET_ITEM_INDEX || type == SUPER_ITEM_INDEX)
		{
			shipEffect.gameObject.SetActive (false);

			if (type == BULLET_ITEM_INDEX)
			{
				powerEffect.sprite = GameDefine.instance.bonusEffectPower;
				powerEffect.gameObject.SetActive (true);
			}
			else
			{
				powerEffect.gameObject.SetActive (false);
			}
			transform.localScale = new Vector3(1f, 1f, 1f);
		}
		else
		{
			powerEffect.gameObject.SetActive (false);
			shipEffect.gameObject.SetActive (true);
			shipEffect.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
			transform.localScale = new Vector3(0.9f, 0.9f, 1f);
		}
		if (type == SUPER_ITEM_INDEX)
			super = true;
	}

	/// <summary>
	/// Builds a nine-entry 0/1 list indexed by ship index. The first three ships always count as
	/// unlocked, and ships 4–9 take their state from the save data for skin 0.
	/// </summary>
	public static List<int> GetUnlockedShips()
	{
		var unlockedShips = new List<int> ();
		unlockedShips.Add (1);
		unlockedShips.Add (1);
		unlockedShips.Add (1);
		for (int i = SHIP_4_INDEX; i <= SHIP_9_INDEX; i++)
		{
			var info = GameManager.GetShipSaveInfo(i, 0);
			if (info.isUnlocked.GetValue() == 1)
			{
				unlockedShips.Add(1);
			}
			else
			{
				unlockedShips.Add(0);
			}
		}
			
		return unlockedShips;
	}

	public void SuperPower()
	{
		super = true;
		// Rolls of 0–50 pass, so the bullet item comes up 51 times in 100.
		if (Random.Range(0, 100) <= 50)
			type = BULLET_ITEM_INDEX; 
		else
			type = SUPER_ITEM_INDEX;
		SetType(type);
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag != "Player")
			return;
		// A pickup that matches the current ship, or the bullet item, levels up the gun. A
		// different ship swaps the player's ship, and the super item triggers the player's super
		// power. Every case ends by returning the pickup to the pool.
		if (PlayerController.Instance.typeBull == type || type == BULLET_ITEM_INDEX)
		{
			Player.Instance.LevelBullUp(1);
			SoundManager.instance.PlaySound(AudioClipType.EAT_POWER);
		}
		else if (type != SUPER_ITEM_INDEX)
		{
            SoundManager.instance.PlaySound(AudioClipType.EAT_SUPER_POWER);
			Player.Instance.ChangePlayer(type);
		}
		if (type == SUPER_ITEM_INDEX)
		{
			Player.Instance.SuperPower();
            SoundManager.instance.PlaySound(AudioClipType.EAT_SUPER_POWER);
		}
		PoolManager.Clear(this);
	}
	

}

[System.Serializable]
public class BonusShipInfo
{
	public int id;
	public float percentBonus;
	public bool isOwned;
}

[System.Serializable]
public class ShipInfo
{
	public ShipType shipType;
	public List<Sprite> listSkinSprites;
	public List<Sprite> listSkinBulletSprites;
	public List<Sprite> listSubBulletSprites;
	public int unLockPrice;
	public List<int> bulletLevelPrice;
	public List<int> powerLevelPrice;
	public int unlockCrystalPrice;
	public List<Spine.Unity.SkeletonDataAsset> listSkinSpineDataAsset;
	public string shipName;
}

/// <summary>
/// Picks a random ship id other than the current one, weighted by randomShipPercentages.
/// GetRandomShip adds to the instance's lists and mTotalPercent, so each instance serves a single
/// pick, as GetRandomType uses it.
/// </summary>
public class RandomBonusManager
{
	#region Variables

	//random part
	private float mTotalPercent;
	public List<int> mUnlockedShips = new List<int>();

	private static float[] randomShipPercentages = new float[] { 100, 100, 100, 120, 140, 160, 180, 200, 220 };
	private List<BonusShipInfo> mSortedShipList = new List<BonusShipInfo>();
	private List<BonusShipInfo> mOwnedShipList = new List<BonusShipInfo>();

	#endregion
	
	#region Private Methods
	public RandomBonusManager(List<int> unlockedShips)
	{
		mUnlockedShips = unlockedShips;
	}
	
	public ShipType GetRandomShip(int currentShip)
	{
		// Example with ships 1–3 and 5 unlocked and current id 1. The sorted list is 5,4,3,2,1,
		// and ship 4's weight of 140 is spread over ids 3, 2 and 1, about 146.67 each. Id 5 is
		// appended at 160, then id 1 is removed, leaving mTotalPercent at about 453.33 for ids 3,
		// 2 and 5.
		mSortedShipList = GetSortedOwnedShipList();
		RecalculateOwnedShipsPercentage (ref mOwnedShipList, GetTotalNotOwnedShipPercent(ref mOwnedShipList), currentShip);
		RemoveCurrentShipPercent(ref mOwnedShipList, currentShip);
		return (ShipType)RandomShip ();
	}
	
	#endregion
	
	#region Ship Percent Handle Methods
	
	private List<BonusShipInfo> GetSortedOwnedShipList()
	{
		List<BonusShipInfo> tmpList = new List<BonusShipInfo>();
		bool firstNotOwnedShip = true;
		// Walks from the highest id down and leaves out locked ships above the highest unlocked
		// one, so the first entry, if any, is the highest unlocked ship.
		for (int i = 9; i >= 1; i--)
		{
			if (firstNotOwnedShip)
			{
				if (mUnlockedShips[i - 1] == 1)
				{
					tmpList.Add(new BonusShipInfo() { id = i, percentBonus = GetShipPercentConfig(i - 1), isOwned = true });
					firstNotOwnedShip = false;
				}
			}
			else
			{
				tmpList.Add(new BonusShipInfo() { id = i, percentBonus = GetShipPercentConfig(i - 1), isOwned = mUnlockedShips[i - 1] == 1 });
			}
		}
		
		return tmpList;
	}
	
	private float GetShipPercentConfig(int shipIndex)
	{
		return randomShipPercentages[shipIndex];
	}

	private float GetTotalNotOwnedShipPercent(ref List<BonusShipInfo> ownedShipList)
	{
		float totalPercent = 0;

		int numberOfShips = mSortedShipList.Count;
		for (int i = 1; i <= numberOfShips; i++)
		{
			if (!mSortedShipList[i - 1].isOwned)
			{
				totalPercent += mSortedShipList[i - 1].percentBonus;
				continue;
			}

			// The first entry, the highest unlocked ship, is held back so it gets no share of the
			// locked ships' weight. RecalculateOwnedShipsPercentage then appends it at its base
			// weight.
			if (i != 1)
			{
				ownedShipList.Add(mSortedShipList[i - 1]);
			}
		}
		
		return totalPercent;
	}
	
	private void RecalculateOwnedShipsPercentage(ref List<BonusShipInfo> ownedShipList, float totalNotOwnedShipPercent, int currentShip)
	{
		for (int i = 0; i < ownedShipList.Count; i++)
		{
			ownedShipList[i].percentBonus += totalNotOwnedShipPercent / ownedShipList.Count;
		}
		ownedShipList.Add(mSortedShipList[0]);
	}
	
	private void RemoveCurrentShipPercent(ref List<BonusShipInfo> ownedShipList, int currentShip)
	{
		int removeIndex = -1;
		for (int i = 0; i < ownedShipList.Count; i++)
		{
			if (ownedShipList[i].id == currentShip)
			{
				removeIndex = i;
			}
			else
			{
				// Only ships that stay in the draw add to mTotalPercent, so the removed current
				// ship carries no weight.
				mTotalPercent += ownedShipList[i].percentBonus;
			}
		}
		if (removeIndex == -1)
			return;
		ownedShipList.RemoveAt(removeIndex);
	}
	
	private float GetTotalPercentFromStartToIndex(int index)
	{
		float totalPercent = 0;
		if (index != 0)
		{
			for (int i = 0; i < index; i++)
			{
				totalPercent += mOwnedShipList[i].percentBonus;
			}
		}
		return totalPercent;
	}
	
	private int RandomShip()
	{
		int shipId = -1;
		// Draws a point within the summed weights and returns the id whose cumulative range holds
		// it. On a shared boundary the later ship wins, and -1 is returned if no range matches.
		float value = Random.Range(1, mTotalPercent - 1);
		for (int j = 1; j <= mOwnedShipList.Count; j++)
		{
			if (value >= GetTotalPercentFromStartToIndex(j - 1) && value <= GetTotalPercentFromStartToIndex(j))
			{
				shipId = mOwnedShipList[j - 1].id;
			}	
		}
		return shipId;
	}

	#endregion
}
