/*
 * In-game HUD panel: pause and hint act only while the level state is PLAYING. Opening slides the
 * top and bottom blocks into place and then ends the UI transition, and closing hides both content
 * blocks.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class InGamePanel : UIPanel
{
	public RectTransform topBlockRect;
	public RectTransform btmBlockRect;

	public SCButton pauseButton, hintButton, levelButton;
	public GameObject topBlockContent, bottomBlockContent;

	void Start()
	{
		pauseButton.AddListenerForOnPointerDown(() => {OnClickPause ();});
		hintButton.AddListenerForOnPointerDown (() => {OnClickHint ();});
	}

	public override void OpenPanel ()
	{
		base.OpenPanel ();
		PlayOpenAnimation ();
	}

	public override void ClosePanel (System.Action callback)
	{
		base.ClosePanel (callback);
		TurnOffContents ();
	}

	public void OnClickPause()
	{
		if (LevelManager.instance.gameState != GameState.PLAYING)
			return;

		SoundManager.instance.PlaySFX (AudioID.CLICK_02);
		UIHelper.JumpUIButton (pauseButton.GetComponent<RectTransform> ());
		LevelManager.instance.PauseGame ();
	}

	public void OnClickHint()
	{
		// Hints are also refused while a tutorial runs, unlike pause.
		if (LevelManager.instance.gameState != GameState.PLAYING || TutorialManager.instance.runningTutorial)
			return;

		SoundManager.instance.PlaySFX (AudioID.HINT);
		UIHelper.JumpUIButton (hintButton.GetComponent<RectTransform> ());
		NodeManager.instance.ShowHints ();
	}

	public void GiveChest()
	{
		// Passes a fixed 30 to LevelManager.ExtraTime on every call.
		LevelManager.instance.ExtraTime (30f);
	}

	void PlayOpenAnimation()
	{
		Sequence seq = DOTween.Sequence ();
		// Both block moves run in parallel over ANIMATION_DURATION scaled by
		// UIHelper.durationModifier. UIManager.instance.isTransitioning is cleared only after both
		// finish.
		seq.Append (topBlockRect.DOAnchorPosY (43f, ANIMATION_DURATION * UIHelper.durationModifier));
		seq.Join (btmBlockRect.DOAnchorPosY (0f, ANIMATION_DURATION * UIHelper.durationModifier));
		seq.AppendCallback (() =>
		                    {
			UIManager.instance.isTransitioning = false;
		});
	}

	void TurnOffContents()
	{
		topBlockContent.SetActive (false);
		bottomBlockContent.SetActive (false);
	}
}
