/*
 * Runs a lucky-spin wheel of 14 reward slots. Start builds the slots from listItems. StartSpin
 * spends one spin, and a coroutine turns the wheel until it slows to a stop, then grants the slot
 * nearest the arrow. Spins come from a timed free spin, from paying 2500 coin, from AddOneSpin, or
 * through a rewarded video request. Init redraws the spin count and button states from save data
 * after each change, and the spinning flag keeps a new spin from starting while one runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TimeCountExtension;
using UnityEngine;
using UnityEngine.UI;

public class SpinControl : MonoBehaviour
{
	public GameObject itemGroup;

	public GameObject spinItemPrefap;

	public Sprite sprSpinItem1;

	public Sprite sprSpinItem2;

	public List<DailyRewardControl.DailyRewardItemStruct> listItems;

	/// <summary>
	/// Built once in Start, one per wheel slot, and scanned each frame of a spin for the slot
	/// nearest the arrow.
	/// </summary>
	private List<SpinItem> listSpinItems;

	public Image iArrow;

	public Button bFree;

	public Button bVideo;

	public Button bBuy;

	public Button bSpin;

	/// <summary>
	/// Set by Init to true only when a spin is owned and none is running; StartSpin checks only
	/// this.
	/// </summary>
	private bool canSpin;

	private bool spinning;

	public Animator bSpinAnimation;

	public Text tSpinCount;

	public Text tNextTurn;

	public Text tNextTurnCount;

	public Text tFree;

	public Text tVideo;

	/// <summary>
	/// Named time count "FreeSpin"; Update shows its remaining time while no free spin is waiting.
	/// </summary>
	private TimeCountExtension.TimeCountItem freeSpinTimeCount;

	/// <summary>
	/// Set in Awake; the static AddOneSpin refreshes through it, so it needs a live instance.
	/// </summary>
	public static SpinControl instance;

	public Sprite sprFree;

	public Sprite sprFreeGray;

	public Sprite sprVideo;

	public Sprite sprVideoGray;

	public Sprite sprBuy;

	public Sprite sprBuyGray;

	public Sprite sprSpin;

	public Sprite sprSpinGray;

	private bool inited;

	private int lastCountNeed;

	private void Awake()
	{
		SpinControl.instance = this;
	}

	/// <summary>
	/// Marks a free spin as available; the save data may not exist yet, the panel is refreshed only
	/// after Start has built it, and saving is skipped while the game state is Menu.
	/// </summary>
	public void NewFreeSpin()
	{
		if (GameManager.dataSave != null)
		{
			GameManager.dataSave.haveFreeSpin = new SafeInt(1);
		}
		if (this.inited)
		{
			this.Init();
		}
		if (GameManager.gameState != GameState.Menu)
		{
			GameManager.SaveData();
		}
	}

	private void InitText()
	{
		this.tFree.text = LanguageManager.GetText(LanguageKey.btn_free);
		this.tVideo.text = LanguageManager.GetText(LanguageKey.title_video);
	}

	private void Start()
	{
		this.freeSpinTimeCount = TimeCountExtension.TimeCountExtension.GetTimeCountItem("FreeSpin");
		this.listSpinItems = new List<SpinItem>();
		Debug.Log("itemGroup pos " + this.itemGroup.transform.position);
		// Builds 14 slots 25.715 degrees apart, about 360/14, so listItems needs at least 14
		// entries; even slots use sprSpinItem1 and odd ones sprSpinItem2.
		for (int i = 0; i < 14; i++)
		{
			GameObject spinItemObject = UnityEngine.Object.Instantiate<GameObject>(this.spinItemPrefap, new Vector3(0f, 0.9f, 0f), Quaternion.Euler(0f, 0f, 25.715f * i));
			spinItemObject.transform.SetParent(this.itemGroup.transform, false);
			spinItemObject.transform.localScale = new Vector3(1f, 1f, 1f);
			SpinItem spinItem = spinItemObject.GetComponent<SpinItem>();
			spinItem.item = this.listItems[i];
			this.listSpinItems.Add(spinItem);
			if (i % 2 == 0)
			{
				spinItem.img.sprite = this.sprSpinItem1;
			}
			else
			{
				spinItem.img.sprite = this.sprSpinItem2;
			}
			spinItem.Init();
		}
		this.Init();
		this.inited = true;
	}

	private void OnEnable()
	{
		// A spin cut off by closing the panel is over.
		this.spinning = false;
		if (this.inited)
		{
			this.Init();
			this.InitText();
		}
	}

	private void Update()
	{
		if (GameManager.dataSave.haveFreeSpin.GetValue() == 0)
		{
			// Shows maxCountValue minus count as hh:mm:ss and rebuilds the text only when the
			// value changes; 59 left shows "00:00:59".
			int countNeed = this.freeSpinTimeCount.maxCountValue - this.freeSpinTimeCount.count;
			if (countNeed != this.lastCountNeed)
			{
				this.lastCountNeed = countNeed;
				this.tNextTurnCount.text = (countNeed / 3600).ToString("00") + ":" + (countNeed % 3600 / 60).ToString("00") + ":" + (countNeed % 60).ToString("00");
			}
		}
		else
		{
			// Cleared every frame while a free spin waits.
			this.tNextTurnCount.text = string.Empty;
		}
	}

	private void Init()
	{
		this.tSpinCount.text = GameManager.dataSave.spinCount.ToString();
		if (GameManager.dataSave.spinCount.GetValue() > 0 && !this.spinning)
		{
			this.canSpin = true;
			this.bSpin.image.sprite = this.sprSpin;
			this.bSpinAnimation.enabled = true;
		}
		else
		{
			this.canSpin = false;
			this.bSpinAnimation.enabled = false;
			this.bSpin.image.sprite = this.sprSpinGray;
		}
		// The buy button looks active from 2500 coins, the same threshold BuySpin checks.
		if (GameManager.dataSave.coin.GetValue() >= 2500)
		{
			this.bBuy.image.sprite = this.sprBuy;
		}
		else
		{
			this.bBuy.image.sprite = this.sprBuyGray;
		}
		if (GameManager.dataSave.haveFreeSpin.GetValue() == 1)
		{
			this.bFree.image.sprite = this.sprFree;
		}
		else
		{
			this.bFree.image.sprite = this.sprFreeGray;
		}
		if (MenuControl.instance != null)
		{
			MenuControl.instance.InitUINotify();
		}
		// The video button's look reflects ad readiness only at the time of this refresh.
		if (SUGame.Get<SUAdmob>().isRewardedVideoReady)
		{
			this.bVideo.image.sprite = this.sprVideo;
		}
		else
		{
			this.bVideo.image.sprite = this.sprVideoGray;
		}
	}

	public void StartSpin()
	{
		if (this.canSpin)
		{
			// Integer Random.Range, so the start angle is a whole number from 50 to 149.
			float rotation = UnityEngine.Random.Range(50, 150);
			GameManager.dataSave.spinCount -= new SafeInt(1);
			// Quest and achievement progress count each started spin, before its result is known.
			DailyQuestControl.IncreaseQuestValue(IDDailyQuest.OTHER_ROLL_SPIN_2_TIMES, 1);
			AchievementControl.GetAchievementSaveInfo(LanguageKey.msg_roll_lucky).completedValue++;
			// No new spin starts until this one ends (or the panel reopens), whatever spins are
			// added meanwhile.
			this.spinning = true;
			this.Init();
			base.StartCoroutine(this.SpinCoroutine(rotation));
		}
	}

	public void GetFreeSpin()
	{
		if (GameManager.dataSave.haveFreeSpin.GetValue() == 1)
		{
			GameManager.dataSave.haveFreeSpin = new SafeInt(0);
			GameManager.dataSave.spinCount += new SafeInt(1);
			TimeCountExtension.TimeCountExtension.instance.ResetTimeCount(this.freeSpinTimeCount.name);
			this.Init();
			GameManager.SaveData();
		}
	}

	/// <summary>
	/// Adds a spin through the static instance and saves at once.
	/// </summary>
	public static void AddOneSpin()
	{
		GameManager.dataSave.spinCount += new SafeInt(1);
		SpinControl.instance.Init();
		GameManager.SaveData();
	}

	/// <summary>
	/// Trades 2500 coin for one spin; with fewer coins nothing happens.
	/// </summary>
	public void BuySpin()
	{
		if (GameManager.dataSave.coin.GetValue() >= 2500)
		{
			GameManager.dataSave.coin -= new SafeInt(2500);
			GameManager.dataSave.spinCount += new SafeInt(1);
			this.Init();
			GameManager.SaveData();
		}
	}

	/// <summary>
	/// Requests a rewarded video of type AddOneSpin when one is ready, and otherwise shows a
	/// notice; this method grants no spin itself.
	/// </summary>
	public void WatchVideoGetMoreSpin()
	{
		if (SUGame.Get<SUAdmob>().isRewardedVideoReady)
		{
			SUGame.Get<SUAnalytics>().FreeBooster("Free_Spin");
			SUGame.Get<SUAdmob>().ShowRewardedVideo(RewardVideoType.AddOneSpin);
		}
		else
		{
			GameManager.ShowNotify(LanguageKey.msg_no_video_show, "Caution");
		}
	}

	private IEnumerator SpinCoroutine(float _rot)
	{
		// Starts at the first slot; the loop runs at least once, since the start angle is at least
		// 50, so a scan always replaces it.
		SpinItem nearest = this.listSpinItems[0];
		float rot = _rot;
		// The wheel angle is set absolutely from the rolled value and lowered by speed each frame,
		// while speed drops by the frame time. A start of 90 gives a speed of 3, so the first
		// frame sets 87, and the total turn until speed reaches 0 depends on frame rate.
		float speed = rot / 30f;
		while (speed > 0f)
		{
			rot -= speed;
			speed -= Time.deltaTime;
			this.itemGroup.transform.rotation = Quaternion.Euler(0f, 0f, rot);
			yield return null;
			// After each frame, the slot whose icon lies closest to the arrow is kept; the one
			// kept after the last frame is the reward.
			float mindis = 100000f;
			for (int i = 0; i < this.listSpinItems.Count; i++)
			{
				float distance = Vector3.Distance(this.listSpinItems[i].iItemIcon.transform.position, this.iArrow.transform.position);
				if (distance < mindis)
				{
					mindis = distance;
					nearest = this.listSpinItems[i];
				}
			}
		}
		// Grants the stopped slot's reward with at most five effect icons, saves, and clears
		// spinning so Init can allow the next spin.
		GameManager.CreateRewardEffect((nearest.item.quantity <= 5) ? nearest.item.quantity : 5, nearest.img.transform.position, nearest.iItemIcon.sprite, nearest.item.quantity, true);
		GameManager.UpdateSaveItem(nearest.item.type, nearest.item.quantity);
		GameManager.SaveData();
		this.spinning = false;
		this.Init();
		yield break;
	}
}
