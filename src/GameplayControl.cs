/*
 * Runs one play session from setup to win. Each enable calls StartNewGame, which resets the
 * player, score, timer and pooled objects and sets up the game mode. Two seconds later StartGame
 * sets the PLAYING state and calls NextWave. NextWave decides, per mode, whether to schedule the
 * next wave, spawn a boss or start the win sequence. The StartWave coroutine reads that wave's
 * enemy or stone data from the GameManager dictionaries and spawns each entry after its delay; a
 * wave with no data goes straight back to NextWave. State shared across calls is waveCount,
 * maxWave, mainBoss and the static instance, which GameplayPopupControl also reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Facebook.Unity;
using System.Linq;

public class GameplayControl : MonoBehaviour {
	private float nextWaveRate = 0f;
	public int endlessBossKilledCount = 0;
    /// <summary>
    /// Set by StartWave to the number of enemy entries in the current wave.
    /// </summary>
    public int enemyInRoundCount = 0;
    public int stoneInRoundCount = 0;
    /// <summary>
    /// MoveEnemyLoop sways this group's transform on local X. StopMoveEnemyLoop kills that tween
    /// and puts x back to 0.
    /// </summary>
    private GameObject enemyActiveParentObj;
	public GameObject loopBackgroundControl;
	public GameObject bPauseWorld;
	public GameObject bPauseUI;
	public GameObject warningEffect;
    /// <summary>
    /// While this is set, CreateBoss returns at once, so a second boss is not spawned.
    /// CleanGamePlayScene and GameplayPopupControl.GotoMenu destroy its object.
    /// </summary>
    public BossController mainBoss;
    public GameplayPopupControl gameplayPopupControl;
    /// <summary>
    /// In campaign this counts 1 to maxWave. In endless it climbs without limit, and every multiple
    /// of 10 is a boss wave. Boss mode sets it to 10.
    /// </summary>
    public int waveCount = 0;
	public static GameplayControl instance;
	public int maxWave = 0;
	public bool checkDrop = false;
    public float lastSpawnShipTime = 0f;
	public Player player;
    public PlayerController playerController;

    SafeInt _score;
    int _time;

	private List<int> listEndlessId = new List<int>();
	public int endlessModeWaveCount = 0;
    public int totalEnemyKilledInOneLevel = 0;
	int _endlessModeLife;
	/// <summary>
	/// The setter also refreshes the life icons, so assigning it is how the UI stays in step.
	/// </summary>
	public int endlessModeLife {
		get {
			return _endlessModeLife;
		}
		set {
			_endlessModeLife = value;
			gameplayPopupControl.UpdateEndlessLife (value);
		}
	}

	/// <summary>
	/// The setter writes mm:ss to the HUD; for example 125 gives minutes 2 and seconds 5, shown as
	/// "02:05". TimeCount adds one each second.
	/// </summary>
	public int time{
		get{ 
			return _time;
		}
		set{ 
			_time = value;
			int minutes = value / 60;
			int seconds = value % 60;
			gameplayPopupControl.tTime.text = minutes.ToString ("00") + ":" + seconds.ToString ("00");
		}
	}

	public SafeInt score{
		get{
			return _score;
		}
		set{ 
			_score = value;
			gameplayPopupControl.tScore.text = value.ToString ();
		}
	}
	public GameObject enemyWarningLeft;
	public GameObject enemyWarningRight;
	public GameObject enemyWarningTop;
	public GameObject enemyWarningBottom;
	public int continuePlayLevel = 0;

	Enemy enemy;
	Stone stoneScr;

	/// <summary>
	/// Reused by CreateStarMoveEffect for every spawn; only x varies.
	/// </summary>
	Vector3 startStarMovePos = new Vector3 (0f, 0f, 0f);
	void Awake(){
		instance = this;
	}

	private void Start(){
		enemyActiveParentObj = PoolManager.GetGroup(true, "Enemy_Active_Group");

		Debug.Log("EnemyActiveobj la : " + enemyActiveParentObj.name);
	}

	private void Update()
	{
		if (nextWaveRate > 0f)
		{
			nextWaveRate -= Time.deltaTime;
		}
	}

	/// <summary>
	/// Every time the component is enabled, a fresh game starts.
	/// </summary>
	void OnEnable(){
		StartNewGame ();
	}

	WaitForSeconds waitCreateEnemy = new WaitForSeconds (0.005f);

	public void StartNewGame(){

		SUGame.Get<SUAdmob> ().RequestInterstitial ();

		if (HUDFPS.instance != null) {
			HUDFPS.ClearValue ();
		}
		GameManager.isLevelShowRatePopup = false;
		continuePlayLevel = 0;

		player.tShieldPercent.gameObject.SetActive (false);
		player.shieldItem.SetActive (false);
		player.shieldRebirth.SetActive (false);
		player.shieldShip8.SetActive (false);

		// CreateStarMoveEffect reschedules itself, so from here the stars keep spawning until
		// CancelInvoke runs in OnDisable or CancelAllInvokeMethod.
		Invoke ("CreateStarMoveEffect", 2f);

		totalEnemyKilledInOneLevel = 0;

		if (SoundManager.instance != null) {
			SoundManager.instance.StopSound ();
			// Random.Range with ints returns 0 to 99, so bg10 wins on 51 to 99 (49 values) and
			// bg11 on 0 to 50. The music restarts only if nothing is playing or a different clip
			// is playing.
			AudioClipType clipType = Random.Range (0, 100) > 50 ? AudioClipType.bg10 : AudioClipType.bg11;	
			if (!SoundManager.instance.AS_MUSIC.isPlaying ) {
				SoundManager.instance.PlayMusic (clipType);
			} else if (SoundManager.instance.AS_MUSIC.clip != SoundManager.instance.GetMusicClip (clipType)) {
				SoundManager.instance.PlayMusic (clipType);
			}
		}

		// Without GameDefine the method stops here, so score, timer, waves and StartGame never
		// begin.
		if (GameDefine.instance == null) {
			return;
		}
        playerController.super = false;
        player.superPowerTime = 0;
        CleanGamePlayScene ();
        score = new SafeInt(0);
        time = 0;
        Time.timeScale = 1;
        player.btUseItemMissile.SetActive(GameManager.isUsingMissile);
        player.btUseItemShield.SetActive(GameManager.isUsingShield);
        player.shipWings.SetActive(false);
        // Starts after one second and repeats every second, incrementing time until the invokes
        // are cancelled.
        InvokeRepeating("TimeCount", 1.0f, 1.0f);
        GameDefine.instance.topBar.SetActive(false);
        GameDefine.instance.gameplayPauseButton.SetActive(true);
		waveCount = 0;
		maxWave = LoadGameData.LoadData (GameManager.currentLevel);
        player.playerCtrl.levelBull=0;
        playerController.realLevelBull= 0;
        player.indexSkin = 0;

		player.ChangePlayer (GameManager.startShipId);
		// A booster ship costs one item: quest and achievement credit, item count minus one and a
		// save. The id is then reset to 0 so the next game does not charge again.
		if (GameManager.startShipId != 0) {
			DailyQuestControl.IncreaseQuestValue (IDDailyQuest.OTHER_USE_3_BOOSTERS, 1);

			AchievementControl.GetAchievementSaveInfo (LanguageKey.msg_use_booster).completedValue ++;
			GameManager.GetShipSaveInfo (GameManager.startShipId, GameManager.startShipSkin).itemCount--;
			GameManager.SaveData ();
			GameManager.startShipId = 0;
			GameManager.startShipSkin = 0;
		}
        if (GameManager.currentGameMode == GameMode.ENDLESS) {
			endlessModeLife = 3;
			gameplayPopupControl.listEndlessModeLife [0].gameObject.SetActive (true);
			AchievementControl.GetAchievementSaveInfo (LanguageKey.msg_play_endless).completedValue ++;
			DailyQuestControl.IncreaseQuestValue (IDDailyQuest.ENDLESS_PLAY_2_TIME, 1);
			gameplayPopupControl.tLevelTitle.text = LanguageManager.GetText (LanguageKey.msg_wave);
			listEndlessId.Clear ();
			// Picks 49 wave definitions up front, each from its own block of four: for i=1 the
			// range is 0 to 3, for i=2 it is 4 to 7, and so on. Each pick's data is loaded into
			// the GameManager dictionaries by its file type, so NextWave can use them later by
			// index.
			for (int i = 1; i < 50; i++) {
				int randomId = Random.Range ((i - 1) * 4, i * 4);
				listEndlessId.Add (randomId);
				LevelDefine.LevelDefineItem levelDefine = GameManager.levelDefine.listLevelDefine[randomId];

				switch (levelDefine.dataFileType) {
				case LevelDefine.DataFileType.CONFIG:
					LoadGameData.LoadConfig (levelDefine.level, levelDefine.wave);
					break;
				
				case LevelDefine.DataFileType.ENEMY:
					LoadGameData.LoadEnemyData (levelDefine.level, levelDefine.wave);
					break;
				
				case LevelDefine.DataFileType.STONE:
					LoadGameData.LoadStoneData (levelDefine.level, levelDefine.wave);
					break;
				}


			}

		} else if (GameManager.currentGameMode == GameMode.CAMPAIGN) {
			gameplayPopupControl.listEndlessModeLife [0].gameObject.SetActive (false);
			gameplayPopupControl.tLevelTitle.text = LanguageManager.GetText (LanguageKey.title_level);
			gameplayPopupControl.tLevel.text = GameManager.currentLevel.ToString ();

		} else if (GameManager.currentGameMode == GameMode.BOSS) {
			gameplayPopupControl.listEndlessModeLife [0].gameObject.SetActive (false);
			waveCount = 10;
			gameplayPopupControl.tLevelTitle.text = LanguageManager.GetText(LanguageKey.btn_boss) + " :";
			// Boss levels appear to be numbered by level / 4; for example level 8 shows 2.
			gameplayPopupControl.tLevel.text = (GameManager.currentLevel / 4).ToString ();

			playerController.levelBull = playerController.maxPower;
		}

        endlessBossKilledCount = 0;
		player.transform.position = new Vector3 (0, -8f, 0);
		player.gameObject.SetActive (true);
		// The 2-second fly-in matches the 2-second delay before StartGame.
		player.transform.DOMove (new Vector3 (0, -4f, 0), 2f);

		Invoke ("StartGame", 2.0f);
	}

	void CreateStarMoveEffect(){
		// Int Random.Range gives x from -4 to 3. The effect then reschedules itself every 0.05 to
		// 0.2 s.
		startStarMovePos.Set (Random.Range (-4, 4), 6f, 0f);
		PoolManager.Spawn<StarMoveEffect> ("StarMoveEffect", startStarMovePos, Quaternion.Euler (0f, 0f, 0f));
		Invoke ("CreateStarMoveEffect", Random.Range (0.05f, 0.2f));
	}

	void OnDisable(){
		CancelAllInvokeMethod ();
		StopAllCoroutines ();
	}


	/// <summary>
	/// Stops the repeating TimeCount, the star chain, any pending StartGame, StartWave or
	/// MoveEnemyLoop, and all coroutines.
	/// </summary>
	public void CancelAllInvokeMethod(){
		CancelInvoke ();
		StopAllCoroutines ();
	}

	void TimeCount(){
		time++;
	}

	void StartGame(){
        GameManager.gameState = GameState.PLAYING;
        NextWave ();
	}

	/// <summary>
	/// Resets waveCount to 1 and plays that wave of the level.
	/// </summary>
	public void StartLevel(int level){
		waveCount = 1;
		StartCoroutine (StartWave (level, waveCount));
	}

	public void NextWave(){
		System.GC.Collect ();
		// The first call, from StartGame, raises waveCount from 0 to 1. Quest and achievement
		// progress is counted each time a further wave is started.
		if ( GameManager.currentGameMode == GameMode.CAMPAIGN ) {
			if ( waveCount < maxWave ) {
				if (GameManager.currentGameMode == GameMode.CAMPAIGN)
				{
					DailyQuestControl.IncreaseQuestValue(IDDailyQuest.CAMPAIN_PASS_30_WAVE, 1);
					AchievementControl.GetAchievementSaveInfo (LanguageKey.msg_pass_wave_campaign).completedValue++;
				}
				waveCount++;
				gameplayPopupControl.ShowWaveName (LanguageManager.GetText (LanguageKey.title_round) + " " + waveCount + "/" + maxWave);
				// The parameterless StartWave runs after the banner, using currentLevel and the
				// updated waveCount.
				Invoke ("StartWave", 2.5f);
			} else {
				if (GameManager.isBossLevel) {
					CreateBoss ();
				} else {
					// The PLAYING check makes the win sequence run once. The "slowmotion" tween is
					// killed and timeScale restored. SetUpdate(true) lets the fly-off run on
					// unscaled time, and ShowWInPopup follows when it completes.
					if (GameManager.gameState == GameState.PLAYING) {
						DOTween.Kill ("slowmotion");
						Time.timeScale = 1;
						player.transform.DOMove (new Vector3 (player.transform.position.x, 10f, 0f), 2f).SetDelay (1.0f).SetUpdate (true).OnComplete (ShowWInPopup);
						GameManager.gameState = GameState.WIN;
					}
				}
			}
		} else if (GameManager.currentGameMode == GameMode.ENDLESS) {
			waveCount ++;
			gameplayPopupControl.tLevel.text = waveCount.ToString ();
			// Keeps the endless record of the highest wave reached.
			if (waveCount > GameManager.dataSave.endlessHighestWave.GetValue()) {
				GameManager.dataSave.endlessHighestWave = new SafeInt (waveCount);
			}
			gameplayPopupControl.ShowWaveName (LanguageManager.GetText (LanguageKey.msg_wave) + " "  + waveCount);

            if (waveCount % 10 != 0) {
                // Waves 1 to 49 reuse the preloaded picks; for example wave 23 uses
                // listEndlessId[22], chosen from 88 to 91 at start. Later non-boss waves pick and
                // load on demand from the same block scheme; wave 51, for example, draws from 200
                // to 203. Unlike campaign, the wave starts at once, without the 2.5 s delay.
                if (waveCount <= listEndlessId.Count) {
                LevelDefine.LevelDefineItem levelDefine = GameManager.levelDefine.listLevelDefine[listEndlessId[waveCount - 1]];
                StartCoroutine(StartWave(levelDefine.level, levelDefine.wave));
            } else {
                int randomId = Random.Range((waveCount - 1) * 4, waveCount * 4);
                LevelDefine.LevelDefineItem levelDefine = GameManager.levelDefine.listLevelDefine[randomId];
                switch (levelDefine.dataFileType)
                {
                    case LevelDefine.DataFileType.CONFIG:
                        LoadGameData.LoadConfig(levelDefine.level, levelDefine.wave);
                        break;

                    case LevelDefine.DataFileType.ENEMY:
                        LoadGameData.LoadEnemyData(levelDefine.level, levelDefine.wave);
                        break;

                    case LevelDefine.DataFileType.STONE:
                        LoadGameData.LoadStoneData(levelDefine.level, levelDefine.wave);
                        break;
                }
                StartCoroutine(StartWave(levelDefine.level, levelDefine.wave));
            }
            } else {
				CreateBoss ();
			}

		} else if (GameManager.currentGameMode == GameMode.BOSS) {
			CreateBoss ();
		}
	}

	void CreateBoss() {
		if (mainBoss != null) {
			return;
		}
		int bossIndex=0;
		// Campaign and boss mode map four levels per boss; for example level 8 gives index 1.
		// Endless maps ten waves per boss; for example wave 30 gives index 2.
		if ( GameManager.currentGameMode == GameMode.CAMPAIGN || GameManager.currentGameMode == GameMode.BOSS) {
            bossIndex = GameManager.currentLevel / 4 - 1;
		} else {
            bossIndex = waveCount / 10 - 1;
		}
			
		// An index outside the prefab list, such as -1 for levels 1 to 3, skips the boss and goes
		// straight to the win sequence.
		if (bossIndex < GameDefine.instance.listBossPrefap.Count && bossIndex >= 0 ) {
			GameObject boss=Instantiate (GameDefine.instance.listBossPrefap[bossIndex], new Vector3(0f, 10f, 0f), Quaternion.Euler (0f, 0f, 0f));
			mainBoss = boss.GetComponent<BossController> ();
			mainBoss.bossId = bossIndex;
			warningEffect.SetActive (true);
			// Shakes the background for 3 s with strength 0.5 and vibrato 7 or 8, since the int
			// Random.Range excludes 9.
			loopBackgroundControl.transform.DOShakePosition (3f, 0.5f, Random.Range (7, 9), 90, false);
		} else {
			DOTween.Kill ("slowmotion");
			Time.timeScale = 1;
			player.transform.DOMove (new Vector3 (player.transform.position.x, 10f, 0f), 2f).SetDelay (1.0f).SetUpdate (true).OnComplete (ShowWInPopup);
			GameManager.gameState = GameState.WIN;
		}
	}

	void ShowWInPopup() {
		Debug.Log ("CurrentLevel : " + GameManager.currentLevel);
		if (GameManager.currentLevel <= 10) {
			if (GameManager.dataSave.rateStar < 5) {
				// Asks for a rating at levels 4, 7 and 10 only. The level > 3 test is needed
				// because in C# (1 - 4) % 3 is 0. When the rate popup shows, the method returns
				// without setting WIN_POPUP.
				if (GameManager.currentLevel == 4 || ((GameManager.currentLevel - 4) % 3 == 0 && GameManager.currentLevel > 3)) {
					if (GameManager.rated == false) {
						PopupManager.instance.ShowPopup (PopupName.POPUP_RATE, 0.7f, 0f);
						GameManager.isLevelShowRatePopup = true;
						return;
					}
				}
			}
		}


		GameManager.gameState = GameState.WIN_POPUP;
		gameplayPopupControl.ShowPopup ();
	}


	/// <summary>
	/// Called by name through Invoke, which cannot pass arguments, so it forwards currentLevel and
	/// waveCount to the coroutine.
	/// </summary>
	public void StartWave(){
        StartCoroutine(StartWave(GameManager.currentLevel, waveCount));
	}

	IEnumerator SpawEnemy(EnemyObject eObj, float time, float timeMoveLoop){
		// WaitForSeconds runs on scaled time, so a change to timeScale stretches or shrinks the
		// delay.
		yield return new WaitForSeconds (time);
		enemy = PoolManager.Spawn<Enemy> ("Enemy", new Vector3 (0, 30f, 0), Quaternion.Euler (0f, 0f, 0f));
		if ( enemy != null) {
			enemy.eObj = eObj;
			enemy.Fly ();
		}
    }

    public IEnumerator StartWave(int level, int wave){
		// Stops the previous wave's sway and puts the group back at x = 0 before the new wave
		// spawns.
		CancelInvoke ("MoveEnemyLoop");
		StopMoveEnemyLoop ();

        if (GameManager.EnemyDataDict.ContainsKey(level) && GameManager.EnemyDataDict [level].ContainsKey (wave)) {
				float tMax = 0f;
				// tMax is the latest arrival time among the entries. For example, entries of
				// (delay 1, move 3) and (delay 2, move 1.5) give max(4, 3.5) = 4, so the sway
				// starts at 4 s.
				for (int i = 0; i < GameManager.EnemyDataDict [level] [wave].Count; i++) {
					EnemyObject eObj = GameManager.EnemyDataDict [level] [wave] [i];
					float tMove = eObj.durationMove;
					if ((tMove + eObj.delayTimeStart) > tMax) {
						tMax = tMove + eObj.delayTimeStart;
					}
				}

				Invoke ("MoveEnemyLoop", tMax);

                enemyInRoundCount = GameManager.EnemyDataDict[level][wave].Count;
                yield return null;
                // Sorts the shared list in place by start delay. This happens after one frame's
                // yield.
                GameManager.EnemyDataDict[level][wave].Sort(delegate (EnemyObject x, EnemyObject y)
                {
                    return x.delayTimeStart.CompareTo(y.delayTimeStart);
                });
                int enemyCount = GameManager.EnemyDataDict[level][wave].Count;
                for (int i = 0; i < enemyCount; i++) {
                    EnemyObject eObj = GameManager.EnemyDataDict[level][wave][i];
                    StartCoroutine(SpawEnemy(eObj, eObj.delayTimeStart, 1f));
					// The first path point chooses a warning: left or right when x is beyond ±6
					// with y inside ±6, where the marker follows that y; bottom when y < -6; top
					// when y > 6. With several enemies on one side, the last one sets the marker's
					// y.
					Vector3 firstPathEnemy = eObj.paths [0];
					if (firstPathEnemy.x < -6f && firstPathEnemy.y < 6f && firstPathEnemy.y > -6f ) {
						if (enemyWarningLeft.activeInHierarchy == false) {
							enemyWarningLeft.SetActive (true);
						}
						enemyWarningLeft.transform.position = new Vector3 (enemyWarningLeft.transform.position.x, firstPathEnemy.y, 0f);
					}

					if (firstPathEnemy.x > 6f && firstPathEnemy.y < 6f && firstPathEnemy.y > -6f ) {
						if (enemyWarningRight.activeInHierarchy == false) {
							enemyWarningRight.SetActive (true);
						}
						enemyWarningRight.transform.position = new Vector3 (enemyWarningRight.transform.position.x, firstPathEnemy.y, 0f);
					}

					if (firstPathEnemy.y < -6f) {
						if (enemyWarningBottom.activeInHierarchy == false) {
							enemyWarningBottom.SetActive (true);
						}
					}

					if (firstPathEnemy.y > 6f) {
						if (enemyWarningTop.activeInHierarchy == false) {
							enemyWarningTop.SetActive (true);
						}
					}
                }


        } else if ((!GameManager.EnemyDataDict.ContainsKey(level) && GameManager.StoneDataDict.ContainsKey(level) && GameManager.StoneDataDict[level].ContainsKey(wave)) || ( GameManager.EnemyDataDict.ContainsKey(level) && !GameManager.EnemyDataDict[level].ContainsKey(wave) && GameManager.StoneDataDict.ContainsKey(level) && GameManager.StoneDataDict[level].ContainsKey(wave))) {
			List<StoneObject> listStone = GameManager.StoneDataDict [level] [wave];
			float rot = 0;
			if (GameManager.currentLevel == 25) {
				Debug.Log ("Pos Spawn la : " + listStone [0].posSpawn);
			}
			// The first stone's spawn x sets a shared tilt: 30 degrees when negative, -30 when
			// positive, 0 when it is exactly 0.
			if (listStone[0].posSpawn.x < 0f) {
				rot = 30f;
			} else if (listStone[0].posSpawn.x > 0f) {
				rot = -30f;
			}

			// The largest hp becomes scale 1 in SpawnStone; smaller stones shrink in proportion.
			float maxHp = 0f;
			for ( int i = 0 ; i < listStone.Count ; i ++ ) {
				maxHp = listStone [i].hp > maxHp ? listStone [i].hp : maxHp;
			}
            stoneInRoundCount = listStone.Count;
			for ( int i = 0 ; i < listStone.Count ; i ++ ) {
				if (GameManager.currentLevel == 25) {
					Debug.Log ("Rot la  : " + rot);
				}
                StartCoroutine(SpawnStone(listStone[i], rot, maxHp));
			}
		} else {
			// With no data of either kind, the wave is skipped and the next one is chosen at once.
			NextWave ();
		}
	}

	IEnumerator SpawnStone(StoneObject stoneObject, float rot, float maxHp){
		float t = stoneObject.delayTime;
		// The delay counts down only while PLAYING, so pausing or any other state freezes it.
		while (t > 0f) {
			if (GameManager.gameState == GameState.PLAYING) {
				t -= Time.deltaTime;
			}
			yield return null;
		}
        stoneScr = PoolManager.Spawn<Stone>("Stone", new Vector3(10f, 10f, 10f), Quaternion.Euler(0f, 0f, 0f));
        if (stoneScr != null) {
            // A y of 0 stands for the default height of 9; any other y is shifted up by 3.
            if (stoneObject.y != 0) {
                stoneScr.transform.position = new Vector3(stoneObject.x, stoneObject.y + 3f, 0f);
            } else {
                stoneScr.transform.position = new Vector3(stoneObject.x, 9f, 0f);
            }
            stoneScr.transform.rotation = Quaternion.Euler(0f, 0f, rot);
            stoneScr.stoneObj = stoneObject;
            // For example, hp 50 with maxHp 200 gives scale 0.25.
            float scaleRatio = stoneObject.hp / maxHp;
            stoneScr.transform.localScale = new Vector3(scaleRatio, scaleRatio, 1f);
        }
    }

	void Test() {
		List<EnemyObject> listEnemy = GameManager.EnemyDataDict [1] [3];
		for ( int i = 0 ; i < listEnemy.Count ; i ++ ) {
			Enemy enemy = PoolManager.Spawn<Enemy> ("Enemy", new Vector3 (10f, 10f, 10f), Quaternion.Euler (0f, 0f, 0f));
			enemy.eObj = listEnemy [i];
            enemy.Fly();
		}
    }


	/// <summary>
	/// Removes any bosses, both mainBoss and every object tagged "Boss". It then clears every
	/// gameplay pool and hides both boss health bars.
	/// </summary>
	public void CleanGamePlayScene(){
		if (instance.mainBoss != null) {
			Destroy (instance.mainBoss.gameObject);
		}

		GameObject[] listBoss = GameObject.FindGameObjectsWithTag ("Boss");
		if (listBoss.Length > 0) {
			for (int i = 0; i < listBoss.Length; i++) {
				Destroy (listBoss [i]);
			}
		}
		PoolManager.ClearAll<Stone> ();
		PoolManager.ClearAll<Enemy> ();
		PoolManager.ClearAll<BulletController> ();
		PoolManager.ClearAll<EnemyClearEffect> ();
		PoolManager.ClearAll<BonusController> ();
		PoolManager.ClearAll<EnemyBullet> ();
		PoolManager.ClearAll<BossBullet> ();
        PoolManager.ClearAll<BullShield9>();
		GameDefine.instance.bossHpBar.gameObject.SetActive (false);
		GameDefine.instance.bossHpBar2.gameObject.SetActive (false);
	}

	void StopMoveEnemyLoop () {
		if (enemyActiveParentObj != null) {
			enemyActiveParentObj.transform.DOKill ();
			Vector3 pos = enemyActiveParentObj.transform.position;
			pos.x = 0;
			enemyActiveParentObj.transform.position = pos;
		}
	}

	void MoveEnemyLoop() {
		float duration = 2f;
		float xMin = -0.5f;
		float xMax = 0.5f;
		if (enemyActiveParentObj == null) {
			enemyActiveParentObj = PoolManager.GetGroup (true, "Enemy_Active_Group");
		}

		// Moves to -0.5 over 1 s, then loops linearly between -0.5 and 0.5 every 2 s on scaled
		// time, until StopMoveEnemyLoop kills it.
		enemyActiveParentObj.transform.DOLocalMoveX (xMin, duration / 2f).OnComplete (delegate {
			enemyActiveParentObj.transform.DOLocalMoveX (xMax, duration).SetLoops (9999, LoopType.Yoyo).SetEase (Ease.Linear).SetUpdate (false);
		});
	}
}
