using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;
using CodeStage.AntiCheat.ObscuredTypes;

public class LevelManager : MonoBehaviour {

	public static LevelManager instance;
	public GameData gameData;
	public InGameUIManager uiManager;
	public GameState gameState;

	[HideInInspector]public ObscuredInt chestCollected = 0;
	[HideInInspector] public ObscuredInt elixirCollected = 0;
	ObscuredInt _curLevel;
	public ObscuredInt curLevel { 
		get{ return _curLevel; } 
		set{ 
			_curLevel = value;  
			uiManager.UpdateLevelText((int)_curLevel);
		} 
	}
	ObscuredInt _curScore;
	public ObscuredInt curScore {
		get{ return _curScore; } 
		set{ 
			_curScore = value; 
			uiManager.UpdateScoreText((int)_curScore);
		} 
	}
	public float elapsedTime;
	ObscuredFloat _timerMax;
	public ObscuredFloat maxTimer { get{ return _timerMax; } }
	ObscuredFloat _curTimer;
	public ObscuredFloat curTimer { 
		get{ return _curTimer; } 
		private set { 
			// Every write is clamped to the current maximum, so time bonuses added through this
			// setter can never push the countdown past maxTimer.
			if (value >= _timerMax) {
				_curTimer = _timerMax;
			}else {
				_curTimer = value; 
			}
			uiManager.UpdateTimer (_curTimer, _timerMax); 
		} 
	}
	ObscuredInt _curHint;
	public ObscuredInt curHint { 
		get{ return _curHint;} 
		set{
			_curHint = value; 
			uiManager.UpdateHintText((int)_curHint);
			if (curHint > 0){
				uiManager.SetHintInteractable(true);
			} else {
				uiManager.SetHintInteractable(false);
			}
		} 
	}
	int _revCost;
	public int revCost { get{ return _revCost; } private set { _revCost = value; } }
	ObscuredInt _goldCoinsEarned;
	public ObscuredInt goldCoinsEarned { 
		get{ return _goldCoinsEarned;} 
		set{ 
			_goldCoinsEarned = value; 
			uiManager.UpdateGoldText((int)_goldCoinsEarned);
		} 
	}
	bool _timerFlashing;
	int _reviveRetries;

	[HideInInspector] public bool runTimer = true;
	[HideInInspector] public int keysPickedUp;
	[HideInInspector] public int ghostKilled;
	[HideInInspector] public int tilesPassed;
	[HideInInspector] public int forestLevelPassed;
	[HideInInspector] public int volcanoLevelPassed;
	[HideInInspector] public int articLevelPassed;
	[HideInInspector] public int templeLevelPassed;
	[HideInInspector] public int bonusLevelPassed;
	MovementEffects.Timing _mTiming;
    [HideInInspector] public bool canQuit;

	public GameObject magicalParticle;
	public GameObject portalParticle;

	int _hintUsed;

	#region Unity Stuff
	void Awake(){
		instance = this;
		_timerMax = gameData.maxTimer;
		_reviveRetries = gameData.maxRetries;
		// Each manager gets its own Timing component, which Start makes the shared instance so
		// coroutines here run on it.
		_mTiming = gameObject.AddComponent<MovementEffects.Timing>();
	}

	void Start(){
		gameState = GameState.LOADING;
		CharacterManager.instance.LoadCharacters ();
		CharacterManager.instance.ActivatePowerUp(CharacterPowerTrigger.PRE_GAME);

		if (PlayerData.instance.playCount <= 1 && !TutorialDataHolder.instance.free_elixir_tutorial){
			uiManager.DisableHint();
		}

		elapsedTime = 0f;
		chestCollected = 0;
		bonusLevelPassed = 0;
		templeLevelPassed = 0;
		articLevelPassed = 0;
		volcanoLevelPassed = 0;
		forestLevelPassed = 0;
		keysPickedUp = 0;
		ghostKilled = 0;
		tilesPassed = 0;
		curScore = 0;
		curLevel = 1;
		curTimer = _timerMax;
		curHint = PlayerData.instance.playerElixir;
		if (curHint <= 0){
			uiManager.SetHintInteractable(false);
		}
		revCost = 0;
		goldCoinsEarned = 0;
		_reviveRetries = gameData.maxRetries;
		MovementEffects.Timing.Instance = _mTiming;
	}

	void Update(){
#if UNITY_EDITOR
		if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			++chestCollected;
		}

		if (Input.GetKeyDown(KeyCode.Alpha2))
		{
			goldCoinsEarned += 50;
		}

