/*
 * Shows a credits panel with the app version that slides in over the settings panel and back out
 * again. The back button asks the settings panel to close its extra panel rather than closing this
 * one directly. The open sequence hides the settings main panel only after the slide-in, and the
 * close sequence shows it again first. Both sequences clear UIManager.isTransitioning when they
 * end.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class CreditUIPanel : UIPanel {
    public RectTransform mainPanel;
    public SCButton backButton;
    public TextMeshProUGUI versionCodeText;

    // Start is called before the first frame update
    void Start()
    {
        backButton.AddListenerForOnPointerDown (() => {
            OnClickBack ();
        });
    }

    public override void OpenPanel() {
        versionCodeText.text = "v." + Application.version;
        // Complete(true) also fires the old sequence's callbacks, so a close still in progress
        // disables the panel before the new open sequence replaces mSeq.
        mSeq.Complete (true);
        PlayOpenAnimation ();
        base.OpenPanel ();
    }

    public override void ClosePanel (Action callback) {
        base.ClosePanel (callback);
        PlayCloseAnimation ();
    }

    void OnClickBack() {
        SoundManager.instance.PlaySFX (AudioID.CLICK_02);
        SettingUIPanel settingPanel = UIManager.instance.GetUIPanel (UIPanelType.SETTING) as SettingUIPanel;
        settingPanel.CloseExtraPanel ();
    }

    void PlayOpenAnimation() {
        EnablePanel ();

        mSeq = DOTween.Sequence ();
        mSeq.SetEase (Ease.InOutCubic);
        mSeq.Append (mainPanel.DOAnchorPosY (0, ANIMATION_DURATION * UIHelper.durationModifier));
        mSeq.Join (backButton.GetComponent<RectTransform> ().DOAnchorPosY (761f, ANIMATION_DURATION * UIHelper.durationModifier));
        // Hiding the settings main panel is deferred to the end so it stays visible behind the
        // credits panel while that panel slides up.
        mSeq.AppendCallback (() => {
            SettingUIPanel settingPanel = UIManager.instance.GetUIPanel (UIPanelType.SETTING) as SettingUIPanel;
            settingPanel.mainPanelTransform.gameObject.SetActive (false);
            UIManager.instance.isTransitioning = false;
        });
    }

    void PlayCloseAnimation() {
        mSeq.Complete (true);

        SettingUIPanel settingPanel = UIManager.instance.GetUIPanel (UIPanelType.SETTING) as SettingUIPanel;
        // Re-shown before the slide-out starts, so settings is already visible underneath as the
        // credits panel moves down.
        settingPanel.mainPanelTransform.gameObject.SetActive (true);

        mSeq = DOTween.Sequence ();
        mSeq.SetEase (Ease.InOutCubic);
        // Jumping back to its own current position with height 80 and one jump makes the button
        // bounce in place; the downward slide at 63 waits 0.2 (scaled) so it starts near the
        // bounce's end.
        mSeq.Append (backButton.GetComponent<RectTransform> ().DOJumpAnchorPos (backButton.GetComponent<RectTransform> ().anchoredPosition, 80f, 1, 0.3f * UIHelper.durationModifier));
        mSeq.Join (mainPanel.DOAnchorPosY (-1920f, ANIMATION_DURATION * UIHelper.durationModifier));
        mSeq.Join (backButton.GetComponent<RectTransform> ().DOAnchorPosY (-1159f, 0.8f * UIHelper.durationModifier).SetDelay (0.2f * UIHelper.durationModifier));
        mSeq.AppendCallback (() => {
            DisablePanel ();
            UIManager.instance.isTransitioning = false;
        });
    }
}
