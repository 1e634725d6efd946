/*
 * Runs the chest panel for two chest kinds, normal and epic, which are bought with crystal and
 * opened for random rewards. A successful buy or open changes the shared save data, then calls
 * Init to redraw counts, prices and button gray states from that data, and then saves. Opening a
 * chest clears its can-open flag and restarts its named time count. Update shows that count's
 * remaining time while it has not completed, and SetCanOpenNormalChest or SetCanOpenEpicChest set
 * the flag again. Both kinds run through the same code paths, with different prices, drop texts
 * and roll counts.
 */
using System;
using TimeCountExtension;
using UnityEngine;
using UnityEngine.UI;

public class ChestGroupControl : MonoBehaviour
{
	public Text tNormalQuantity;

	public Text tEpicQuantity;

	public Text tNormalPercentDrop;

	public Text tEpicPercentDrop;

	public Text tNormalPrice;

	public Text tEpicPrice;

	public Text tPiece;

	public Button bNormalBuy;

	public Button bEpicBuy;

	public Button bOpenNormal;

	public Button bOpenEpic;

	/// <summary>
	/// Named time count "OpenNormalChest", fetched in Start; Update formats its maxCountValue minus
	/// count as hours, minutes and seconds.
	/// </summary>
	private TimeCountExtension.TimeCountItem openNormalChestCount;

	private TimeCountExtension.TimeCountItem openEpicChestCount;

	public Image iBgTimeCountNormal;

	public Image iBgTimeCountEpic;

	public Text tTimeCountNormal;

	public Text tTimeCountEpic;

	[Space(20f)]
	public Text tNormalChestName;

	[Space(20f)]
	public Text tEpicChestName;

	[Space(20f)]
	public Text tNormalOpen;

	[Space(20f)]
	public Text tEpicOpen;

	[Space(20f)]
	public Text tPieceOpenLegendaryShip;

	/// <summary>
	/// Last remaining value written to the normal countdown text, so the text is rebuilt only when
	/// the value changes; it starts at 0, so a remaining 0 on the first check leaves the text
	/// unchanged.
	/// </summary>
	private int lastNormalChestCountNeed;

	private int lastEpicChestCountNeed;

	/// <summary>
	/// Crystal prices; a buy needs strictly more crystal than the price, so 10 crystal cannot buy a
	/// normal chest.
	/// </summary>
	private int normalPrice = 10;

	private int epicPrice = 25;

	private void InitText()
	{
		this.tNormalChestName.text = LanguageManager.GetText(LanguageKey.txt_normal_chest);
		this.tEpicChestName.text = LanguageManager.GetText(LanguageKey.txt_epic_chest);
		this.tNormalOpen.text = LanguageManager.GetText(LanguageKey.btn_open);
		this.tEpicOpen.text = LanguageManager.GetText(LanguageKey.btn_open);
		this.tPieceOpenLegendaryShip.text = LanguageManager.GetText(LanguageKey.txt_piece_for_unlock);
	}

	private void Awake()
	{
		// Each button image is set up here in Awake, before the first Init call from OnEnable
		// switches its gray state.
		GrayScaleExtension.InitGrayScale(this.bNormalBuy.image);
		GrayScaleExtension.InitGrayScale(this.bEpicBuy.image);
		GrayScaleExtension.InitGrayScale(this.bOpenEpic.image);
		GrayScaleExtension.InitGrayScale(this.bOpenNormal.image);
	}

	private void Start()
	{
		// Fetched in Start; Update reads these items every frame, while Init, which also runs from
		// OnEnable, does not use them.
		this.openNormalChestCount = TimeCountExtension.TimeCountExtension.GetTimeCountItem("OpenNormalChest");
		this.openEpicChestCount = TimeCountExtension.TimeCountExtension.GetTimeCountItem("OpenEpicChest");
	}

	private void OnEnable()
	{
		this.Init();
		this.InitText();
	}

