/*
 * Shows one shop pack and grants its contents when its purchase succeeds. Start links the product
 * module back to this item and fills icons, amounts, title, info and price from the pack. OnEnable
 * refreshes the same way once Start has run. PurchaseSucceeded walks the pack's items, adds each
 * to the matching save counter, item slot or ship, and plays a reward effect for each.
 * PackItemTypeToSprite is the lookup from item type to display sprite that both paths use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopPackItem : ShopItemBase
{
	/// <summary>
	/// Item list read by Init for display and by PurchaseSucceeded for grants.
	/// </summary>
	public ShopPackControl.PackStruct pack;

	public List<Image> listItemIcon;

	public List<Text> listItemValue;

	public Text tName;

	public Text tInfo;

	public Text tBuy;

	public Text tPrice;

	/// <summary>
	/// Container of the item icons; for small packs, Init shifts it from the position saved in
	/// Awake.
	/// </summary>
	public RectTransform itemsRect;

	private Vector2 startItemsRectPos;

	public LanguageKey title;

	public LanguageKey info;

	/// <summary>
	/// Set at the end of Start, so OnEnable skips Init on the first activation, which comes before
	/// Start; Start does that first Init after linking productModule.cpn.
	/// </summary>
	private bool initialized;

	private void Awake()
	{
		this.startItemsRectPos = this.itemsRect.anchoredPosition;
	}

	private void Start()
	{
		this.productModule.cpn = this;
		this.Init();
		this.initialized = true;
	}

	private void OnEnable()
	{
		if (this.initialized)
		{
			this.Init();
		}
	}

	/// <summary>
	/// Grants each entry of pack.listItems in order; types with no case below add nothing but still
	/// play the effect.
	/// </summary>
	public void PurchaseSucceeded()
	{
		for (int i = 0; i < this.pack.listItems.Count; i++)
		{
			int num = this.pack.listItems[i].num;
			switch (this.pack.listItems[i].type)
			{
			case PackItemType.Coin:
				GameManager.dataSave.coin += new SafeInt(this.pack.listItems[i].num);
				break;
			case PackItemType.Crystal:
				GameManager.dataSave.crystal += new SafeInt(this.pack.listItems[i].num);
				break;
			case PackItemType.ChestNormal:
				GameManager.dataSave.chestNormalCount += new SafeInt(this.pack.listItems[i].num);
				break;
			case PackItemType.ChestEpic:
				GameManager.dataSave.chestEpicCount += new SafeInt(this.pack.listItems[i].num);
				break;
			case PackItemType.ItemPower:
				// Item types map to fixed listItemSaveInfo slots: power 0, super power 1, heart 2,
				// missile 3, shield 4.
				GameManager.dataSave.listItemSaveInfo[0].number += new SafeInt(this.pack.listItems[i].num);
				break;
			case PackItemType.ItemSuperPower:
				GameManager.dataSave.listItemSaveInfo[1].number += new SafeInt(this.pack.listItems[i].num);
				break;
			case PackItemType.ItemHeart:
				GameManager.dataSave.listItemSaveInfo[2].number += new SafeInt(this.pack.listItems[i].num);
				break;
			case PackItemType.ItemMissile:
				GameManager.dataSave.listItemSaveInfo[3].number += new SafeInt(this.pack.listItems[i].num);
				break;
			case PackItemType.ItemShield:
				GameManager.dataSave.listItemSaveInfo[4].number += new SafeInt(this.pack.listItems[i].num);
				break;
			case PackItemType.Ship0:
			case PackItemType.Ship1:
			case PackItemType.Ship2:
			case PackItemType.Ship3:
			case PackItemType.Ship4:
			case PackItemType.Ship5:
			case PackItemType.Ship6:
			case PackItemType.Ship7:
			case PackItemType.Ship8:
			case PackItemType.Ship9:
				if (num == 0)
				{
					// Ship enum values sit two above ship indices, so Ship0 maps to index 0, and
					// Ship9, with no ship 9, to ship 8 as chest rolls do; a num of 0 unlocks the
					// ship, any other num adds pieces.
					GameManager.GetShipSaveInfo(Mathf.Min((int)(this.pack.listItems[i].type - 2), 8), 0).isUnlocked = new SafeInt(1);
				}
				else
				{
					GameManager.GetShipSaveInfo(Mathf.Min((int)(this.pack.listItems[i].type - 2), 8), 0).itemCount += new SafeInt(num);
				}
				break;
			}
			// The first argument is capped at 5 while the full num is passed as the amount, so an
			// entry of 12 passes 5 and 12.
			GameManager.CreateRewardEffect((num <= 5) ? num : 5, base.transform.position, ShopPackItem.PackItemTypeToSprite(this.pack.listItems[i].type), num, true);
		}
	}

	/// <summary>
	/// Fills icon slots from the pack; slots past the pack's item count are hidden, and pack items
	/// past the slot count are not shown.
	/// </summary>
	public override void Init()
	{
		for (int i = 0; i < this.listItemIcon.Count; i++)
		{
			if (i < this.pack.listItems.Count)
			{
				this.listItemIcon[i].gameObject.SetActive(true);
				this.listItemIcon[i].sprite = ShopPackItem.PackItemTypeToSprite(this.pack.listItems[i].type);
				GameManager.SetNativeSize(this.listItemIcon[i], 80f, -1f);
				int num = this.pack.listItems[i].num;
				// Amounts above 1000 are shown in thousands with integer division, so 2500 shows
				// "2k", while 1000 itself still shows in full; coins get a "+" prefix and other
				// types "X", and an amount of 0, as for a ship unlock, leaves the text empty.
				int shortValue = (num <= 1000) ? num : (num / 1000);
				if (num > 1000)
				{
					this.listItemValue[i].text = shortValue.ToString() + "k";
				}
				else if (this.pack.listItems[i].type == PackItemType.Coin)
				{
					this.listItemValue[i].text = ((this.pack.listItems[i].num > 0) ? ("+" + this.pack.listItems[i].num) : string.Empty);
				}
				else
				{
					this.listItemValue[i].text = ((this.pack.listItems[i].num > 0) ? ("X" + this.pack.listItems[i].num) : string.Empty);
				}
			}
			else
			{
				this.listItemIcon[i].gameObject.SetActive(false);
			}
		}
		// Packs of three items or fewer are shifted 50 right per missing item and 50 down, always
		// from the Awake position so repeated Init calls do not add up; two items give (+50, -50).
		if (this.pack.listItems.Count <= 3)
		{
			this.itemsRect.anchoredPosition = this.startItemsRectPos + new Vector2((3 - this.pack.listItems.Count) * 50, -50f);
		}
		this.tBuy.text = LanguageManager.GetText(LanguageKey.btn_buy);
		// Until PopupShopControl.canBuy is true, the price label shows the loading text instead of
		// the product's default price.
		if (PopupShopControl.canBuy)
		{
			this.tPrice.text = this.productModule.productDefaultPrice.ToString();
		}
		else
		{
			this.tPrice.text = LanguageManager.GetText(LanguageKey.title_loading);
		}
		this.tInfo.text = LanguageManager.GetText(this.info);
		this.tName.text = LanguageManager.GetText(this.title);
	}

	/// <summary>
	/// Maps an item type to its sprite; Ship9 reuses ship 8's first skin, matching the ship 8 grant
	/// in PurchaseSucceeded, and any unlisted type falls back to the coin sprite.
	/// </summary>
	public static Sprite PackItemTypeToSprite(PackItemType type)
	{
		Sprite result;
		switch (type)
		{
		case PackItemType.Coin:
			result = GameDefine.instance.sprCoin;
			break;
		case PackItemType.Crystal:
			result = GameDefine.instance.sprCrystal;
			break;
		case PackItemType.ChestNormal:
			result = GameDefine.instance.sprChestNormal;
			break;
		case PackItemType.ChestEpic:
			result = GameDefine.instance.sprChestEpic;
			break;
		case PackItemType.ItemPower:
			result = GameDefine.instance.listItemsSpr[(int)ItemType.IT_POWER];
			break;
		case PackItemType.ItemSuperPower:
			result = GameDefine.instance.listItemsSpr[(int)ItemType.IT_SUPER_POWER];
			break;
		case PackItemType.ItemHeart:
			result = GameDefine.instance.listItemsSpr[(int)ItemType.IT_HEART];
			break;
		case PackItemType.ItemMissile:
			result = GameDefine.instance.listItemsSpr[(int)ItemType.IT_MISSILE];
			break;
		case PackItemType.ItemShield:
			result = GameDefine.instance.listItemsSpr[(int)ItemType.IT_SHIELD];
			break;
		case PackItemType.Ship0:
			result = GameDefine.instance.listShipInfo[0].listSkinSprites[0];
			break;
		case PackItemType.Ship1:
			result = GameDefine.instance.listShipInfo[1].listSkinSprites[0];
			break;
		case PackItemType.Ship2:
			result = GameDefine.instance.listShipInfo[2].listSkinSprites[0];
			break;
		case PackItemType.Ship3:
			result = GameDefine.instance.listShipInfo[3].listSkinSprites[0];
			break;
		case PackItemType.Ship4:
			result = GameDefine.instance.listShipInfo[4].listSkinSprites[0];
			break;
		case PackItemType.Ship5:
			result = GameDefine.instance.listShipInfo[5].listSkinSprites[0];
			break;
		case PackItemType.Ship6:
			result = GameDefine.instance.listShipInfo[6].listSkinSprites[0];
			break;
		case PackItemType.Ship7:
			result = GameDefine.instance.listShipInfo[7].listSkinSprites[0];
			break;
		case PackItemType.Ship8:
			result = GameDefine.instance.listShipInfo[8].listSkinSprites[0];
			break;
		case PackItemType.Ship9:
			result = GameDefine.instance.listShipInfo[8].listSkinSprites[0];
			break;
		default:
			result = GameDefine.instance.sprCoin;
			break;
		}
		return result;
	}
}
