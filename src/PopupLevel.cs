/*
 * Runs the level-start popup. On every enable it picks a starting difficulty from the stars the
 * stage already has, fills the campaign texts (title, required stars, gold award) or the endless
 * boosters prompt, and clears the start-ship and booster flags in GameManager. Difficulty is kept
 * in the static GameManager.difficultLevelCampaign within 1–3, and Next/Back re-run the
 * required-star, gold and button refresh. Play opens gameplay only if the player's total stars
 * reach the requirement.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupLevel : MonoBehaviour
{
	public Text tTittle;
	public Text tStart;
	public Text tDificult;
	public Text tAward;
	public Text tRequireStar;

	public System.Collections.Generic.List<ItemModule> listItems;

	/// <summary>
	/// Set in Awake to the most recently awakened popup.
	/// </summary>
	public static PopupLevel instance;
	public Button bNextDifficult;
	public Button bBackDifficult;

	private int maxWave;
	private int multi;
	private float gold;

	public GameObject endlessUI;
	public GameObject campaignUI;

	private int _requireStar;

	public Text tChooseBoosters;

	/// <summary>
	/// Set by Play just before Close, and read by OnDisable to decide whether booster item
	/// selections are kept.
	/// </summary>
	[SerializeField] private bool isCloseByPlayButton;

	/// <summary>
	/// The setter also rewrites the requirement label, so every assignment refreshes the UI.
	/// </summary>
	private int requireStar
	{
		get
		{
			return this._requireStar;
		}
		set
		{
			this._requireStar = value;
			this.tRequireStar.text = LanguageManager.GetText(LanguageKey.popup_require) + " " + value;
		}
	}

	private void Awake()
	{
		instance = this;
	}

	public void SetRequireStar()
	{
		requireStar = GameManager.GetRequireStar(GameManager.currentLevel, GameManager.difficultLevelCampaign);
	}

	public void Init()
	{
		// Difficulty starts one above the stars already earned on this stage, so a stage with 1
		// star opens at difficulty 2; a stage with all 3 stars opens at 3.
		GameManager.difficultLevelCampaign = Math.Min(GameManager.dataSave.listStage[GameManager.currentLevel].star.GetValue() + 1, 3);
		tStart.text = LanguageManager.GetText(LanguageKey.btn_play);
		switch (GameManager.currentGameMode)
		{
			case GameMode.CAMPAIGN:
				SetRequireStar();
				campaignUI.SetActive(true);
				endlessUI.SetActive(false);
				tTittle.text = LanguageManager.GetText(LanguageKey.title_level) + " " + GameManager.currentLevel;
				tDificult.text = GameManager.GetDifficultName();
				break;
			case GameMode.ENDLESS:
				// With a requirement of 0, the star check in Play passes for any non-negative
				// total.
				requireStar = 0;
				campaignUI.SetActive(false);
				endlessUI.SetActive(true);
				tChooseBoosters.text = LanguageManager.GetText(LanguageKey.msg_choose_boosters_start);
				break;
		}

		GameManager.startShipId = 0;
		GameManager.startShipSkin = 0;
		GameManager.isUsingMissile = false;
		GameManager.isUsingPower = false;
		GameManager.isUsingShield = false;
		GameManager.isUsingSuperPower = false;
		GameManager.isUsingHeart = false;
		InitRewardGold();
		InitSelectDifficultButton();
	}
	private void OnEnable()
	{
		isCloseByPlayButton = false;
		Init();
	}
	private void InitRewardGold()
	{
		maxWave = GameManager.GetMaxWaveInLevel(GameManager.currentLevel);

		// The base multiplier is 10 when the stage's stars already reach the chosen difficulty,
		// and 100 otherwise.
		multi = GameManager.dataSave.listStage[GameManager.currentLevel].star.GetValue() >= GameManager.difficultLevelCampaign ? 10 : 100;
		// For example, level 10 with 1 star at difficulty 2 gives multi 100 and (10+9)*100 = 1900.
		// With 5 waves that becomes 1995, and ×1.25 truncates to 2493. From level 41 on, the level
		// is halved with integer division, so 41 gives (20+30)*multi.
		gold = (GameManager.currentLevel >= 41) ? (GameManager.currentLevel / 2 + 30) * multi : (GameManager.currentLevel + 9) * multi;
		gold += (9 + GameManager.currentLevel) * maxWave;
		gold = (int)(gold * (1 + (GameManager.difficultLevelCampaign - 1) * 0.25f));
		tAward.text = LanguageManager.GetText(LanguageKey.msg_award) + " " + gold + " " + LanguageManager.GetText(LanguageKey.msg_gold);
	}

	public void InitListItems()
	{
		for (int i = 0; i < listItems.Count; i++)
		{
			listItems[i].Init();
		}
	}

	private void OnDisable()
	{
		// When the popup closes without Play, OnClick is called again on each item that is still
		// selected.
		if (!isCloseByPlayButton)
		{
			for (int i = 0; i < listItems.Count; i++)
			{
				if (listItems[i].isSelected)
				{
					listItems[i].OnClick();
				}
			}
		}

	}
	public void Close()
	{
		// If gameplay is already showing, the menu window is opened before the popup is hidden.
		if (WindowManager.GetOpeningWindow() == (GameWindow.GW_GAME_PLAY))
		{
			WindowManager.OpenWindow(GameWindow.GW_MENU);
		}
		SoundManager.instance.PlaySound(AudioClipType.CLICK);
		PopupManager.instance.HidePopup(PopupName.POPUP_LEVEL);
	}

	public void Play()
	{
		SoundManager.instance.PlaySound(AudioClipType.CLICK);
		if (GameManager.GetTotalStar(1, GameManager.dataSave.levelMax.GetValue()) >= requireStar)
		{
			if (WindowManager.GetOpeningWindow() == GameWindow.GW_GAME_PLAY)
			{
				// A retry is reported only when gameplay is open and the level matches
				// currentLevelTemp.
				if (GameManager.currentLevel == GameManager.currentLevelTemp)
				{
					Debug.Log("Retry level " + GameManager.currentLevel);
					SUGame.Get<SUAnalytics>().LevelRetry(GameManager.currentLevel);
				}
			}
			// This must be set before Close, so that OnDisable keeps the selections if hiding the
			// popup disables it.
			isCloseByPlayButton = true;

			Close();
			WindowManager.OpenWindow("GamePlay");
		}
		else
		{
			string notifyMessage = LanguageManager.GetText(LanguageKey.msg_require_star);
			notifyMessage = notifyMessage.Replace("{0}", requireStar.ToString());
			GameManager.ShowNotify(notifyMessage, "Caution");
		}
	}

	private void InitSelectDifficultButton()
	{
		// The back button is hidden at difficulty 1 and the next button at 3. SetActive is called
		// only when activeInHierarchy differs from the wanted state.
		if (GameManager.difficultLevelCampaign <= 1)
		{
			if (bBackDifficult.gameObject.activeInHierarchy)
			{
				bBackDifficult.gameObject.SetActive(false);
			}
		}
		else
		{
			if (!bBackDifficult.gameObject.activeInHierarchy)
			{
				bBackDifficult.gameObject.SetActive(true);
			}
		}

		if (GameManager.difficultLevelCampaign >= 3)
		{
			if (bNextDifficult.gameObject.activeInHierarchy)
			{
				bNextDifficult.gameObject.SetActive(false);
			}
		}
		else
		{
			if (!bNextDifficult.gameObject.activeInHierarchy)
			{
				bNextDifficult.gameObject.SetActive(true);
			}
		}

	}

	public void NextDifficult()
	{
		if (GameManager.difficultLevelCampaign < 3)
		{
			GameManager.difficultLevelCampaign++;
			tDificult.text = GameManager.GetDifficultName();
			SetRequireStar();
			InitRewardGold();
			InitSelectDifficultButton();
		}
	}

	public void BackDifficult()
	{
		if (GameManager.difficultLevelCampaign > 1)
		{
			GameManager.difficultLevelCampaign--;
			tDificult.text = GameManager.GetDifficultName();
			SetRequireStar();
			InitRewardGold();
			InitSelectDifficultButton();
		}
	}
}
