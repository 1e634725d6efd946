/*
 * Tracks a boss's health, shows it on one of two UI bars, and handles hits, random pickup drops
 * and the end of the fight. Player bullets lower hp through the property, whose setter updates the
 * bar and runs the death sequence at zero. Mini bosses share a counter on GameplayControl's main
 * boss, and the fight ends only when it reaches zero. Endless mode then moves to its next wave;
 * other modes declare a win, update quests and achievements, and fly the player off before a
 * popup. Each hit may also drop a bonus, with a five-second cooldown between drops.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BossController : MonoBehaviour
{
	public int bossId;
	public int maxHpConst;
	public int maxHp;
	float _hp;
	public bool isMiniBoss;
	public int miniBossId;
	public int totalMiniBoss;
	private float dropBonusDuration;

	static TweenCallback ez;
	Vector3 hpBarPos = new Vector3(0f, 4f, 0f);

	public float hp
	{
		get{ return _hp;}
		set
		{
			// The main boss and mini boss 1 use the first bar, and other mini bosses use the
			// second. Fill is hp over maxHp, so maxHp must be set first, as Start does.
			_hp = value;
			if (!isMiniBoss)
				GameDefine.instance.bossHpBarValue.fillAmount =  value/maxHp;
			else
			{

				if (miniBossId == 1)
					GameDefine.instance.bossHpBarValue.fillAmount =  value/maxHp;
				else
					GameDefine.instance.bossHpBarValue2.fillAmount =  value/maxHp;
			}
			// Hits subtract only while hp is above zero, so this block runs once per boss.
			if (value <= 0)
			{
				Instantiate (GameDefine.instance.bossDieEffectPrefap, transform.position, Quaternion.Euler(0f, 0f, 0f));
				GameplayControl.instance.loopBackgroundControl.transform.DOShakePosition (2f, 0.5f, 6, 90f, false, true);
				if (!isMiniBoss)
					GameDefine.instance.bossHpBar.gameObject.SetActive(false);
				else
				{
					if (miniBossId == 1)
						GameDefine.instance.bossHpBar.gameObject.SetActive(false);
					else
						GameDefine.instance.bossHpBar2.gameObject.SetActive(false);
				}
                SoundManager.instance.PlaySoundOnly(AudioClipType.BOMB1);
				// Destroy takes effect at the end of the frame, so the rest of this block still
				// runs.
				Destroy (gameObject);
				// The counter lives on the main boss and is shared by the bosses of the fight; the
				// win path runs only when it drops to zero or below.
				GameplayControl.instance.mainBoss.totalMiniBoss--;
				if (GameplayControl.instance.mainBoss.totalMiniBoss <= 0)
				{
                    if (GameManager.currentGameMode == GameMode.ENDLESS)
                    {
                        DailyQuestControl.IncreaseQuestValue(IDDailyQuest.ENDLESS_KILL_5_BOSSES, 1);
                        //boss wave, continue playing
                        GameplayControl.instance.Invoke("NextWave", 1f);
                        GameplayControl.instance.endlessBossKilledCount++;
                        // Returning here skips the win state, bullet clearing and popup used in
                        // the other modes.
                        return;
                    }

                    // Ends any slow-motion tween and resets timeScale before clearing the
                    // remaining boss bullets and entering WIN.
                    DOTween.Kill("slowmotion", false);
					Time.timeScale = 1f;
					PoolManager.ClearAll<BossBullet>();
					GameManager.gameState = GameState.WIN;
                    AchievementControl.GetAchievementSaveInfo(LanguageKey.msg_kill_boss).completedValue += 1;
                    //achievement défeat hard, med, easy

                    if (GameManager.currentGameMode == GameMode.BOSS)
                    {
                        // Example: currentLevel 12 gives bossLevel 3, the level that counts for
                        // the easy quest. Medium counts at 2 and hard at 1.
                        int bossLevel = GameManager.currentLevel / 4;
                        if (GameManager.difficultLevelCampaign == 1)
                        {
                            if (bossLevel == 3)
                            {
                                DailyQuestControl.IncreaseQuestValue(IDDailyQuest.BOSS_DEFEAT_3_BOSS_EASY, 1);
                            }

                            // Each difficulty's achievement keeps the highest bossId defeated.
                            if(bossId > AchievementControl.GetAchievementSaveInfo(LanguageKey.msg_defeat_boss_easy).completedValue)
                            {
                                AchievementControl.GetAchievementSaveInfo(LanguageKey.msg_defeat_boss_easy).completedValue = bossId;
                            }
                        }
                        else if (GameManager.difficultLevelCampaign == 2)
                        {
                            if (bossLevel == 2)
                            {
                                DailyQuestControl.IncreaseQuestValue(IDDailyQuest.BOSS_DEFEAT_2_BOSS_MEDIUM, 1);
                            }
                            if (bossId > AchievementControl.GetAchievementSaveInfo(LanguageKey.msg_defeat_boss_medium).completedValue)
                            {
                                AchievementControl.GetAchievementSaveInfo(LanguageKey.msg_defeat_boss_medium).completedValue = bossId;
                            }
                        }
                        else if (GameManager.difficultLevelCampaign == 3)
                        {
                            if (bossLevel == 1)
                            {
                                DailyQuestControl.IncreaseQuestValue(IDDailyQuest.BOSS_DEFEAT_1_BOSS_HARD, 1);
                            }
                            if (bossId > AchievementControl.GetAchievementSaveInfo(LanguageKey.msg_defeat_boss_hard).completedValue)
                            {
                                AchievementControl.GetAchievementSaveInfo(LanguageKey.msg_defeat_boss_hard).completedValue = bossId;
                            }
                        }
                    }

                    // SetUpdate(true) runs the exit move on unscaled time. After a one-second
                    // delay, the player flies to y = 10 over two seconds.
                    PlayerController.Instance.transform.DOMove(new Vector3(PlayerController.Instance.transform.position.x, 10f, 0f), 2f).SetDelay(1f).SetUpdate(true).OnComplete(delegate()
                    {
                        // The rate popup appears only in Level mode, on levels 4, 7 and 10, while
                        // the saved rating is below five and no rating has been given. Otherwise
                        // the win popup opens.
                        if (GameManager.currentGameMode == GameMode.LEVEL &&
                            GameManager.currentLevel <= 10 &&
                            GameManager.dataSave.rateStar < 5 &&
                            (GameManager.currentLevel == 4 || ((GameManager.currentLevel - 4) % 3 == 0 && GameManager.currentLevel > 3)) &&
                            !GameManager.rated
                            )
                        {
                            PopupManager.instance.ShowPopup(PopupName.POPUP_RATE, 0.7f, 0);
                            GameManager.isLevelShowRatePopup = true;
                        }
                        else
                        {
                            GameManager.gameState = GameState.WIN_POPUP;
                            GameplayPopupControl.instance.ShowPopup();
                        }
                    });
				}
			}
		}
	}

	void Start()
	{
		// Assigning hp through the setter fills the bar right away.
		maxHp = maxHpConst;
		hp = maxHp;
		GameDefine.instance.bossHpBar.transform.position = GameDefine.instance.bossStartPoint.position + new Vector3(0f, 4f, 0f);
		GameDefine.instance.bossHpBar2.transform.position = GameDefine.instance.bossStartPoint.position + new Vector3(0f, 4f, 0f);
		GameDefine.instance.bossHpBar.gameObject.SetActive(true);
		hpBarPos = new Vector3(0f, 4f, 0f);

		// Mini bosses show both bars side by side, 176 units left and right of centre.
		if (isMiniBoss)
		{
			GameDefine.instance.bossHpBar2.gameObject.SetActive(true);
			hpBarPos = new Vector3(0f, 2f, 0f);
			GameDefine.instance.bossHpBar.rectTransform.anchoredPosition = new Vector2(-176f, 530f);
			GameDefine.instance.bossHpBar2.rectTransform.anchoredPosition = new Vector2(176f, 530f);
		}
	}

	void Update()
	{
		if (dropBonusDuration > 0f)
		{
			dropBonusDuration -= Time.deltaTime;
		}
	}

	void DropBonus()
	{
		// Each hit has an 8 in 1000 chance to drop, and no drop happens while the five-second
		// cooldown from the last drop is running.
		bool isDrop = Random.Range(0, 1000) < 8 ? true : false;
		isDrop = dropBonusDuration > 0f ? false : isDrop;
		if (isDrop)
		{
			dropBonusDuration = 5;
			List<int> unlockedList = BonusController.GetUnlockedShips();
			// Removes the player's current ship from the choices. The first three ships always count
			// as unlocked, so at least two remain.
			unlockedList[PlayerController.Instance.typeBull] = 0;
			// Collects the ship indices still on offer, leaving out locked ships and the current
			// one.
			List<int> listAvailableShipIndex = new List<int>();
			for (int i = 0; i < unlockedList.Count; i++)
			{
				if (unlockedList[i] != 0)
				{
					listAvailableShipIndex.Add(i);
				}
			}
			//xem player đã full lvbull chưa
			if (PlayerController.Instance.levelBull < PlayerController.Instance.maxPower)
			{
				// Below full power, half the drops are ships. Then 80% of the rest, 40% overall,
				// are the bullet item, and 10% overall are the super item. At full power only
				// ships drop.
				if (Random.Range(0, 100) < 50)
					Drop (listAvailableShipIndex[Random.Range(0, listAvailableShipIndex.Count)]);
				else if (Random.Range(0, 100) < 80)
					Drop(BonusController.BULLET_ITEM_INDEX);
				else
					Drop(BonusController.SUPER_ITEM_INDEX);
			}
			else
			{
				Drop(listAvailableShipIndex[Random.Range(0, listAvailableShipIndex.Count)]);
			}
		}
	}

	void Drop(int type)
	{
		BonusController bonus = PoolManager.Spawn<BonusController>("BonusController", transform.position, Quaternion.Euler (0f, 0f, 0f), null);
		// SetType assigns type as well, and also sets the sprite, effects and scale.
		bonus.type = type;
		bonus.SetType(type);
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		// Each player bullet rolls a drop, spawns a randomly turned hit effect, deals damage while
		// the boss is alive and goes back to the pool.
		if (col.CompareTag("bull"))
		{
			DropBonus();
			Vector3 pos = new Vector3(0f, Random.Range(0.3f, 0.7f), 0f);
			BulletController bull = col.gameObject.GetComponent<BulletController>();
			HitBossEffect hitBoss = PoolManager.Spawn<HitBossEffect>("HitBossEffect", bull.transform.position, Quaternion.Euler(0f, 0f, 0f), null);
			if (hitBoss != null)
			{
				hitBoss.transform.rotation = Quaternion.Euler (0f, 0f, Random.Range(0, 360));
			}
			
			if (hp > 0)
				hp -= bull.dmg;
			PoolManager.Clear(bull);
		}
	}
}
