/*
 * Moves a tutorial message panel between three vertical positions based on the tutorial step
 * reported by TutorialManager: anchored y 0 is open, -768 is lowered and -1920 is off screen.
 * OpenPanel chooses how the panel appears for the current step, and clicks on the panel button go
 * to LowerTutorial, which either advances, lowers or closes it and reports back through
 * LoweredTutorial. Each animation builds a new mSeq, so a call that starts a fresh animation first
 * completes the previous one.
 */
using DG.Tweening;
using MovementEffects;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TutorialUIPanel : UIPanel
{
    public TextMeshProUGUI tutorialText;
    public FreeHintTutorial freeHintButton;
    public SCButton tutorialPanelButton;
    public RectTransform tutorialPanelRect;

    /// <summary>
    /// Lets the first click in the NULL step show the next message instead of lowering; after that
    /// one time it stays above zero.
    /// </summary>
    private int counter = 0;

    private void Start()
    {
        tutorialPanelButton.onClick.AddListener(LowerTutorial);
    }

    public override void OpenPanel()
    {
        // Completing with callbacks lets an unfinished close sequence run its DisablePanel
        // callback before the panel reopens.
        mSeq.Complete(true);
        tutorialPanelButton.interactable = true;
        TutorialType currentState = TutorialManager.instance.GetCurrentTutorial();
        // ELIXIR shows the free hint with the button disabled; BASIC_2 keeps the button disabled
        // and leaves the panel where it is.
        if (currentState == TutorialType.ELIXIR)
        {
            tutorialPanelButton.interactable = false;
            freeHintButton.gameObject.SetActive(true);
            freeHintButton.ShowFreeElixir();
            return;
        }
        if (currentState == TutorialType.BASIC_2)
        {
            tutorialPanelButton.interactable = false;
            return;
        }
        if (currentState == TutorialType.KEY)
        {
            // KEY may arrive while the panel is inactive, and the lower animation needs it active
            // to play.
            if (!gameObject.activeInHierarchy)
            {
                gameObject.SetActive(true);
            }
            PlayLowerPanelAnimation();
            return;
        }
        EnableInput();
        PlayOpenAnimation();
    }

    public void OpenElixirTut3()
    {
        mSeq.Complete();
        tutorialPanelButton.interactable = false;
        PlayOpenAnimation();
        // Keeps the panel button disabled for three seconds after opening.
        Timing.RunCoroutine(DelayInteractable());
    }

    public override void ClosePanel(Action callback)
    {
        base.ClosePanel(callback);
        PlayCloseAnimation();
    }

    public void ShowText(string text, bool jumpPanel)
    {
        tutorialText.text = text;
        if (jumpPanel)
        {
            transform.GetComponent<RectTransform>().DOComplete();
            transform.GetComponent<RectTransform>().DOJumpAnchorPos(transform.GetComponent<RectTransform>().anchoredPosition, 60, 1, 0.2f);
        }
    }

    public void LowerTutorial()
    {
        tutorialPanelRect.DOComplete();
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);
        // The button is disabled first so repeated clicks do nothing until a branch turns it back
        // on.
        tutorialPanelButton.interactable = false;
        // A stored tutorial takes priority over the current step and closes the panel outright.
        if(TutorialManager.instance._storedTut != TutorialType.NULL)
        {
            CloseFromMiddle();
            return;
        }
        TutorialType currentState = TutorialManager.instance.GetCurrentTutorial();
        if (counter == 0 && currentState == TutorialType.NULL)
        {
            counter++;
            TutorialManager.instance.ShowNextTutorialMsg();
            tutorialPanelButton.interactable = true;
            return;
        }
        if(currentState == TutorialType.ELIXIR_2 || currentState == TutorialType.BASIC_4 || currentState == TutorialType.ELIXIR_3)
        {
            CloseFromMiddle();
            return;
        }
        // BASIC_3 reports the step as lowered without moving the panel, and KEY does nothing
        // further.
        if(currentState == TutorialType.BASIC_3)
        {
            TutorialManager.instance.LoweredTutorial();
            return;
        }
        if (currentState == TutorialType.KEY)
        {
            return;
        }
        PlayLowerPanelAnimation();
        TutorialManager.instance.LoweredTutorial();
    }

    public void CloseFromMiddle()
    {
        PlayCloseAnimation();
        TutorialManager.instance.LoweredTutorial();
    }

    private void PlayOpenAnimation()
    {
        mSeq = DOTween.Sequence();
        EnablePanel();
        mSeq.SetEase(Ease.InOutCubic);
        mSeq.Append(tutorialPanelRect.DOAnchorPosY(0, 0.6f));
    }

    private void PlayLowerPanelAnimation()
    {
        mSeq = DOTween.Sequence();
        EnablePanel();
        mSeq.SetEase(Ease.InOutCubic);
        mSeq.Append(tutorialPanelRect.DOAnchorPosY(-768, 0.5f));
    }

    private void PlayCloseAnimation()
    {
        mSeq = DOTween.Sequence();
        mSeq.SetEase(Ease.InOutCubic);
        // Hops the panel in place, then from 0.2 seconds in drops it to -1920 alongside the hop.
        mSeq.Append(tutorialPanelRect.DOJumpAnchorPos(tutorialPanelRect.anchoredPosition, 100, 1, 0.4f));
        mSeq.Join(tutorialPanelRect.DOAnchorPosY(-1920, 0.5f).SetDelay(0.2f));
        mSeq.AppendCallback(() =>
        {
            DisablePanel();            
            // Closing while the game is paused starts the pre-game routine.
            if(LevelManager.instance.gameState == GameState.PAUSED)
            {
                LevelManager.instance.uiManager.StartPreGameRoutine();
            }
        });
    }

    IEnumerator<float> DelayInteractable()
    {
        yield return Timing.WaitForSeconds(3);
        tutorialPanelButton.interactable = true;
    }
}
