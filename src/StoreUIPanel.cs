using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gold store, used for both STORE and SMALL_STORE (the one opened from the character panel):
/// each pack button starts that pack's purchase through the processing prompt.
/// </summary>
public class StoreUIPanel : UIPanel
{
    public SCButton backButton;
    /// <summary>The five gold packs, in product order (pack 1 first).</summary>
    public List<SCButton> packButtons = new List<SCButton>();
    public RectTransform mainPanelRect;
    public Image raycastBlocker;

    private void Start()
    {
        backButton.AddListenerForOnPointerDown(() => { OnClickBack(); });
        for (int i = 0; i < packButtons.Count; i++)
        {
            int packIndex = i + 1;
            packButtons[i].AddListenerForOnPointerDown(() => { OnClickPack(packIndex); });
        }
    }

    public override void OpenPanel()
    {
        mSeq.Complete(true);
        base.OpenPanel();
        EnableInput();
        PlayOpenAnimation();
        // Packs paid for but not yet received are given when the store opens; the gold animation
        // takes the next one when it ends.
        if (IAPManager.instance.StillHaveConsumables())
        {
            IAPManager.instance.ConsumeConsumables();
        }
    }

    public override void ClosePanel(Action callback = null)
    {
        DisableInput();
        base.ClosePanel(callback);
        PlayCloseAnimation();
    }

    void OnClickPack(int packIndex)
    {
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);
        UIHelper.JumpUIButton(packButtons[packIndex - 1].GetComponent<RectTransform>());
        // Tells the gold animation where this store's gold counter sits.
        UIManager.instance.isBuyFromSmallStore = panelType == UIPanelType.SMALL_STORE;
        PromptUIPanel prompt = UIManager.instance.GetUIPanel(UIPanelType.NO_INTERNET_PROMPT) as PromptUIPanel;
        prompt.OpenProcessingPanel("PROCESSING YOUR PURCHASE...", false, packIndex);
    }

    /// <summary>
    /// Returns where the back key does: the small store to the character panel, the store to the
    /// revive panel in a game and to the main panel in the menu.
    /// </summary>
    void OnClickBack()
    {
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);
        ClosePanel();
        if (panelType == UIPanelType.SMALL_STORE)
        {
            UIManager.instance.curActivePanel = UIManager.instance.GetUIPanel(UIPanelType.CHARACTER);
        }
        else if (UIManager.instance is InGameUIManager)
        {
            UIManager.instance.curActivePanel = UIManager.instance.GetUIPanel(UIPanelType.REVIVE);
        }
        else
        {
            UIManager.instance.OpenPanel(UIPanelType.MAIN);
        }
    }

    void PlayOpenAnimation()
    {
        mSeq = DOTween.Sequence();
        mSeq.SetEase(Ease.InOutCubic);
        mSeq.AppendCallback(() => { EnablePanel(); });
        mSeq.Append(mainPanelRect.DOAnchorPosY(0, ANIMATION_DURATION * UIHelper.durationModifier));
        mSeq.Join(raycastBlocker.DOFade(0.8f, 0.5f * UIHelper.durationModifier));
        mSeq.AppendCallback(() => { UIManager.instance.isTransitioning = false; });
    }

    void PlayCloseAnimation()
    {
        // Set here and cleared only in the last callback, so the back key waits for the slide.
        UIManager.instance.isTransitioning = true;
        mSeq = DOTween.Sequence();
        mSeq.SetEase(Ease.InOutCubic);
        mSeq.Append(mainPanelRect.DOAnchorPosY(-1920, ANIMATION_DURATION * UIHelper.durationModifier));
        mSeq.Join(raycastBlocker.DOFade(0f, 0.5f * UIHelper.durationModifier));
        mSeq.AppendCallback(() =>
        {
            DisablePanel();
            UIManager.instance.isTransitioning = false;
        });
    }
}
