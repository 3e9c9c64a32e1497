/*
 * Runs a gacha reveal screen. Opening the panel resets the idol, stars and buttons, picks a random
 * character and tweens the idol up and larger; only then does tapping unlock and a looping hand
 * hint appear. The first two taps shake the idol and swap in the next cracked sprite. The third
 * tap runs a coroutine that hides the idol, fills in the character, brings in the pedestal and
 * buttons, and pops the next star. Closing refreshes avatars, saves to the cloud and slides
 * everything out before opening the character panel. UIManager's canReturn and isTransitioning
 * flags are set here and cleared only at the end of these sequences.
 */
using DG.Tweening;
using Facebook.Unity;
using GameSparks.Api.ChainResponses;
using MovementEffects;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;


public class GachaUIPanel : UIPanel {

	public GameObject	charUnlockedPanel;
	public GameObject	skyRayParticle;

	public Image		charUnlockImage;
	public TextMeshProUGUI		charName;
	public TextMeshProUGUI		abilityDescription;

	public RectTransform backButtonRect;
	public RectTransform shareButtonRect;
	public RectTransform charUnlockPanelRect;
	public RectTransform goldenGachaRect;
	public RectTransform pedastalRect;

	public SCButton backButton;
	public SCButton shareButton;
	public SCButton goldenGachaButton;

	public Image		raycastBlocker;
	public Image		flashImage;

	public Sprite				lockedStarSprite;
	public Sprite				unlockedStarSprite;

	public List<Image>			starImages = new List<Image>();
	public List<Sprite>			gachaSprites = new List<Sprite>();

	public Image		gachaImage;
	/// <summary>
	/// Chosen anew on every OpenPanel call; every later step (details, stars, sharing, avatar
	/// refresh) reads this same character.
	/// </summary>
	CharacterData		luckyChar;
	public				TextMeshProUGUI starText;
	public				GameObject bigStarObj;
	bool				isNewChar;

	/// <summary>
	/// Number of taps absorbed so far, from 0 to 2; it also indexes gachaSprites, so that list
	/// needs at least three entries.
	/// </summary>
	int counter;

	public ParticleSystem burstParticle;
	public ParticleSystem starBurstParticle;

	private const string breakGachaRoutineKey = "GachaBreakKey";
	/// <summary>
	/// Tag under which the hand hint coroutine reschedules itself, so a single KillCoroutines call
	/// with this key stops the whole chain.
	/// </summary>
	private const string handUIRectRoutineKey = "HandRoutineKey";

	public GraphicRaycaster mGRaycaster;

	// Use this for initialization
	void Start () {
		
		// Handlers are bound once here; each later open only toggles the buttons' interactable
		// flags.
		backButton.AddListenerForOnPointerDown( () => OnClickBack());
		shareButton.AddListenerForOnPointerDown( () => ShareCharToFacebook());
		goldenGachaButton.AddListenerForOnPointerDown( () => BreakOpenCharacter());

	}

	public Image handImage;
	[HideInInspector]
	public bool haveExtraInstruction = false;

	public override void OpenPanel()
	{
		// Stays false until the last callback of _PlayGainCharacterAnim sets it back to true.
		UIManager.instance.canReturn = false;



		//Reset Pan
		gachaImage.sprite = gachaSprites[0];


		Timing.KillCoroutines (handUIRectRoutineKey);
		handImage.gameObject.SetActive (false);
		mGRaycaster.enabled = true;
		goldenGachaRect.localScale = Vector3.one;
		goldenGachaRect.gameObject.SetActive (true);
		// Kept off while the idol rises; the callback at the end of PlayOpenAnimation turns it on.
		goldenGachaButton.interactable = false;
		// Start pose for PlayOpenAnimation, which tweens from y -512 and size 249 to y 350 and
		// size 569.
		goldenGachaRect.anchoredPosition = new Vector2 (0, -512);
		goldenGachaRect.sizeDelta = new Vector2 (249, 249);
		counter = 0;
		// Starts at five times normal size so PopoutNewStar can shrink it to 1 as a pop-in.
		bigStarObj.transform.localScale = Vector3.one * 5;

		base.OpenPanel ();

		skyRayParticle.SetActive (true);
		EnablePanel ();
		PlayOpenAnimation();
		charUnlockImage.color = Color.black;
		bigStarObj.SetActive (false);
		backButton.interactable = true;
		charUnlockedPanel.SetActive (false);
		backButtonRect.gameObject.SetActive (false);
		charUnlockPanelRect.anchoredPosition = Vector2.zero;
		charUnlockImage.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 360);
		goldenGachaRect.localRotation = Quaternion.Euler(Vector3.zero);