		if (Input.GetKeyDown(KeyCode.LeftShift)){
			curTimer = 2f;
		}
#endif
		if (gameState == GameState.PLAYING && !TutorialManager.instance.runningTutorial && runTimer) {
			elapsedTime += Time.deltaTime;
			curTimer = curTimer - Time.deltaTime;
			// The flashing flag makes the alert start and stop only once per crossing of the
			// warning threshold instead of every frame.
			if (curTimer <= gameData.alertWarningTimer && !_timerFlashing) {
				_timerFlashing = true;
				SoundManager.instance.PlayLoopSFX (AudioID.TIME_ALERT);
                uiManager.StartTimerFlash();
                NodeManager.instance.ShakeNodes();
				if (!TutorialManager.instance.elixirUseTutorialCompleted && curHint > 0 && PlayerData.instance.playCount >= 1) {
					TutorialManager.instance.AppendTutorial (TutorialType.ELIXIR_3);
					TutorialManager.instance.StartTutorial ();
				}
			} else if(curTimer > gameData.alertWarningTimer && _timerFlashing){
				_timerFlashing = false;
				SoundManager.instance.StopLoopSFX ();
                uiManager.StopTimerFlash();
                NodeManager.instance.StopNodeShakes();
            }

			// Setting ENDED here stops this block from running again, so TriggerGameEnd is started
			// only once per timeout.
			if (curTimer <= 0) {
				NodeManager.instance.StopNodeShakes ();
				SoundManager.instance.StopLoopSFX ();
				gameState = GameState.ENDED;
				Timing.RunCoroutine (TriggerGameEnd());
			}
		}
	}

	void OnDestroy(){
		instance = null;
	}

	void OnApplicationFocus(bool focusStatus){
		if (gameState != GameState.PAUSED && !focusStatus && gameState != GameState.ENDED) {
			Timing.RunCoroutine (WaitForGameToStartThenPause ());
		}
	}

	/// <summary>
	/// The pause is deferred until play starts, so losing focus while loading or in a revive pauses
	/// the game once it resumes.
	/// </summary>
	IEnumerator<float> WaitForGameToStartThenPause(){
		while (gameState != GameState.PLAYING) {
			yield return 0.0f;
		}
		PauseGame ();
	}
	#endregion

	#region Function
	public void ClearedCurrentLevel(){
		CharacterManager.instance.ActivatePowerUp (CharacterPowerTrigger.BOARD_CLEAR);
		// The score gain is level times whole seconds left, read before the level rises and before
		// the clear bonus is added; e.g. level 3 with 12.7 s left adds 36.
		curScore += (int)curLevel * (int)_curTimer;
		++curLevel; 

		curTimer += gameData.timerIncrementOnClear;

		if (curHint > 0){
			uiManager.SetHintInteractable(true);
		} else {
			uiManager.SetHintInteractable(false);
		}
	}

	public void StartGame(){

		SoundManager.instance.StopBGM ();
		SoundManager.instance.RaiseBGMVolume ();
		SoundManager.instance.PlayBGM (AudioID.GAME_BGM, true);

        elapsedTime = 0f;
        curTimer = _timerMax;
        revCost = 0;
        _timerFlashing = false;
        keysPickedUp = 0;
        ghostKilled = 0;
        tilesPassed = 0;
        chestCollected = 0;
        _reviveRetries = gameData.maxRetries;
		curHint = PlayerData.instance.playerElixir;

		// Fragment characters skip ahead through SkipLevelRoutine, which leaves score, level and
		// game state as they are.
		if(CharacterManager.instance.GetCurrentChar().mIsFragmentChar) {
			Timing.RunCoroutine(SkipLevelRoutine());
		} else {
			curScore = 0;
			curLevel = 1;
			gameState = GameState.PLAYING;
		}

		if (curHint > 0){
			uiManager.SetHintInteractable(true);
		}

		if (!TutorialManager.instance.basicTutorialCompleted && !NodeManager.instance._isTesting){
			TutorialManager.instance.AppendTutorial (TutorialType.BASIC_1);
			TutorialManager.instance.StartTutorial ();
		}

		if (PlayerData.instance.playCount == 1 && !TutorialDataHolder.instance.free_elixir_tutorial){
			TutorialManager.instance.AppendTutorial (TutorialType.ELIXIR);
			TutorialManager.instance.StartTutorial ();
		}
	}

	public void PauseGame(){
		uiManager.inPause = true;
		gameState = GameState.PAUSED;
		uiManager.OpenPanel (UIPanelType.PAUSE);
		NodeManager.instance.PauseBoard ();
        PlayerData.instance.OverrideData(true, false);
	}

	public void ResumeGame(){
		NodeManager.instance.revivingPlayer = false;
		gameState = GameState.PLAYING;
		NodeManager.instance.ResumeBoard ();
	}

	public void UseHint(bool disableHint = true){
		++_hintUsed;
		CharacterManager.instance.ActivatePowerUp (CharacterPowerTrigger.ELIXIR_USE);
		if (AchievementController.instance != null) {
			++AchievementController.instance.mAchievementList [AchievementType.USE_ELIXIR].mProgress;
		}

		--curHint;
		curTimer += gameData.timerIncreaseOnUseElixir; 

		if (disableHint) {
			uiManager.SetHintInteractable (false);
		}
	}

	IEnumerator<float> TriggerGameEnd(){
		_timerFlashing = false;
		uiManager.StopTimerFlash ();
		PlayerData.instance.OverrideData (true, false);
		NodeManager.instance.DropCurrentBoard ();
		// Each timeout raises the elixir price of the next revive by one, and StartGame resets it
		// to zero.
		++revCost;

		yield return Timing.WaitForSeconds (1.0f);

		// A revive is offered only while retries remain and the player has finished at least one
		// earlier game.
		if (_reviveRetries <= 0 || PlayerData.instance.playCount < 1) {
			GameOfficiallyOver ();
		} else {
			uiManager.OpenPanel (UIPanelType.REVIVE);
		}
	}

	public void RevivePlayer(bool useElixir){
		NodeManager.instance.revivingPlayer = true;
        SoundManager.instance.UnPauseBGM ();
		--_reviveRetries;

		if (useElixir) {
			// Only the elixir path charges revCost; the hint count is then reloaded from the
			// stored elixir total.
			PlayerData.instance.playerElixir -= revCost;
		}

		curHint = PlayerData.instance.playerElixir;
		NodeManager.instance.RaiseCurrentBoard ();
		uiManager.CloseRevivePanel ();

		if (AchievementController.instance != null) {
			++AchievementController.instance.mAchievementList [AchievementType.REVIVE_COUNT].mProgress;
		}

		if (curHint > 0){
			uiManager.SetHintInteractable(true);
		}

		curTimer += gameData.timerIncreseOnRevive;
	}

	public void GameOfficiallyOver(){

		// curLevel counts the level being played, so the last cleared level is one less than it.
		if ((int)curLevel - 1 > (int)PlayerData.instance.bestLevel){
			int clearedLevel = (int)curLevel - 1;
			int bestLevel = (int)PlayerData.instance.bestLevel;
			// Every multiple of ten above the old best, up to the newly cleared level, is reported
			// once; e.g. best 8 and cleared 31 reports 10, 20 and 30, best 10 and cleared 20 reports 20.
			for (int i=bestLevel+1; i<=clearedLevel; ++i){
				if (i % 10 == 0 && i > 0){
					AnalyticsManager.instance.ReportProgressLevel (i);
				}
			}
		}

		// The play count rises before saving, so the saved data and later tutorial checks see the
		// finished game.
		++PlayerData.instance.playCount;
		CharacterManager.instance.ActivatePowerUp (CharacterPowerTrigger.END_GAME);
		PlayerData.instance.OverrideData (true,true);

		if (AchievementController.instance != null) {
            AchievementController.instance.UpdateProgress();
            AchievementController.instance.UpdateAchievements();
		}
		uiManager.OpenGameOverPanel ();
	}

	public void IncreaseMaxTime(float increment){
		// Raising the maximum does not refill the current timer; it only lets later additions
		// climb higher.
		_timerMax += increment;
	}

	public void CheckTimeRemainingAndScore(float percentage){
		// One gold coin is earned when the time left is above the given percentage of the maximum;
		// e.g. 50 with a 60 s maximum needs more than 30 s.
		if (_curTimer > _timerMax * (percentage/100.0f)) {
			++goldCoinsEarned;
		}
	}

	public void ExtraTime(float extra){
		curTimer += extra;
	}

	public void IncreaseGoldEarned(int amount){
		PlayerData.instance.playerGold += amount;
		goldCoinsEarned += amount;
	}

	public void IncreaseElixirEarned(int amount){
		PlayerData.instance.playerElixir += amount;
		elixirCollected += amount;
	}

	public void IncreaseFragmentEarned(FragmentScript fragObj){
		PlayerData.instance.IncreaseFragmentCount (fragObj);
	}

	IEnumerator<float> SkipLevelRoutine(){
		PlayerController.instance.LiftPlayer ();

		SoundManager.instance.PlaySFX (AudioID.FRAGMENT_POWER);

		magicalParticle.transform.position = PlayerController.instance.characterObject.transform.position + Vector3.up * 0.4f;
		magicalParticle.SetActive (true);
		portalParticle.SetActive (true);

		yield return Timing.WaitForSeconds (1.3f);

		float animTime = 2.0f;
		int powerLevel = CharacterDataHandler.instance.GetPowerLevel(CharacterManager.instance.GetMainCharID()) + 1; 
		NodeManager.instance.SkipLevels (powerLevel, animTime);

		yield return Timing.WaitForSeconds (animTime);
	}

	#endregion

	public int GetHintUsed(){
		return _hintUsed;
	}

	public int GetReviveRetries(){
		return _reviveRetries;
	}

	public bool UnderGuidance(){
		// Guidance lasts through level 5 of each of the player's first five games.
		return ((int)curLevel <= 5 && PlayerData.instance.playCount < 5);
	}
	#region CallBacks
	#endregion
}
