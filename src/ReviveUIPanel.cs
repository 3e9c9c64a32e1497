/*
 * Offers a revive after the player dies, paid with elixir or by watching a rewarded video ad, plus
 * a cancel that ends the game. Each button plays a press jump and acts once the jump finishes. The
 * elixir revive opens the store when LevelManager.revCost exceeds the player's elixir. The ad
 * revive checks connectivity, asks the ad agent for a video and revives only when its callback
 * reports success. Both failure messages reuse the NO_INTERNET_PROMPT panel with different text.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class ReviveUIPanel : UIPanel
{
    //Panels
    public RectTransform mainPanelRect;
    public Image raycastBlocker;
    public RectTransform adRevRect;
    public RectTransform elixirRevRect;
    public RectTransform cancelRect;

    public SCButton adRevButton;
    public SCButton elixirRevButton;
    public SCButton cancelButton;

    public TextMeshProUGUI revText;

    /// <summary>
    /// Serialized text placed before the cost in revText.
    /// </summary>
    [SerializeField]
    private string goldSpriteStringTag;

    private void Start() 
    {
        adRevButton.AddListenerForOnPointerDown(()=>
        {
            OnClickAdRevive();
        });

        elixirRevButton.AddListenerForOnPointerDown(()=>
        {
            OnClickRevive();
        });

        cancelButton.AddListenerForOnPointerDown(()=>
        {
            OnClickCancel();
        });    
    }

    public override void OpenPanel()
    {
        base.OpenPanel();
        // The cost is read from LevelManager on every open, so the label follows the current cost.
        revText.text = goldSpriteStringTag + LevelManager.instance.revCost;
        PlayOpenAnimation();
    }

    public override void ClosePanel(System.Action callback)
    {
        base.ClosePanel(callback);

        PlayCloseAnimation();
    }

    public void OnClickRevive()
    {
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);
        UIHelper.JumpUIButtonWithComplete(elixirRevRect, ()=>
        {
            // When elixir is short, the store opens and this panel stays as it is; otherwise the
            // player revives by spending elixir.
            if(LevelManager.instance.revCost > (int)PlayerData.instance.playerElixir)
            {
                LevelManager.instance.uiManager.OpenPanel(UIPanelType.STORE);
            }
            else
            {
                RevivePlayer(true);
            }
        });
    }

    public void OnClickAdRevive()
    {
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);
        UIHelper.JumpUIButtonWithComplete(adRevRect, ()=>
        {
            // This only checks whether any network is reachable; a reachable network still goes on
            // to the ad request even if the request later fails.
            if(Application.internetReachability == NetworkReachability.NotReachable)
            {
                OpenNoInternetPrompt();
                return;
            }

            ShowAdAndRevive();
        });  
    }

    public void OnClickCancel()
    {
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);

        PlayCancelAnimation();
    }

    private void RevivePlayer(bool useElixir)
    {
        //REPORT ANALYTICS
        AnalyticsManager.instance.ReportReviveAt((int)LevelManager.instance.curLevel);

        LevelManager.instance.RevivePlayer(useElixir);
    }

    private void ShowAdAndRevive()
    {
        // When showVideoAds returns false no ad was shown, so the player gets the no-ads prompt;
        // when it returns true, the outcome arrives later in AdReviveSuccessCallback.
        if (!SSAgent.Instance.showVideoAds(AdManager.ReviveAdPlacementID, AdReviveSuccessCallback))
        {
            OpenNoAdsCurrently();
            return;
        }
    }

    private void AdReviveSuccessCallback(bool success)
    {
        if(success)
        {
            //Revive player
            RevivePlayer(false);
        }
        else
        {
            // After an unsuccessful ad, the ad button's Button component is made interactable
            // again so the player can retry.
            adRevButton.GetComponent<Button>().interactable = true;
        }
    }

    private void OpenNoInternetPrompt()
    {
        PromptUIPanel promptPanel = UIManager.instance.GetUIPanel(UIPanelType.NO_INTERNET_PROMPT) as PromptUIPanel;
        promptPanel.SetUpAndOpen("PLEASE ENSURE YOU HAVE A STABLE INTERNET CONNECTION", true);
    }

    private void OpenNoAdsCurrently()
    {
        PromptUIPanel promptPanel = UIManager.instance.GetUIPanel(UIPanelType.NO_INTERNET_PROMPT) as PromptUIPanel;
        promptPanel.SetUpAndOpen("NO ADS ARE CURRENTLY AVAILABLE. PLEASE TRY AGAIN IN A FEW MOMENT", true);
    }

    private void PlayOpenAnimation()
    {
        Sequence seq = DOTween.Sequence();
        EnablePanel();
        // All durations here are scaled by UIHelper.durationModifier.
        seq.Append(mainPanelRect.DOAnchorPosY(0, 0.5f * UIHelper.durationModifier));
        seq.Join(cancelRect.DOAnchorPosY(632, 0.5f * UIHelper.durationModifier));
        seq.Join(raycastBlocker.DOFade(0.8f, 0.5f * UIHelper.durationModifier));
        seq.AppendCallback(() => {
            UIManager.instance.isTransitioning = false;
        });
    }

    private void PlayCloseAnimation()
    {
        // isTransitioning is set at the start and cleared only when the slide-out completes.
        UIManager.instance.isTransitioning = true;
        Sequence seq = DOTween.Sequence();

        seq.Append(cancelRect.DOJumpAnchorPos(cancelRect.anchoredPosition, 60.0f, 1, 0.3f * UIHelper.durationModifier));
        seq.Join(mainPanelRect.DOAnchorPosY(-1920, ANIMATION_DURATION * UIHelper.durationModifier));
        seq.Join(raycastBlocker.DOFade(0, 0.5f * UIHelper.durationModifier));
        seq.Join(cancelRect.DOAnchorPosY(-1288, 0.8f * UIHelper.durationModifier).SetDelay(0.2f * UIHelper.durationModifier));
        seq.OnComplete(() => {
            DisablePanel();
            UIManager.instance.isTransitioning = false;
        });
    }

    /// <summary>
    /// The same slide-out as the close, minus the blocker fade; it skips ClosePanel and calls
    /// GameOfficiallyOver once the panel is deactivated.
    /// </summary>
    private void PlayCancelAnimation()
    {
        UIManager.instance.isTransitioning = true;
        Sequence seq = DOTween.Sequence();
        seq.Append(cancelRect.DOJumpAnchorPos(cancelRect.anchoredPosition, 60.0f, 1, 0.3f * UIHelper.durationModifier));
        seq.Join(mainPanelRect.DOAnchorPosY(-1920, ANIMATION_DURATION * UIHelper.durationModifier));
        seq.Join(cancelRect.DOAnchorPosY(-1288, 0.8f * UIHelper.durationModifier).SetDelay(0.2f * UIHelper.durationModifier));
        seq.OnComplete(() => {
            DisablePanel();

            LevelManager.instance.GameOfficiallyOver();

            UIManager.instance.isTransitioning = false;
        });
    }


}
