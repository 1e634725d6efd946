/*
 * Holds the gameplay HUD texts and opens the popup that matches the current game state.
 * GameplayControl writes score, time, level and wave names into these Text fields. ShowPopup maps
 * SAVE_LIFE, LOSE_POPUP, WIN_POPUP and PAUSING to PopupManager popups. GotoMenu tears down the
 * session held by GameplayControl.instance and opens the menu window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameplayPopupControl : MonoBehaviour {
	public static GameplayPopupControl instance;
	public Text tWaveName;
    public List<Image> listEndlessModeLife;
    public GameObject saveLifePopup;
    public GameObject losePopup;
	public GameObject winPopup;
	public GameObject pausePopup;
	public Text tScore;
	public Text tTime;
	public Text tLevel;
	public Text tPower;
	public Text tScoreTitle;
	public Text tTimeTitle;
	public Text tLevelTitle;
	public Text tPowerTitle;

	void Awake() {
		instance = this;
	}

	void OnEnable(){
		InitText ();
	}

	void InitText(){
		tScoreTitle.text = LanguageManager.GetText (LanguageKey.title_score);
		tTimeTitle.text = LanguageManager.GetText (LanguageKey.msg_time);
		tPowerTitle.text = LanguageManager.GetText (LanguageKey.title_power);
	}

	public void PauseGamePlay(){
		SoundManager.instance.PlaySound (AudioClipType.CLICK);
		// The click sound always plays, but pausing happens only from PLAYING.
		if (GameManager.gameState == GameState.PLAYING) {
            GameManager.gameState = GameState.PAUSING;
            ShowPopup ();
		}
	}
    public void ShowPopup() {
        // Win and lose also hide the pause button and show the top bar. Any other state opens
        // nothing.
        switch (GameManager.gameState) {
            case GameState.SAVE_LIFE:
                PopupManager.instance.ShowPopup(PopupName.POPUP_SAVE_LIFE, 0.7f, 0f);
                break;

            case GameState.LOSE_POPUP:
                PopupManager.instance.ShowPopup(PopupName.POPUP_LOSE, 0.7f, 0f);
                GameDefine.instance.gameplayPauseButton.SetActive(false);
                GameDefine.instance.topBar.SetActive(true);
                break;

            case GameState.WIN_POPUP:
                PopupManager.instance.ShowPopup(PopupName.POPUP_WIN, 0.7f, 0f);
                GameDefine.instance.gameplayPauseButton.SetActive(false);
                GameDefine.instance.topBar.SetActive(true);
                break;

			case GameState.PAUSING:
                PopupManager.instance.ShowPopup(PopupName.POPUP_PAUSE, 0.7f, 0f);
                break;
        }
    }

    public void UpdateEndlessLife ( int value) {
        // Shows the first value icons. For example, value 2 with three icons leaves the third
        // hidden; value 0 or less hides them all.
        for ( int i = 0 ; i < listEndlessModeLife.Count ; i ++ ) {
            if (i < value) {
                listEndlessModeLife [i].gameObject.SetActive (true);
            } else {
                listEndlessModeLife [i].gameObject.SetActive (false);
            }
        }
    }

    /// <summary>
    /// Every call drops the pending hide and schedules its own, so each name shows for 2 s.
    /// </summary>
    public void ShowWaveName(string name) {
        tWaveName.text = name;
        tWaveName.gameObject.SetActive(true);
        CancelInvoke("HideWaveName");
        Invoke("HideWaveName", 2f);
    }

    void HideWaveName() {
        tWaveName.gameObject.SetActive(false);
    }

    void OnDisable() {
        tWaveName.gameObject.SetActive(false);
    }

	public void GotoMenu() {
		if (GameplayControl.instance.mainBoss != null) {
			Destroy (GameplayControl.instance.mainBoss.gameObject);
		}
		// Coroutines and invokes stop before the pools are cleared, so no pending wave or stone
		// spawn runs afterwards.
		GameplayControl.instance.StopAllCoroutines ();

		GameplayControl.instance.CancelAllInvokeMethod ();
		PoolManager.ClearAll<Stone> ();
		PoolManager.ClearAll<Enemy> ();
		PoolManager.ClearAll<BulletController> ();
		PoolManager.ClearAll<EnemyClearEffect> ();
		PoolManager.ClearAll<BonusController> ();
		PoolManager.ClearAll<EnemyBullet> ();
		PoolManager.ClearAll<BossBullet> ();
        PoolManager.ClearAll<BullShield9>();
        GameDefine.instance.bossHpBar.gameObject.SetActive(false);
        GameDefine.instance.bossHpBar2.gameObject.SetActive(false);

        PopupManager.instance.CloseAllShowingPopup();
        WindowManager.OpenWindow(GameWindow.GW_MENU);
	}
}
