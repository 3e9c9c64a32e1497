/*
 * Asks the player to confirm quitting to the main menu. No plays the slide-out and closes the
 * panel; Yes stops looping sounds and music and loads the main menu scene. Opening and closing
 * both complete any running sequence in mSeq first, so a reversal mid-animation snaps to the end
 * state before the new sequence starts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class QuitPromptPanel : UIPanel
{
    public GraphicRaycaster mGRaycaster;

    public Image raycastImage;
    public RectTransform panelRect;

    public SCButton noButton;
    public SCButton yesButton;

    private void Start() 
    {
        // Both buttons act on pointer down through SCButton rather than on click.
        noButton.AddListenerForOnPointerDown(()=>
        {
            ClickedNo();
        });

        yesButton.AddListenerForOnPointerDown(()=>
        {
            ClickedYes();
        });    
    }

    public override void OpenPanel()
    {
        EnableInput();
        mGRaycaster.enabled = true;
        base.OpenPanel();
        PlayOpenAnimation();
    }

    public override void ClosePanel(System.Action callback)
    {
        base.ClosePanel(callback);
        mGRaycaster.enabled = false;
        PlayCloseAnimation();
    }

    public void ClickedNo()
    {
        // Input is cut first so a second press cannot queue another close while the panel slides
        // out.
        DisableInput();
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);
        ClosePanel(null);
    }

    public void ClickedYes()
    {
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);

        UIHelper.JumpUIButton(yesButton.GetComponent<RectTransform>());

        SoundManager.instance.StopLoopSFX();
        SoundManager.instance.StopBGM();
        LoadingManager.instance.LoadScene(SceneType.MAIN_MENU, true);
    }

    private void PlayOpenAnimation()
    {
        mSeq.Complete();
        EnablePanel();
        EnableInput();

        mSeq = DOTween.Sequence();
        mSeq.Append(raycastImage.DOFade(0.8f, 0.3f));
        mSeq.Join(panelRect.DOAnchorPos(Vector2.zero, 0.4f));
        mSeq.AppendCallback(() => {
            UIManager.instance.isTransitioning = false;
        });
    }

    private void PlayCloseAnimation()
    {
        mSeq.Complete();
        DisableInput();

        mSeq = DOTween.Sequence();
        // The No button hops 50 units in 0.2 s while the blocker fades out after a 0.1 s delay and
        // the panel drops 1344 units over 0.4 s; the panel is deactivated at the end.
        mSeq.Append(noButton.GetComponent<RectTransform>().DOJumpAnchorPos(noButton.GetComponent<RectTransform>().anchoredPosition, 50, 1, 0.2f));
        mSeq.Join(raycastImage.DOFade(0.0f, 0.3f).SetDelay(0.1f));
        mSeq.Join(panelRect.DOAnchorPos(Vector2.down * 1344.0f, 0.4f));
        mSeq.AppendCallback(() => {
            DisableInput();
            DisablePanel();
            UIManager.instance.isTransitioning = false;
        });
    }
}