	private void Update()
	{
		// While the time count has not completed, shows maxCountValue minus count as hh:mm:ss; for
		// example 3725 gives 3725/3600 = 1, 3725%3600/60 = 2 and 3725%60 = 5, so "01:02:05". Hours
		// are not capped at two digits.
		if (this.openNormalChestCount.numCountCompleted == 0)
		{
			int normalCountNeed = this.openNormalChestCount.maxCountValue - this.openNormalChestCount.count;
			if (normalCountNeed != this.lastNormalChestCountNeed)
			{
				this.lastNormalChestCountNeed = normalCountNeed;
				this.tTimeCountNormal.text = (normalCountNeed / 3600).ToString("00") + ":" + (normalCountNeed % 3600 / 60).ToString("00") + ":" + (normalCountNeed % 60).ToString("00");
			}
		}
		// Same countdown for the epic chest, with its own cached value.
		if (this.openEpicChestCount.numCountCompleted == 0)
		{
			int epicCountNeed = this.openEpicChestCount.maxCountValue - this.openEpicChestCount.count;
			if (epicCountNeed != this.lastEpicChestCountNeed)
			{
				this.lastEpicChestCountNeed = epicCountNeed;
				this.tTimeCountEpic.text = (epicCountNeed / 3600).ToString("00") + ":" + (epicCountNeed % 3600 / 60).ToString("00") + ":" + (epicCountNeed % 60).ToString("00");
			}
		}
	}

	/// <summary>
	/// Re-enables opening a normal chest and refreshes the panel; saving is skipped while the game
	/// state is Menu.
	/// </summary>
	public void SetCanOpenNormalChest()
	{
		GameManager.dataSave.canOpenNormalChest = true;
		this.Init();
		if (GameManager.gameState != GameState.Menu)
		{
			GameManager.SaveData();
		}
	}

	public void SetCanOpenEpicChest()
	{
		GameManager.dataSave.canOpenEpicChest = true;
		this.Init();
		if (GameManager.gameState != GameState.Menu)
		{
			GameManager.SaveData();
		}
	}

	private void Init()
	{
		// Quantity labels, the drop percentages 20 and 40 substituted for "{0}" in the msg_drop
		// text, and the prices are all rewritten on each refresh.
		this.tNormalQuantity.text = LanguageManager.GetText(LanguageKey.txt_quantity) + " " + GameManager.dataSave.chestNormalCount.ToString();
		this.tEpicQuantity.text = LanguageManager.GetText(LanguageKey.txt_quantity) + " " + GameManager.dataSave.chestEpicCount.ToString();
		this.tNormalPercentDrop.text = LanguageManager.GetText(LanguageKey.msg_drop).Replace("{0}", "20");
		this.tEpicPercentDrop.text = LanguageManager.GetText(LanguageKey.msg_drop).Replace("{0}", "40");
		this.tNormalPrice.text = this.normalPrice.ToString();
		this.tEpicPrice.text = this.epicPrice.ToString();
		// A buy button is gray when crystal is at or below the price, the exact opposite of the
		// check in BuyNormal and BuyEpic; an open button is gray when no chest is owned or its
		// can-open flag is false.
		GrayScaleExtension.SetGrayScale(this.bNormalBuy.image, GameManager.dataSave.crystal.GetValue() <= this.normalPrice);
		GrayScaleExtension.SetGrayScale(this.bEpicBuy.image, GameManager.dataSave.crystal.GetValue() <= this.epicPrice);
		GrayScaleExtension.SetGrayScale(this.bOpenNormal.image, GameManager.dataSave.chestNormalCount.GetValue() <= 0 || !GameManager.dataSave.canOpenNormalChest);
		GrayScaleExtension.SetGrayScale(this.bOpenEpic.image, GameManager.dataSave.chestEpicCount.GetValue() <= 0 || !GameManager.dataSave.canOpenEpicChest);
		// The countdown background is visible only while that chest cannot be opened.
		this.iBgTimeCountNormal.gameObject.SetActive(!GameManager.dataSave.canOpenNormalChest);
		this.iBgTimeCountEpic.gameObject.SetActive(!GameManager.dataSave.canOpenEpicChest);
		// MenuControl.instance may be null, and the menu notification refresh is skipped then.
		if (MenuControl.instance != null)
		{
			MenuControl.instance.InitUINotify();
		}
	}

