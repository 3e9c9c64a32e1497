/*
 * Drives the in-game HUD and the Escape key during a level. Callers push score, gold, level, hint
 * and timer values through the Update methods; the score counts up in a MEC coroutine.
 * OpenInGameMenu opens the in-game panel and starts play after a delay, with or without the GO
 * graphic; revive shows the same graphic but resumes instead. StartTimerFlash and StopTimerFlash
 * must be paired, since the first starts looping tweens and a self-restarting coroutine tagged
 * HintJump that only the second stops.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using UnityEngine;
using MovementEffects;
using TMPro;
using UnityEngine.UI;

public class InGameUIManager : UIManager 
{
	public TextMeshProUGUI levelText;
	public TextMeshProUGUI goldText;
	public TextMeshProUGUI scoreText;
	public TextMeshProUGUI timerText;
	public TextMeshProUGUI hintText;

	public Image timerImage;
	public Image timerFlashImage;
	public Image goldUIImage;
    public SCButton hintButton;

	public Image goImage;
	public Color cameraStartColor, cameraCriticalColor;

	/// <summary>
	/// Value the score count-up starts from; it changes only when a count-up runs to its end.
	/// </summary>
	int _myScoreCounter;

	public GameObject goldParticle;
	IEnumerator<float> updateScoreRoutine;
	public string richTagForScore;

	[HideInInspector]
	public bool inPause;

	public FreeGoldTutorial freeGoldTut;
    public FragmentUITutorial fragmentTut;

	/// <summary>
	/// Hint button position captured in Start, used to undo any offset left by a jump killed
	/// midway.
	/// </summary>
	Vector3 hintResetPos;

	/// <summary>
	/// Set once Home has been triggered from game over, so repeated Escape presses cannot trigger
	/// it again.
	/// </summary>
	bool _alreadyQuit;

    protected override void Start ()
    {
        base.Start ();
        _myScoreCounter = 0;
        
        timerFlashImage.DOFade (0f, .001f);
        timerFlashImage.gameObject.SetActive (false);

		hintResetPos = hintButton.GetComponent<RectTransform> ().anchoredPosition;

    }

	void Update()
	{
		if (Input.GetKeyDown (KeyCode.Space))
		{
			GameOverUIPanel panel = GetUIPanel (UIPanelType.GAME_OVER) as GameOverUIPanel;
			panel.adBird.SetUpAdBird ();
		}

		// Escape is ignored during tutorials, with no active panel, while reviving, while a
		// purchase is shown, or mid-transition.
		if (TutorialManager.instance.runningTutorial) return;

		if (_curActivePanel == null || NodeManager.instance.revivingPlayer || isShowingPurchase || isTransitioning) return;

		// While playing, Escape pauses. On any panel but game over, an open prompt closes first,
		// then the active panel's own back action runs. On game over it goes home at most once,
		// and only when LevelManager allows quitting.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (LevelManager.instance.gameState == GameState.PLAYING) {
				SoundManager.instance.PlaySFX (AudioID.CLICK_02);
				LevelManager.instance.PauseGame ();
			} else if (_curActivePanel.panelType != UIPanelType.GAME_OVER) {
				if (havePrompt){
					ClosePromptPanel();
				} else if (_curActivePanel.panelType == UIPanelType.QUIT_PROMPT && inPause && LevelManager.instance.gameState == GameState.PAUSED) {
					QuitPromptPanel panel = GetUIPanel (UIPanelType.QUIT_PROMPT) as QuitPromptPanel;
					panel.ClickedNo();
					_curActivePanel = GetUIPanel(UIPanelType.PAUSE);
				} else if (LevelManager.instance.gameState == GameState.PAUSED && _curActivePanel.panelType != UIPanelType.REVIVE && inPause) {
					inPause = false;
					SoundManager.instance.PlaySFX (AudioID.CLICK_02);
					PausePanel panel = GetUIPanel (UIPanelType.PAUSE) as PausePanel;
					panel.OnClickResume ();
				} else if (_curActivePanel.panelType == UIPanelType.REVIVE) {
					SoundManager.instance.PlaySFX (AudioID.CLICK_02);
					ReviveUIPanel panel = GetUIPanel (UIPanelType.REVIVE) as ReviveUIPanel;
					panel.OnClickCancel ();
				} else if (_curActivePanel.panelType == UIPanelType.GACHA) {
					SoundManager.instance.RaiseBGMVolume ();
					SoundManager.instance.PlaySFX (AudioID.CLICK_02);
					_curActivePanel.ClosePanel ();
				} else if (_curActivePanel.panelType == UIPanelType.CHARACTER) {
					SoundManager.instance.PlaySFX (AudioID.CLICK_02);
					_curActivePanel.ClosePanel ();
					OpenPanel(UIPanelType.GAME_OVER);
				} else if (_curActivePanel.panelType == UIPanelType.WATCH_AD) {
					WatchAdPanel panel = GetUIPanel (UIPanelType.WATCH_AD) as WatchAdPanel;
					panel.OnClickBack();
				} else if (_curActivePanel.panelType == UIPanelType.SMALL_STORE) {
					SoundManager.instance.PlaySFX (AudioID.CLICK_02);
					_curActivePanel.ClosePanel ();
					_curActivePanel = GetUIPanel(UIPanelType.CHARACTER);
				} else if (_curActivePanel.panelType == UIPanelType.STORE) {
					SoundManager.instance.PlaySFX (AudioID.CLICK_02);
					_curActivePanel.ClosePanel ();
					_curActivePanel = GetUIPanel(UIPanelType.REVIVE);
				}
			} else if (_curActivePanel.panelType == UIPanelType.GAME_OVER && !_alreadyQuit) {
				if (havePrompt){
					ClosePromptPanel();
				} else if (LevelManager.instance.canQuit) {
					GameOverUIPanel panel = GetUIPanel (UIPanelType.GAME_OVER) as GameOverUIPanel;
					panel.OnClickHome ();
					_alreadyQuit = true;
				}
			}
		}
	}

	public void UpdateScoreText(int i)
	{
		Timing.KillCoroutines (updateScoreRoutine);
		updateScoreRoutine = Timing.RunCoroutine (UpdateScoreRoutine (i));
	}

	public void UpdateGoldText(int i)
	{
		// Finishing any running tween first stops rapid calls from stacking punch scales. Format
		// 0000 pads, so 42 shows as 0042.
		goldUIImage.transform.DOComplete ();
		goldUIImage.transform.DOPunchScale (Vector3.one * .4f, .2f, 1, 1);
		goldText.text = i.ToString ("0000");
	}

	public void UpdateLevelText(int i)
	{
		levelText.text = "Level <size=+5><voffset=-0.05em>" + i;
	}

	float _timerProgBarFill = 1f;
	int _timerCache;
	int _timerInt;

	public void UpdateTimer(float timer, float maxTime)
	{
		// Text is rewritten only when the rounded second changes, and _timerCache starts at 0.
		// Fill is the remaining fraction: timer 12.4 of maxTime 30 shows 12 and fills 0.413, so
		// maxTime should be positive.
		_timerInt = Mathf.RoundToInt(timer);
		if (_timerCache != _timerInt)
		{
			timerText.text = string.Empty + _timerInt;
			_timerCache = _timerInt;
		}

		_timerProgBarFill = timer / maxTime;

		timerImage.fillAmount = _timerProgBarFill;
	}

	public void SetHintInteractable(bool canInteract){
		hintButton.interactable = canInteract;
	}

	public void UpdateHintText(int i)
	{
		hintText.text = "x " + i;
	}

	public void OpenInGameMenu()
	{
		// The GO graphic starts hidden. Fragment characters, and a first play before the free
		// elixir tutorial is recorded, skip it and start after 1 second; otherwise PreGameRoutine
		// shows it.
		goImage.transform.localScale = Vector3.zero;
		if (CharacterManager.instance.GetCurrentChar().mIsFragmentChar) {
			Timing.RunCoroutine (NoGoRoutine ());
		} else if (PlayerData.instance.playCount == 1 && !TutorialDataHolder.instance.free_elixir_tutorial) {
            Timing.RunCoroutine(NoGoRoutine ());	
		} else {
			Timing.RunCoroutine (PreGameRoutine ());
		}
	}

	public void OpenGameOverPanel()
	{
		GetUIPanel (UIPanelType.IN_GAME).ClosePanel ();
		NodeManager.instance.TurnOffBoards ();
		OpenPanel (UIPanelType.GAME_OVER);
	}

	public void CloseRevivePanel()
	{
		GetUIPanel (UIPanelType.REVIVE).ClosePanel ();
	}

	public void StartPreGameRoutine()
	{
		// Shows the same GO graphic as a level start, but resumes the paused game instead of
		// starting a new one.
		Timing.RunCoroutine (ReviveRoutine ());
	}

	IEnumerator<float> PreGameRoutine()
	{
		OpenPanel (UIPanelType.IN_GAME);
		NodeManager.instance.firstNodeController.GoToStartingPosition ();
		// Timeline: the panel opens at 0, GO scales in at 1 s and scales out from 1.5 s. StartGame
		// runs when that 0.2 s tween completes, about 1.7 s in.
		yield return Timing.WaitForSeconds (1f);
		goImage.transform.DOScale (Vector3.one, .2f);
		SoundManager.instance.PlaySFX (AudioID.GO);
		yield return Timing.WaitForSeconds (.5f);
		goImage.transform.DOScale (Vector3.zero, .2f).OnComplete(LevelManager.instance.StartGame);
	}

	IEnumerator<float> NoGoRoutine()
	{
		OpenPanel (UIPanelType.IN_GAME);
		NodeManager.instance.firstNodeController.GoToStartingPosition ();
		yield return Timing.WaitForSeconds (1f);
		LevelManager.instance.StartGame ();
	}

	IEnumerator<float> ReviveRoutine()
	{
		yield return Timing.WaitForSeconds (.2f);
		goImage.transform.DOScale (Vector3.one, .2f);
		SoundManager.instance.PlaySFX (AudioID.GO);
		yield return Timing.WaitForSeconds (.5f);
		goImage.transform.DOScale (Vector3.zero, .2f).OnComplete(LevelManager.instance.ResumeGame);
	}

	public void StopTimerFlash()
	{
		// Kills the hint-jump loop by its tag before its tweens, then restores the saved position,
		// since a jump killed midway leaves the button displaced.
		Timing.KillCoroutines ("HintJump");
		hintButton.transform.DOKill ();
		hintButton.GetComponent<RectTransform> ().anchoredPosition = hintResetPos;
        timerFlashImage.DOKill();
        timerFlashImage.DOFade(0f, .1f);
        timerFlashImage.DOComplete();
        timerFlashImage.gameObject.SetActive(false);
    }

    public void StartTimerFlash()
    {
        timerFlashImage.gameObject.SetActive(true);
        // Loops alpha back and forth toward 0.4 until StopTimerFlash kills it. The hint button
        // only starts bouncing while hints remain.
        timerFlashImage.DOFade(.4f, .2f).SetLoops(-1, LoopType.Yoyo);
		if (LevelManager.instance.curHint > 0) {
			hintButton.transform.DOJump (hintButton.transform.position, .3f, 1, .2f).OnComplete(() => {Timing.RunCoroutine(_JumpHintButton(), "HintJump");});
		}
    }

	IEnumerator<float> UpdateScoreRoutine(int target)
	{
		float lerp = 0f;
		// Elapsed seconds are the lerp factor, which Mathf.Lerp clamps to 1. Counting from 100 to
		// 200, after 0.5 s the text reads 000150.
		while (lerp < TweenData.scoreTweenDuration)
		{
			yield return 0f;
			lerp += Time.deltaTime;
			scoreText.text = "Score " + richTagForScore + Mathf.Lerp(_myScoreCounter, target, lerp).ToString ("000000");
		}
		_myScoreCounter = target;
		scoreText.text = "Score " + richTagForScore + Mathf.Lerp(_myScoreCounter, target, lerp).ToString ("000000");
	}

	public void DisableHint()
	{
		hintButton.gameObject.SetActive (false);
	}

	public void OpenFreeGoldOverlay()
	{
		freeGoldTut.ShowFreeGold ();
	}

	public void OpenFragmentTut()
	{
		fragmentTut.OpenPanel ();
	}

	IEnumerator<float> _JumpHintButton()
	{
		// Each run waits 1 second, jumps once in place, and on completion starts a fresh copy
		// under the same tag. That gives a bounce every 1.2 seconds until the tag is killed.
		yield return Timing.WaitForSeconds (1f);
		hintButton.transform.DOJump (hintButton.transform.position, .3f, 1, .2f).OnComplete (() => {
			Timing.RunCoroutine (_JumpHintButton (), "HintJump");
		});
	}
}
