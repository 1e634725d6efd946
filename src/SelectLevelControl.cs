/*
 * Runs the level select screen. On enable it sets the tab captions, keeps the home music playing,
 * shows the star total and the panel for GameManager.currentGameMode, and may open the level popup
 * after a delay. Start links the campaign level buttons into a path and aims the camera at the
 * highest reached level, and Update scrolls the path's line texture. A related-app item appears
 * only while the reached level lies inside a range read from remote config.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Collections;

using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SelectLevelControl : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it refers to the most recently awakened instance.
	/// </summary>
	public static SelectLevelControl instance;
    List<LevelButton> listLevelButton;
    public GameObject levelButtonGroup;
    public CameraDrag cameraDrag;
    public Text tTotalStar;
    public GameObject campaignUI;
    public GameObject endlessUI;
    public GameObject bossUI;
    public Sprite sprTab;
    public Sprite sprTabHighlight;
    public List<Button> listTabButton;
	public Text tTabCampaign;
	public Text tTabEndless;
	public Text tTabBoss;
	public ExchangeItem otherGameItem;
	public OtherGameDatabase otherGameDatabase;

	IEnumerator ShowPopupLevelCrt;

	void Awake()
	{
		instance = this;
	}

    void OnEnable()
    {
		tTabCampaign.text = LanguageManager.GetText (LanguageKey.btn_campaign);
		tTabEndless.text = LanguageManager.GetText (LanguageKey.btn_endless);
		tTabBoss.text = LanguageManager.GetText (LanguageKey.btn_boss);
		if (SoundManager.instance != null)
		{
            SoundManager.instance.StopSound();
            // Music restarts only when nothing is playing or a different clip is loaded, so coming
            // back to this screen does not restart HOME_2 from the beginning.
            if (!SoundManager.instance.AS_MUSIC.isPlaying)
            {
                SoundManager.instance.PlayMusic(AudioClipType.HOME_2);
            }
            else
            {
                if (SoundManager.instance.AS_MUSIC.clip != SoundManager.instance.GetMusicClip(AudioClipType.HOME_2))
                {
                    SoundManager.instance.PlayMusic(AudioClipType.HOME_2);
                }
            }
		}
        GameDefine.instance.topBar.SetActive(true);
        tTotalStar.text = GameManager.GetTotalStar(1, GameManager.dataSave.levelMax.GetValue()).ToString();

        ShowGameModeUI((int)GameManager.currentGameMode);

        if (GameManager.isAutoShowPopupLevel)
        {
            // Any pending popup coroutine is stopped and the flag is cleared, so one request opens
            // the level popup only once.
            if (ShowPopupLevelCrt != null) StopCoroutine(ShowPopupLevelCrt);

            GameManager.isAutoShowPopupLevel = false;

            ShowPopupLevelCrt = ShowPopupLevel();
            StartCoroutine(ShowPopupLevelCrt);
        }
		StartCoroutine (LoadAndShowOtherGame ());
    }
	/// <summary>
	/// The item starts hidden, and the config values are read one frame later.
	/// </summary>
	public IEnumerator LoadAndShowOtherGame()
	{
		otherGameItem.gameObject.SetActive(false);
		yield return null;

		int levelShowOtherGame = SUGame.Get<SURemoteConfig>().Level_show_related_app;
        int levelHideOtherGame = SUGame.Get<SURemoteConfig>().Level_hide_related_app;
        string otherGameUrl = SUGame.Get<SURemoteConfig>().Related_app_url;
        string otherGameIconUrl = SUGame.Get<SURemoteConfig>().Icon_Url;
        int levelMax = GameManager.dataSave.levelMax.GetValue();
       
        // The range includes its lower bound and excludes its upper one: with show 5 and hide 20,
        // levels 5 through 19 show the item and level 20 hides it.
        if (levelMax >= levelShowOtherGame && levelMax < levelHideOtherGame)
		{
			otherGameItem.gameObject.SetActive(true);
			if (otherGameItem.info == null)
				otherGameItem.info = new OtherGameModule();
           
            otherGameItem.info.playStoreUrl = otherGameUrl;
            otherGameItem.info.iconUrl = otherGameIconUrl;
            // Init is called by name after 0.1 seconds rather than at once.
            otherGameItem.Invoke ("Init", 0.1f);
        }
	}

    IEnumerator ShowPopupLevel()
    {
        // Back presses are blocked from the start of the one-second wait; TopBarControl.Back
        // ignores them until the flag is set again.
        GameManager.canClickBackButton = false;
        yield return new WaitForSeconds(1f);
        PopupManager.instance.ShowPopup(PopupName.POPUP_LEVEL, 0.7f, 0f);        
    }

    LevelButton[] levelsButton;
    void Start()
    {
        float maxHeight = 0, minHeight = 0;

        // Inactive buttons are included, so hidden level buttons are still part of the path.
        levelsButton = levelButtonGroup.GetComponentsInChildren<LevelButton>(true);

        if (levelsButton[0].transform.position.y < minHeight)
        {
            minHeight = levelsButton[0].transform.position.y;
        }
        // Each button from index 1 draws a line to the one before it, and the loop tracks the
        // highest y for the camera's upper bound.
        for (int i = 1; i < levelsButton.Length; i++)
        {
            levelsButton[i].CreateLine(levelsButton[i-1]);

            if (levelsButton[i].transform.position.y > maxHeight)
            {
                maxHeight = levelsButton[i].transform.position.y;
            }


            // The camera target becomes the button whose level equals levelMax, so the view opens
            // at the furthest level reached.
            if (levelsButton[i].level == GameManager.dataSave.levelMax.GetValue())
            {
                cameraDrag.target = new Vector3(0f, levelsButton[i].transform.position.y, -10f);
            }
        }

        // The drag limit sits two units above the highest button.
        cameraDrag.maxPoint = new Vector3(0, maxHeight + 2, 0);
    }

    /// <summary>
    /// Tab buttons are matched to game modes by list index, so their order must follow the GameMode
    /// values.
    /// </summary>
    public void ShowGameModeUI(int _gameModeId)
    {
        ShowGameModeUI((GameMode)_gameModeId);

        for (int i = 0; i < listTabButton.Count; i++)
        {
            if (i == _gameModeId)
            {
                listTabButton[i].image.sprite = sprTabHighlight;
            }
            else
            {
                listTabButton[i].image.sprite = sprTab;
            }
        }
    }


    float lineOffset;
	Vector2 _lineOffsetVector;

    /// <summary>
    /// The offset grows by the frame time until it reaches 1, then resets to 0 on that frame
    /// without moving the texture. This gives a scroll that repeats about once a second.
    /// </summary>
    public void UpdateLineOffset()
    {
        if (lineOffset < 1f)
        {
            lineOffset += Time.deltaTime;
			_lineOffsetVector.Set (lineOffset,0f);
			GameDefine.instance.levelLineMaterial.SetTextureOffset("_MainTex", _lineOffsetVector);
        }
        else
        {
            lineOffset = 0f;
        }
    }

    void Update()
    {
        UpdateLineOffset();
    }

    /// <summary>
    /// Only the campaign mode shows the level button group. The chosen mode is stored in
    /// GameManager, so the next OnEnable reopens it.
    /// </summary>
    public void ShowGameModeUI(GameMode _gameMode)
    {
        switch (_gameMode)
        {
            case GameMode.CAMPAIGN:
                bossUI.SetActive(false);
                endlessUI.SetActive(false);
                levelButtonGroup.SetActive(true);
                campaignUI.SetActive(true);
                break;
            case GameMode.ENDLESS:
                bossUI.SetActive(false);
                endlessUI.SetActive(true);
                levelButtonGroup.SetActive(false);
                campaignUI.SetActive(false);
                break;
            case GameMode.BOSS:
                bossUI.SetActive(true);
                endlessUI.SetActive(false);
                levelButtonGroup.SetActive(false);
                campaignUI.SetActive(false);
                break;
        }

        GameManager.currentGameMode = _gameMode;
    }
}