		pedastalRect.anchoredPosition = new Vector2 (0, -1565);
		backButtonRect.anchoredPosition = new Vector2(-161,-1274);
		shareButtonRect.anchoredPosition = new Vector2(167,-1274);

		luckyChar = CharacterManager.instance.GetRandomChar();
		ResetAllStars ();
		// CharacterAlreadyInPossession returns true only for a new unlock, so ShowCharBorn shows
		// "NEW!!" for a new character and "LEVEL UP" for an owned one.
		isNewChar = CharacterManager.instance.CharacterAlreadyInPossession (luckyChar);
		// The character's name, art and stars are filled in two frames later, not here.
		Timing.RunCoroutine (_DelayInformationUpdate ());

	}

	public override void ClosePanel(System.Action callback = null)
	{
		Timing.KillCoroutines (handUIRectRoutineKey);
		DisableInput ();
		mGRaycaster.enabled = false;

		CharacterManager.instance.RefreshCharAvatars (luckyChar);

		//SAve game
		GameAgent.Instance.saveCloudData("Cloud_Key",SaveDataManager.Instance.SaveGame(),SaveDataManager.Instance.CloudSaveCallback);


		base.ClosePanel(callback);

		// Finishing any punch tween lands each star at its final scale before the panel animates
		// out.
		for (int i = 0; i < starImages.Count; i++) {
			starImages [i].transform.DOComplete ();
		}

		PlayCloseAnimation ();
	}

	public void OnClickBack()
	{
		SoundManager.instance.PlaySFX (AudioID.CLICK_02);
		DisableInput();
		ClosePanel();
	}

	private void BreakOpenCharacter()
	{
		// Finishing the running shake and hand tweens first stops rapid taps from stacking
		// animations.
		goldenGachaRect.DOComplete ();
		handImage.gameObject.SetActive (false);
		Timing.KillCoroutines (handUIRectRoutineKey);
		handImage.rectTransform.DOComplete ();
		if (UnityEngine.Random.value < 0.5f) {
			SoundManager.instance.PlaySFX (AudioID.GACHA_BREAK);
		} else {
			SoundManager.instance.PlaySFX (AudioID.GACHA_BREAK2);
		}

		// Taps 1 and 2 move counter from 0 to 1 to 2 and show gachaSprites[1] and [2]. Tap 3 finds
		// counter at 2 and opens the idol instead.
		if(counter < 2)
		{
			counter++;
			goldenGachaRect.DOShakeAnchorPos (0.5f, 100f, 30, 90, false, true);
			burstParticle.Emit (20);
			starBurstParticle.Emit (40);
			gachaImage.sprite = gachaSprites [counter];
		}
		else
		{
			// Turned off so no further tap can restart the gain animation.
			goldenGachaButton.interactable = false;
			Timing.RunCoroutine(_PlayGainCharacterAnim());
        }
	}

	public void ShowCharBorn()
	{
		if (isNewChar) {
			starText.text="NEW!!";
			SoundManager.instance.PlaySFX (AudioID.GACHA_NEWCHAR);
		} else {
			starText.text="LEVEL UP";
			SoundManager.instance.PlaySFX (AudioID.GACHA_LEVELUP);
		}
		UpdateInformationOnChar ();
		CharacterManager.instance.RefreshCharAvatars (luckyChar);
		CharacterManager.instance.ChangeMainChar (luckyChar);
		charUnlockedPanel.SetActive (true);
	}

	private void UpdateInformationOnChar()
	{
		luckyChar.mCharPower.UpdatePowerDescription (luckyChar.mCharID);
		charUnlockImage.sprite = luckyChar.mCharAvatar;
		charName.text = luckyChar.mCharName;
		abilityDescription.text = luckyChar.mCharPower.mPowerDescription;
		int level = CharacterDataHandler.instance.GetPowerLevel (luckyChar.mCharID);

		// Stars 0 to level-1 become unlocked, so level is expected to be no larger than
		// starImages.Count.
		for (int i = 0; i < level; i++) {
			UnlockStar (starImages [i]);
		}
	}

	public void PopoutNewStar()
	{
		bigStarObj.SetActive (true);
		// Shrinks from the scale of 5 set in OpenPanel down to 1, then shakes the whole panel.
		bigStarObj.transform.DOScale (Vector3.one, 0.15f).OnComplete (() => {
			transform.DOShakePosition (0.2f, 90, 100, 90, false, true);
		});
		SoundManager.instance.PlaySFX (AudioID.CHARACTER_STARPOPUP);

		int level = CharacterDataHandler.instance.GetPowerLevel (luckyChar.mCharID);

		// level doubles as the index of the next star. For example, level 2 punches starImages[2],
		// the third star; when level equals the star count, no star animates.
		if (level < starImages.Count) {
			UnlockNewStar (starImages [level]);
		}
	}

	private void ResetAllStars()
	{
		for (int i = 0; i < starImages.Count; i++) {

			// Completing the tween before resetting scale stops an unfinished punch from
			// overwriting the reset.
			starImages [i].rectTransform.DOComplete ();
			starImages [i].rectTransform.localScale = Vector3.one;
			LockStar (starImages [i]);
		}
	}

	private void UnlockStar(Image tImage)
	{
		tImage.sprite = unlockedStarSprite;
	}

	private void LockStar(Image tImage)
	{
		tImage.sprite = lockedStarSprite;
	}

	public void UnlockNewStar(Image star)
	{
		star.rectTransform.DOComplete ();
		star.sprite = unlockedStarSprite;
		star.rectTransform.DOPunchScale (Vector3.one, 0.3f, 1, 1f);
	}

	IEnumerator<float> _DelayInformationUpdate(){
		// Skips two frames before filling in the character details.
		yield return 0;
		yield return 0;
		UpdateInformationOnChar ();

	}

	public void ShareCharToFacebook()
	{
		UIHelper.JumpUIButton (shareButtonRect);
		SoundManager.instance.PlaySFX (AudioID.CLICK_02);

		// Only the device's reachability is checked before handing the share to FacebookManager.
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			FacebookManager.instance.ShareCharToFacebook (luckyChar);
		} else {
			//error message
			PromptUIPanel mPrompt = UIManager.instance.GetUIPanel (UIPanelType.NO_INTERNET_PROMPT) as PromptUIPanel;
			mPrompt.SetUpAndOpen ("PLEASE ENSURE YOU HAVE A STABLE INTERNET CONNECTION",true);
		}
	}

	private void PlayOpenAnimation()
	{
		Sequence mSeq = DOTween.Sequence ();
		// The rise and the growth both last 3 × durationModifier and run joined; the backdrop fade
		// takes only 0.5.
		mSeq.Append(goldenGachaRect.DOAnchorPosY (350, 3	* UIHelper.durationModifier,false));
		mSeq.Join (raycastBlocker.DOFade (0.8f, 0.5f * UIHelper.durationModifier));
		mSeq.Join (goldenGachaRect.DOSizeDelta (new Vector2(569,569), 3 * UIHelper.durationModifier, false));
		mSeq.AppendCallback (() => {
			goldenGachaButton.interactable = true;
			handImage.gameObject.SetActive(true);
			// Jumps 50 units in place, one jump per second, looping int.MaxValue times until
			// BreakOpenCharacter completes it.
			handImage.rectTransform.DOJumpAnchorPos(handImage.rectTransform.anchoredPosition,50,1,1).SetLoops(int.MaxValue);
		});
	}

	IEnumerator<float> _BreakGachaIdol()
	{
		yield return 0;
	}


	IEnumerator<float> _JumpHandUI()
	{

		// Fade in, one jump, fade out, then it starts itself again under the same key, forming an
		// endless cycle until killed.
		yield return Timing.WaitForSeconds (1);

		handImage.gameObject.SetActive(true);
		handImage.DOFade(1,0.3f);

		yield return Timing.WaitForSeconds (0.5f);

		handImage.rectTransform.DOJumpAnchorPos (handImage.rectTransform.anchoredPosition, 50, 1, 0.3f);

		yield return Timing.WaitForSeconds (0.5f);

		handImage.DOFade(0,0.3f);

		yield return Timing.WaitForSeconds (0.3f);

		Timing.RunCoroutine (_JumpHandUI(), handUIRectRoutineKey);
	}

	IEnumerator<float>  _PlayGainCharacterAnim()
	{
		// Flash, particle burst and hiding the idol all happen in the same frame the character is
		// revealed.
		flashImage.DOFade (0.3f, 0.2f);
		burstParticle.Emit (55);
		starBurstParticle.Emit (80);
		goldenGachaRect.gameObject.SetActive(false);

		skyRayParticle.SetActive (false);
		ShowCharBorn ();
		backButton.gameObject.SetActive (true);

		charUnlockedPanel.SetActive (true);

		// Lightens the avatar from the black set in OpenPanel to full colour over one second.
		charUnlockImage.DOColor (Color.white, 1);

		yield return Timing.WaitForSeconds (0.5f);

		flashImage.DOFade (0, 0.5f);

		yield return Timing.WaitForSeconds (0.5f);

		Sequence mSeq = DOTween.Sequence ();
		mSeq.SetEase (Ease.OutExpo);
		// The pedestal rises to y -29, squashes to 1330×454 while bumping to y 102, then settles
		// at 844×716 and y -29 as both buttons slide up to -506.
		mSeq.Append (pedastalRect.DOAnchorPosY (-29, 0.4f, false));
		mSeq.Join (pedastalRect.DOSizeDelta (new Vector2 (1330, 454), 0.2f, false).SetDelay (0.3f));
		mSeq.Join (pedastalRect.DOAnchorPosY (102, 0.2f, false));
		mSeq.Append (pedastalRect.DOSizeDelta (new Vector2 (844, 716), 0.2f, false));
		mSeq.Join (pedastalRect.DOAnchorPosY (-29, 0.2f, false));
		mSeq.Join (shareButtonRect.DOAnchorPosY (-506, 0.3f, false));
		mSeq.Join (backButtonRect.DOAnchorPosY (-506, 0.3f, false));
		// Only after the pedestal settles does the new star pop and return and navigation unlock.
		mSeq.AppendCallback (() => {
			PopoutNewStar();
			UIManager.instance.canReturn = true;
            UIManager.instance.isTransitioning = false;
		});
	}

	private void PlayCloseAnimation()
	{
		// Cleared again only in the final callback below, once the slide-out is finished.
		UIManager.instance.isTransitioning = true;

		Sequence mSeq = DOTween.Sequence ();
		mSeq.SetEase (Ease.InOutCubic);
		mSeq.Append (backButtonRect.DOJumpAnchorPos (backButtonRect.anchoredPosition, 100f, 1,0.3f * UIHelper.durationModifier, false));
		mSeq.Join (raycastBlocker.DOFade (0, 0.3f * UIHelper.durationModifier));
		// The share button leaves 0.2 × durationModifier after the back button starts its hop.
		mSeq.Join (shareButtonRect.DOAnchorPosY (-2426, 1 * UIHelper.durationModifier, false).SetDelay(0.2f * UIHelper.durationModifier));
		mSeq.Join (charUnlockPanelRect.DOAnchorPosY (-1920, 1 * UIHelper.durationModifier, false));
		mSeq.Join (backButtonRect.DOAnchorPosY (-2426, 1 * UIHelper.durationModifier, false));
		// The character panel opens only after this panel has slid away; this panel is disabled in
		// the same callback.
		mSeq.AppendCallback (() => {
			UIManager.instance.OpenPanel(UIPanelType.CHARACTER);
			CharacterUIPanel mCUIPanel = UIManager.instance.GetUIPanel(UIPanelType.CHARACTER) as CharacterUIPanel;
			mCUIPanel.FadePurchaseButton();
			DisablePanel ();
			// Set by other code; cleared here so the end tutorial opens at most once per request.
			if(haveExtraInstruction)
			{
				haveExtraInstruction = false;
				LevelManager.instance.uiManager.freeGoldTut.OpenEndTutorial();
			}
            UIManager.instance.isTransitioning = false;
        });
	}
}
