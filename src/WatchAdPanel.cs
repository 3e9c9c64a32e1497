/*
 * A popup that offers gold for watching a rewarded video ad. Opening finishes any running tween,
 * writes the reward text and slides the panel in. Closing blocks raycasts and slides it out, and
 * both animations clear UIManager's isTransitioning flag when they end. The watch button checks
 * network reachability, then asks SSAgent to play a video with SuccesfullAdView as its callback.
 * On success that callback grants gold and achievement progress, gives active-panel status back to
 * the game-over or main panel by scene, and snaps this panel off-screen without animating.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class WatchAdPanel : UIPanel {

    public SCButton backButton;
    public RectTransform backButtonRect;
    public SCButton watchAdButton;
    public RectTransform mainPanelRect;
    public Image raycastBlocker;
    public TextMeshProUGUI rewardText;
    [HideInInspector]
    public ObscuredInt rewardAmount;
    public GraphicRaycaster gRaycaster;
    [SerializeField] string richTag;

    private void Start () {
        backButton.AddListenerForOnPointerDown(() => OnClickBack());
        watchAdButton.AddListenerForOnPointerDown(() => OnClickWatchAds());
    }

    public override void OpenPanel() {
        gRaycaster.enabled = true;
        // Completing with callbacks runs a pending close sequence's DisablePanel now, so it cannot
        // fire after the new open sequence has enabled the panel.
        mSeq.Complete(true);
        
        base.OpenPanel();
        
        // With rewardAmount 50 the second line reads "50 " followed by richTag.
        rewardText.text = "WATCH AD TO EARN\n" + rewardAmount + " " + richTag;
        
        PlayOpenAnimation();

    }
    
    public override void ClosePanel(Action callback) { 
        // Raycasts go off first so the buttons ignore presses while the panel slides away.
        gRaycaster.enabled = false;
        base.ClosePanel(callback);
        PlayCloseAnimation();
        
    }

    public void OnClickWatchAds() {
        UIHelper.JumpUIButton(watchAdButton.GetComponent<RectTransform>());
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            var noInternetPanel = UIManager.instance.GetUIPanel(UIPanelType.NO_INTERNET_PROMPT) as PromptUIPanel;
            noInternetPanel.SetUpAndOpen("PLEASE ENSURE YOU HAVE A STABLE INTERNET CONNECTION",true);
        } else {
            
            // A false return is treated as no ad being available right now.
            if (!SSAgent.Instance.showVideoAds(AdManager.BirdAdPlacementID,SuccesfullAdView)) {
                OpenNoAdsCurrently();
            }
        }
    }
    public void OnClickBack() {
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);
        ClosePanel(null);
        // DOTogglePause flips the pause state of the ad bird's tweens, so it resumes them only if
        // they were paused before.
        if (SceneManager.GetActiveScene().name == "Game") {
            var gameOverPanel = (GameOverUIPanel) UIManager.instance.GetUIPanel(UIPanelType.GAME_OVER);
            gameOverPanel.adBird.myBirdRect.DOTogglePause();
            UIManager.instance.curActivePanel = UIManager.instance.GetUIPanel(UIPanelType.GAME_OVER);

        } else {
            MainManager.instance.adBird.myBirdRect.DOTogglePause();
        }
    }
    private void SuccesfullAdView(bool success) {
        AnalyticsManager.instance.ReportBirdClicked();
        // On failure nothing changes and the panel stays open.
        if (success) {
            AchievementController.instance.mAchievementList[AchievementType.WATCH_ADS].mProgress += 1;
            AchievementController.instance.UpdateAchievements();
            PlayerData.instance.playerGold +=  rewardAmount;

            if (SceneManager.GetActiveScene().name == "Game") {
                var gameOverPanel = (GameOverUIPanel) UIManager.instance.GetUIPanel(UIPanelType.GAME_OVER);
                gameOverPanel.adBird.KillBird();
                UIManager.instance.curActivePanel = UIManager.instance.GetUIPanel(UIPanelType.GAME_OVER);

            } else {
                MainManager.instance.WatchedAd();
                UIManager.instance.curActivePanel = UIManager.instance.GetUIPanel(UIPanelType.MAIN);
            }
            // Unlike ClosePanel, this resets positions and alpha instantly, so the next open
            // slides in from the same off-screen spots.
            TurnOffPanel();
        }
    }

    void OpenNoAdsCurrently() {
        var noInternetPanel = UIManager.instance.GetUIPanel(UIPanelType.NO_INTERNET_PROMPT) as PromptUIPanel;
        noInternetPanel.SetUpAndOpen("NO ADS ARE CURRENTLY AVAILABLE. PLEASE TRY AGAIN IN A FEW MOMENT", true);
    }
    private void PlayOpenAnimation() {

        mSeq = DOTween.Sequence();
        mSeq.SetEase(Ease.InOutCubic);
        mSeq.AppendCallback(() => {
            EnablePanel();
        });
        // Durations scale by UIHelper.durationModifier; with a modifier of 1 the slide takes 0.8s,
        // while the blocker fade uses half that.
        mSeq.Append(mainPanelRect.DOAnchorPos(Vector2.zero,0.8f * UIHelper.durationModifier));
        mSeq.Join(backButtonRect.DOAnchorPosY(208,0.8f * UIHelper.durationModifier));
        mSeq.Join(raycastBlocker.DOFade(0.8f,0.4f * UIHelper.durationModifier));
        mSeq.AppendCallback(() => {
            UIManager.instance.isTransitioning = false;
        });
        

    }

    private void PlayCloseAnimation() {
        // Set before the sequence starts, so isTransitioning stays true until the final callback
        // disables the panel.
        UIManager.instance.isTransitioning = true;
        watchAdButton.transform.DOComplete();
        mSeq = DOTween.Sequence();
        mSeq.SetEase(Ease.InOutCubic);
        mSeq.Append(backButtonRect.DOJumpAnchorPos(backButtonRect.anchoredPosition,100,1, 0.3f * UIHelper.durationModifier));
        mSeq.Join(mainPanelRect.DOAnchorPosY(-1920,ANIMATION_DURATION * UIHelper.durationModifier));
        mSeq.Join(raycastBlocker.DOFade(0f, 0.5f * UIHelper.durationModifier));
        // Inside the Join, SetDelay makes the slide to -1711 start 0.2s after the hop in place
        // begins.
        mSeq.Join(backButtonRect.DOAnchorPosY(-1711, 0.8f * UIHelper.durationModifier).SetDelay(0.2f * UIHelper.durationModifier));
        mSeq.AppendCallback(() => {
            DisablePanel();
            UIManager.instance.isTransitioning = false;
        });
    }

    private void TurnOffPanel() {
        DisableInput();
        DisablePanel();
        Color temp = raycastBlocker.color;
        temp.a = 0;
        mainPanelRect.anchoredPosition = new Vector2(mainPanelRect.anchoredPosition.x,-1920);
        raycastBlocker.color = temp;
        backButtonRect.anchoredPosition = new Vector2(backButtonRect.anchoredPosition.x,-1711);
    }
}
