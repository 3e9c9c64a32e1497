/*
 * Runs the title screen: it wires the buttons, animates the menu in and out, and loops a dancing
 * character sprite. OpenPanel refreshes state, restarts the dance and plays the open sequence.
 * Each menu button plays a jump, then CloseAnimation slides the menu away while UIManager opens
 * the chosen panel. Tapping the character plays its death frames, swaps to a random character
 * through CharacterManager and drops the new one in. The dance runs as a MEC coroutine tagged with
 * danceRoutineKey, so it can be killed on its own without stopping the switch coroutine.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using MovementEffects;
using UnityEngine;
using Random = UnityEngine.Random;

public class MainUIPanel : UIPanel
{
    public SCButton logoButton;
    public SCButton playButton;
    public SCButton storeButton;
    public SCButton characterButton;
    public SCButton settingButton;
    public SCButton achievementButton;
    public SCButton dancingCharButton;
    public RectTransform mainCharRect;
    public UnityEngine.UI.Image mainCharImage;
    public GameObject newAchievement;
    public UnityEngine.UI.Image logoImage;
    public GameObject newCharacter;
    public GameObject smokeParticle;

    /// <summary>
    /// Tag passed to Timing.RunCoroutine and KillCoroutines so only the dance loop is started and
    /// stopped by it.
    /// </summary>
    private const string danceRoutineKey = "DanceRoutine";

    private List<Sprite> mainCharSpriteList = new List<Sprite>();
    private List<Sprite> mainCharDeathSpriteList = new List<Sprite>();
    /// <summary>
    /// Holds the running open or close sequence so the next one can complete it before replacing
    /// it.
    /// </summary>
    private Sequence curSeq;
    private int _unloadCounter = 0; // Unload assets in batches to prevent load spikes 

    private void OnDisable()
    {
        // Stops the dance loop from writing sprites to mainCharImage while the panel is hidden.
        Timing.KillCoroutines(danceRoutineKey);
    }

    private void Start()
    {
        playButton.AddListenerForOnPointerDown(() => { OnClickPlay(); });
        settingButton.AddListenerForOnPointerDown(() => { OnClickSetting(); });
        characterButton.AddListenerForOnPointerDown(() => { OnClickCharacter(); });
        storeButton.AddListenerForOnPointerDown(() => { OnClickStore(); });
        achievementButton.AddListenerForOnPointerDown(() => { OnClickAchievement(); });
        dancingCharButton.AddListenerForOnPointerDown(() => { SwitchRandomCharacter(); });
    }

    public override void OpenPanel()
    {
        // The first time this panel opens, the flag is cleared and only the play button stays
        // visible.
        if (PlayerData.instance.isFirstTimer)
        {
            PlayerData.instance.isFirstTimer = false;
            DisableExtraButtons();
        }

        if (CharacterManager.instance.CanUnlockFragmentChar())
        {
            newCharacter.SetActive(true);
        }
        else
        {
            newCharacter.SetActive(false);
        }
        
        
        // Finishes any earlier open or close sequence, with its callbacks, so the two never
        // animate the same rects at once.
        curSeq.Complete(true);
        EnablePanel();
        base.OpenPanel();
        SetMainDanceChar();
        PlayOpenAnimation();
    }

    private void OnClickPlay()
    {
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);
        SoundManager.instance.StopBGM();
        playButton.GetComponent<RectTransform>().DOJumpAnchorPos(playButton.GetComponent<RectTransform>().anchoredPosition, 60, 1, 0.2f);
        mainCharRect.DOJumpAnchorPos(mainCharRect.anchoredPosition, 60, 1, 0.2f);
        Timing.KillCoroutines(danceRoutineKey);
        // The dance is killed before the scene load so the loop stops touching the image as the
        // scene changes.
        LoadingManager.instance.LoadScene(SceneType.GAME, true);
        DisableInput();
    }

    public void OnClickStore()
    {
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);
        // The target panel opens right away, while this panel's close runs after the jump ends.
        UIHelper.JumpUIButtonWithComplete(storeButton.GetComponent<RectTransform>(), () => { CloseAnimation();});
        UIManager.instance.OpenPanel(UIPanelType.STORE);
    }

    public void OnClickCharacter()
    {
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);
        UIHelper.JumpUIButtonWithComplete(characterButton.GetComponent<RectTransform>(), () => { CloseAnimation();});
        UIManager.instance.OpenPanel(UIPanelType.CHARACTER);
    }

    public void OnClickSetting()
    {
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);
        UIHelper.JumpUIButtonWithComplete(settingButton.GetComponent<RectTransform>(), () => { CloseAnimation();});
        UIManager.instance.OpenPanel(UIPanelType.SETTING);
    }

    public void OnClickEvmevan()
    {
        Application.OpenURL("https://www.facebook.com/evmevan/");
    }
    
    public void OnClickAchievement()
    {
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);
        UIHelper.JumpUIButtonWithComplete(achievementButton.GetComponent<RectTransform>(), () => { CloseAnimation();});
        UIManager.instance.OpenPanel(UIPanelType.ACHIEVEMENT);
    }

    public void SwitchRandomCharacter()
    {
        Timing.RunCoroutine(_SwitchToRandomCharacter());
    }

    public void ClearPlayerPrefs()
    {
        PlayerPrefs.DeleteAll();
        // Only the CHARACTER_UNLOCKED achievement's progress is reset here, on top of wiping all
        // saved prefs.
        AchievementController.instance.mAchievementList[AchievementType.CHARACTER_UNLOCKED].mProgress = 0;
    }

    public void AddMoney()
    {
        PlayerData.instance.playerGold += 300;
    }

    private void SetMainDanceChar()
    {
        // Kills any running dance first, so repeated calls never leave two loops fighting over the
        // same image.
        Timing.KillCoroutines(danceRoutineKey);
        mainCharSpriteList.Clear();
        mainCharDeathSpriteList.Clear();
        mainCharSpriteList.AddRange(CharacterManager.instance.GetMainCharSpriteList());
        mainCharDeathSpriteList.AddRange(CharacterManager.instance.GetMainCharDeathSpriteList());

        // The dance must start after both lists are refilled, because the loop indexes
        // mainCharSpriteList directly.
        Timing.RunCoroutine(_DanceMainChar(), danceRoutineKey);
    }

    private IEnumerator<float> _DanceMainChar()
    {
        int counter = 0;

        // Loops until killed by tag, at 0.08 s per frame; an empty sprite list throws on the first
        // index.
        while (true)
        {
            mainCharImage.sprite = mainCharSpriteList[counter];
            counter++;

            if (counter >= mainCharSpriteList.Count)
            {
                counter = 0;
            }

            yield return Timing.WaitForSeconds(0.08f);
        }
    }

    private IEnumerator<float> _SwitchToRandomCharacter()
    {
        // Counts switches so assets are unloaded only every fifth time, in the callback at the end
        // of PlayCharacterFallAnimation.
        _unloadCounter++;
        DisableInput();
        Timing.KillCoroutines(danceRoutineKey);

        int counter = 0;
        // The first death frame is held for 0.4 s. With 5 frames, frame 0 shows for 0.4 s, frames
        // 1 to 3 for 0.08 s each, then frame 4 stays while the character slides down.
        mainCharImage.sprite = mainCharDeathSpriteList[counter];
        yield return Timing.WaitForSeconds(0.4f);

        counter++;
        while (counter < mainCharDeathSpriteList.Count - 1)
        {
            mainCharImage.sprite = mainCharDeathSpriteList[counter];
            counter++;
            yield return Timing.WaitForSeconds(0.08f);
        }

        mainCharImage.sprite = mainCharDeathSpriteList[mainCharDeathSpriteList.Count - 1];

        SoundManager.instance.PlaySFX(AudioID.GAME_OVER_01);
        mainCharRect.DOAnchorPosY(-1535f, 0.7f);

        yield return Timing.WaitForSeconds(1f);

        // Moves the character above the screen so the fall animation drops it in from the top.
        mainCharRect.anchoredPosition = new Vector2(0, 1459);
        CharacterManager.instance.ChangeMainToRandomChar();
        SetMainDanceChar();

        // In MEC each yield of 0f waits one frame, so two frames pass before the fall starts.
        yield return 0f;
        yield return 0f;

        PlayCharacterFallAnimation();
    }

    /// <summary>
    /// This sequence is not stored in curSeq, so OpenPanel's Complete call does not finish it.
    /// </summary>
    private void PlayCharacterFallAnimation()
    {
        Sequence seq = DOTween.Sequence();
        seq.SetEase(Ease.OutExpo);
        seq.Append(mainCharRect.DOAnchorPosY(-50, 0.9f));
        // The thud plays as soon as the sequence is built, not when the character lands.
        SoundManager.instance.PlaySFX(AudioID.THUD);
        seq.Join(playButton.GetComponent<RectTransform>().DOSizeDelta(new Vector2(722, 280), 0.5f).SetDelay(0.5f));
        seq.Join(playButton.GetComponent<RectTransform>().DOAnchorPosY(-265f, 0.5f));
        // The shake and smoke callbacks sit at fixed times of 0.5 s and 0.7 s from the start of
        // the sequence.
        seq.InsertCallback(0.5f, () => { Camera.main.DOShakePosition(0.3f, 0.5f, 1000, 90f); });
        seq.Append(playButton.GetComponent<RectTransform>().DOSizeDelta(new Vector2(450, 450), 0.4f));
        seq.Join(playButton.GetComponent<RectTransform>().DOAnchorPosY(-180f, 0.4f));
        seq.Join(mainCharRect.DOAnchorPosY(100, 0.4f));
        seq.InsertCallback(0.7f, () => { smokeParticle.SetActive(true); });
        seq.AppendCallback(() =>
        {
            // Input was disabled when the switch began and comes back only once the drop has
            // finished.
            EnableInput();

            if (_unloadCounter >= 5)
            {
                _unloadCounter = 0;
                Resources.UnloadUnusedAssets();
            }
        });
    }

    private void PlayOpenAnimation()
    {
        curSeq = DOTween.Sequence();
        // Builds the same drop-in motion as PlayCharacterFallAnimation, but nests it inside
        // curSeq.
        Sequence seq = DOTween.Sequence();
        seq.SetEase(Ease.OutExpo);
        seq.Append(mainCharRect.DOAnchorPosY(-50, 0.9f));
        SoundManager.instance.PlaySFX(AudioID.THUD);
        seq.Join(playButton.GetComponent<RectTransform>().DOSizeDelta(new Vector2(722, 280), 0.5f).SetDelay(0.5f));
        seq.Join(playButton.GetComponent<RectTransform>().DOAnchorPosY(-265f, 0.5f));
        seq.InsertCallback(0.5f, () => { Camera.main.DOShakePosition(0.3f, 0.5f, 1000, 90f); });
        seq.Append(playButton.GetComponent<RectTransform>().DOSizeDelta(new Vector2(450, 450), 0.4f));
        seq.Join(playButton.GetComponent<RectTransform>().DOAnchorPosY(-180f, 0.4f));
        seq.Join(mainCharRect.DOAnchorPosY(100, 0.4f));
        seq.InsertCallback(0.7f, () => { smokeParticle.SetActive(true); });

        curSeq.Append(logoImage.rectTransform.DOAnchorPos(Vector3.down * 150, 0.8f * UIHelper.durationModifier));
        // Join returns curSeq, so the 0.4 s delay applies to the whole curSeq.
        curSeq.Join(seq).SetDelay(0.4f);
        curSeq.Join(storeButton.GetComponent<RectTransform>().DOAnchorPosY(250, 0.8f * UIHelper.durationModifier)
            .SetDelay(0.4f * UIHelper.durationModifier));
        curSeq.Join(settingButton.GetComponent<RectTransform>().DOAnchorPosY(250, 0.8f * UIHelper.durationModifier));
        curSeq.Join(characterButton.GetComponent<RectTransform>()
            .DOAnchorPosY(250, 0.8f * UIHelper.durationModifier).SetDelay(0.15f * UIHelper.durationModifier));
        curSeq.Join(achievementButton.GetComponent<RectTransform>().DOAnchorPosY(250, 0.8f * UIHelper.durationModifier));
        curSeq.AppendCallback(() =>
        {
            EnableInput();
            // Clearing isTransitioning only after the open finishes keeps UIManager from starting
            // another transition mid-animation.
            UIManager.instance.isTransitioning = false;
        });
    }

    private void CloseAnimation()
    {
        curSeq.Complete();
        curSeq = DOTween.Sequence();
        curSeq.Append(storeButton.GetComponent<RectTransform>().DOAnchorPosY(-326, 1f));
        curSeq.Join(settingButton.GetComponent<RectTransform>().DOAnchorPosY(-326, 1f));
        curSeq.Join(characterButton.GetComponent<RectTransform>().DOAnchorPosY(-326, 1f));
        curSeq.Join(achievementButton.GetComponent<RectTransform>().DOAnchorPosY(-326, 1f));
        curSeq.Join(logoImage.rectTransform.DOAnchorPosY(700, 1f));
        curSeq.AppendCallback(() =>
        {
            Vector2 charPos = mainCharRect.anchoredPosition;
            // Parks the character off the top of the screen so the next open drops it in again.
            charPos.y = 1550;
            mainCharRect.anchoredPosition = charPos;
            DisableInput();
            DisablePanel();
            UIManager.instance.isTransitioning = false;
        });
    }
    
    private void DisableExtraButtons()
    {
        storeButton.gameObject.SetActive(false);
        characterButton.gameObject.SetActive(false);
        settingButton.gameObject.SetActive(false);
        achievementButton.gameObject.SetActive(false);
    }
}
