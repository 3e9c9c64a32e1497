/*
 * Runs a three-message fragment tutorial. Each tap on the panel advances counter and shows the
 * next message, while an arrow bobs to point at the panel. After the third message, one more tap
 * or a close request slides the panel away. It then marks the tutorial done and opens the
 * game-over panel's exit panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class FragmentUITutorial : UIPanel {
    public RectTransform arrowRect;
    public RectTransform panelRect;
    public TextMeshProUGUI panelText;
    public SCButton panelButton;
    /// <summary>
    /// This is how many taps have advanced the message: 0 shows message 1, 1 shows message 2, 2
    /// shows message 3, and 3 triggers closing.
    /// </summary>
    int counter;
    [SerializeField]
    private string tapHereRichTag = string.Empty;

    void Start() {
        panelButton.onClick.AddListener(() => {
            NextMessage ();
        });
    }

    public override void OpenPanel() {
        mSeq.Complete (true);
        base.OpenPanel ();
        PlayOpenAnimation ();
    }

    public override void ClosePanel(Action callback = null) {
        base.ClosePanel (callback);
        PlayCloseAnimation ();
    }

    void PlayOpenAnimation() {
        SoundManager.instance.PlaySFX (AudioID.TUTORIAL_OPEN);
        panelText.text = TutorialManager.instance.tutorialData.fragment_tut_1 + "\n\n" + tapHereRichTag;
        arrowRect.anchoredPosition = new Vector2 (0, -244f);

        mSeq = DOTween.Sequence ();
        mSeq.SetEase (Ease.InOutCubic);
        mSeq.AppendCallback (() => {
            EnablePanel ();
        });
        mSeq.Append (panelRect.DOAnchorPosY (-765, ANIMATION_DURATION * UIHelper.durationModifier).SetEase(Ease.OutBack));
        // The bob loop runs outside mSeq, so Complete doesn't stop it; it runs until the arrow's
        // tweens are killed when the panel closes.
        arrowRect.DOJumpAnchorPos (arrowRect.anchoredPosition, -50, 1, 0.3f).SetLoops(Int32.MaxValue);
    }

    void PlayCloseAnimation() {
        // With counter 0 or 1, a close request only advances to the next message. With counter 2
        // or more, the panel actually closes.
        if (counter < 2) {
            NextMessage ();
        } else {
            DisableInput ();

            arrowRect.DOKill ();
            arrowRect.gameObject.SetActive (false);

            mSeq = DOTween.Sequence ();
            mSeq.SetEase (Ease.InOutCubic);
            // Join on an empty sequence starts the slide at time 0, the same as Append would.
            mSeq.Join (panelRect.DOAnchorPosY (-1920f, ANIMATION_DURATION * UIHelper.durationModifier));
            mSeq.AppendCallback (() => {
                TutorialDataHolder.instance.fragment_tutorial = true;
                DisablePanel ();                   
                GameOverUIPanel gameOverPanel = UIManager.instance.GetUIPanel (UIPanelType.GAME_OVER) as GameOverUIPanel;
                gameOverPanel.OpenExitPanel (); 
            });
        }
    }

    void NextMessage() {
        SoundManager.instance.PlaySFX (AudioID.CLICK_02);

        // DOComplete finishes any bounce still running first, so repeated taps start each jump
        // from the settled position.
        panelRect.DOComplete (false);
        panelRect.DOJumpAnchorPos (panelRect.anchoredPosition, 60, 1, 0.3f);
        
        counter++;
        if(counter == 1) {
            panelText.text = TutorialManager.instance.tutorialData.fragment_tut_2 + "\n\n" + tapHereRichTag;
        } else if(counter == 2) {
            panelText.text = TutorialManager.instance.tutorialData.fragment_tut_3 + "\n\n" + tapHereRichTag;
        }

        if(counter > 2) {
            PlayCloseAnimation ();
        }
    }
}