	/// <summary>
	/// Spends normalPrice crystal for one normal chest, plays a reward effect from the buy button,
	/// redraws and saves; with too little crystal nothing happens.
	/// </summary>
	public void BuyNormal()
	{
		if (GameManager.dataSave.crystal.GetValue() > this.normalPrice)
		{
			GameManager.dataSave.crystal -= new SafeInt(this.normalPrice);
			GameManager.dataSave.chestNormalCount += new SafeInt(1);
			GameManager.CreateRewardEffect(1, this.bNormalBuy.transform.position, GameDefine.instance.sprChestNormal, 1, false);
			this.Init();
			GameManager.SaveData();
		}
	}

	/// <summary>
	/// Epic counterpart of BuyNormal, at epicPrice.
	/// </summary>
	public void BuyEpic()
	{
		if (GameManager.dataSave.crystal.GetValue() > this.epicPrice)
		{
			GameManager.dataSave.crystal -= new SafeInt(this.epicPrice);
			GameManager.dataSave.chestEpicCount += new SafeInt(1);
			GameManager.CreateRewardEffect(1, this.bEpicBuy.transform.position, GameDefine.instance.sprChestEpic, 1, false);
			this.Init();
			GameManager.SaveData();
		}
	}

	/// <summary>
	/// Rolls rollCount random rewards uniformly over every PackItemType value.
	/// </summary>
	private void GetRewardWhenOpen(int rollCount)
	{
		// Each roll picks an index with Random.Range(0, values.Length), whose integer upper bound
		// is exclusive, so every enum position can be picked.
		Array values = Enum.GetValues(typeof(PackItemType));
		for (int i = 0; i < rollCount; i++)
		{
			PackItemType packItemType = (PackItemType)values.GetValue(UnityEngine.Random.Range(0, values.Length));
			// Ship9 and Ship10 rolls are turned into Ship8.
			packItemType = ((packItemType != PackItemType.Ship9 && packItemType != PackItemType.Ship10) ? packItemType : PackItemType.Ship8);
			int quantity;
			// Coins give 100 to 499, chests give exactly one, and every other type gives 1 to 4,
			// since the integer Random.Range excludes its upper bound.
			if (packItemType == PackItemType.Coin)
			{
				quantity = UnityEngine.Random.Range(100, 500);
			}
			else if (packItemType == PackItemType.ChestNormal || packItemType == PackItemType.ChestEpic)
			{
				quantity = 1;
			}
			else
			{
				quantity = UnityEngine.Random.Range(1, 5);
			}
			// Each roll is stored and shown at once from this panel's position, so three or five
			// separate effects play per opening.
			GameManager.UpdateSaveItem(packItemType, quantity);
			GameManager.CreateRewardEffect(0, base.transform.position, GameManager.PackItemTypeToSprite(packItemType), quantity, true);
		}
	}

	/// <summary>
	/// Opens only when a chest is owned and the can-open flag is set; it consumes the chest, locks
	/// opening, restarts the count and grants three rolls, then redraws and saves.
	/// </summary>
	public void OpenNormal()
	{
		if (GameManager.dataSave.chestNormalCount.GetValue() > 0 && GameManager.dataSave.canOpenNormalChest)
		{
			GameManager.dataSave.chestNormalCount -= new SafeInt(1);
			GameManager.dataSave.canOpenNormalChest = false;
			TimeCountExtension.TimeCountExtension.instance.ResetTimeCount(this.openNormalChestCount.name);
			this.GetRewardWhenOpen(3);
			this.Init();
			GameManager.SaveData();
		}
	}

	/// <summary>
	/// Epic version of OpenNormal, granting five rolls.
	/// </summary>
	public void OpenEpic()
	{
		if (GameManager.dataSave.chestEpicCount.GetValue() > 0 && GameManager.dataSave.canOpenEpicChest)
		{
			GameManager.dataSave.chestEpicCount -= new SafeInt(1);
			GameManager.dataSave.canOpenEpicChest = false;
			TimeCountExtension.TimeCountExtension.instance.ResetTimeCount(this.openEpicChestCount.name);
			this.GetRewardWhenOpen(5);
			this.Init();
			GameManager.SaveData();
		}
	}
}
