/*
 * Shows four social links that pay a one-time gold reward each, with reward state kept in
 * PlayerPrefs. Each tap opens the site and bounces the button. The gold is paid only when the
 * cached flag for that site is still false. RefreshPanel copies the saved flags into those fields
 * and restyles followed entries. It runs on open and on app resume, and once all four are followed
 * it records a total flag and hides an indicator on the settings panel. Leaving through the back
 * button also starts a cloud save.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class FollowUIPanel : UIPanel {
    /// <summary>
    /// These cached flags only gate the reward. RefreshPanel sets them from prefs and the click
    /// handlers set them on payout. Nothing here sets them back to false.
    /// </summary>
    bool followedOnFacebook;
    bool followedOnTwitter;
    bool followedOnYoutube;
    bool followedOnInstagram;

    public RectTransform mainPanelRect;
    public RectTransform fbText;
    public RectTransform instaText;
    public RectTransform twitterText;
    public RectTransform utubeText;

    public GameObject fbRewardImage;
    public GameObject instaRewardImage;
    public GameObject twitterRewardImage;
    public GameObject utubeRewardImage;

    public SCButton fbButton;
    public SCButton instaButton;
    public SCButton twitterButton;
    public SCButton utubeButton;
    public SCButton backButton;
    public Image raycastBlocker;

    // Start is called before the first frame update
    void Start()
    {
        fbButton.AddListenerForOnPointerDown (() => {
            OnClickFacebook ();
        });
        instaButton.AddListenerForOnPointerDown (() => {
            OnClickInstagram ();
        });
        twitterButton.AddListenerForOnPointerDown (() => {
            OnClickTwitter ();
        });
        utubeButton.AddListenerForOnPointerDown (() => {
            OnClickYoutube ();
        });
        backButton.AddListenerForOnPointerDown (() => {
            OnClickBack ();
        });
    }

    public override void OpenPanel() {
        mSeq.Complete (true);
        // RefreshPanel runs before the open animation, so already-followed entries appear restyled
        // from the first frame of the slide-in.
        base.OpenPanel ();
        RefreshPanel ();
        PlayOpenAnimation ();
    }

    public override void ClosePanel (Action callback) {
        base.ClosePanel (callback);
        PlayCloseAnimation ();
    }

    /// <summary>
    /// The URL and bounce happen on every tap. Only the first tap for a site, checked against
    /// followedOnFacebook, plays the coin sound and adds 20 gold.
    /// </summary>
    public void OnClickFacebook() {
        SoundManager.instance.PlaySFX (AudioID.CLICK_02); 
        Application.OpenURL ("https://www.facebook.com/evmevan/");
        UIHelper.JumpUIButton (fbButton.GetComponent<RectTransform> ());
        if (followedOnFacebook)
            return;

        SoundManager.instance.PlaySFX (AudioID.EXTRA_COINS);
        // The cached flag is set with the prefs, so a second tap on the same site does not pay again.
        PlayerPrefsHandler.SetFollowedOn (SocialSites.FACEBOOK);
        followedOnFacebook = true;
        PlayerData.instance.playerGold += 20;
    }

    public void OnClickInstagram() {
        SoundManager.instance.PlaySFX (AudioID.CLICK_02);        
        Application.OpenURL ("https://www.instagram.com/evmevan/");
        UIHelper.JumpUIButton (instaButton.GetComponent<RectTransform> ());
        if (followedOnInstagram)
            return;

        SoundManager.instance.PlaySFX (AudioID.EXTRA_COINS);
        PlayerPrefsHandler.SetFollowedOn (SocialSites.INSTAGRAM);
        followedOnInstagram = true;
        PlayerData.instance.playerGold += 20;
    }

    public void OnClickYoutube() {
        SoundManager.instance.PlaySFX (AudioID.CLICK_02);        
        Application.OpenURL ("https://www.youtube.com/user/Evmevan");
        UIHelper.JumpUIButton (utubeButton.GetComponent<RectTransform> ());
        if (followedOnYoutube)
            return;

        SoundManager.instance.PlaySFX (AudioID.EXTRA_COINS);
        PlayerPrefsHandler.SetFollowedOn (SocialSites.YOUTUBE);
        followedOnYoutube = true;
        PlayerData.instance.playerGold += 20;
    }

    public void OnClickTwitter() {
        SoundManager.instance.PlaySFX (AudioID.CLICK_02);
        Application.OpenURL ("https://twitter.com/evmevan");
        UIHelper.JumpUIButton (twitterButton.GetComponent<RectTransform> ());
        if (followedOnTwitter)
            return;

        SoundManager.instance.PlaySFX (AudioID.EXTRA_COINS);
        PlayerPrefsHandler.SetFollowedOn (SocialSites.TWITTER);
        followedOnTwitter = true;
        PlayerData.instance.playerGold += 20;
    }

    /// <summary>
    /// Re-reads the saved follow state whenever the app resumes, for example after OpenURL has
    /// switched to another app. The tapped entries are then restyled and the all-followed check
    /// runs.
    /// </summary>
    public void OnApplicationPause(bool pause) {
        if(pause == false) {
            RefreshPanel ();
        }
    }

    void OnClickBack() {
        SoundManager.instance.PlaySFX (AudioID.CLICK_02);        
        SettingUIPanel settingPanel = UIManager.instance.GetUIPanel (UIPanelType.SETTING) as SettingUIPanel;
        settingPanel.CloseExtraPanel ();
        // Starts a cloud save with SaveDataManager's SaveGame output under "Cloud_Key", so gold
        // earned here is included when the panel is left.
        GameAgent.Instance.saveCloudData ("Cloud_Key", SaveDataManager.Instance.SaveGame (), SaveDataManager.Instance.CloudSaveCallback);
    }

    void RefreshPanel() {
        // anchPos takes fbText's x, so every followed text is placed at that x with y set to 10.
        Vector3 anchPos = fbText.anchoredPosition;
        anchPos.y = 10f;

        // Any stored state above 0 counts as followed. The entry's text is moved to anchPos and
        // its reward image is hidden.
        if (PlayerPrefsHandler.GetFollowedState (SocialSites.FACEBOOK) > 0) {
            followedOnFacebook = true;
            fbText.anchoredPosition = anchPos;
            fbRewardImage.SetActive (false);
        }
        if (PlayerPrefsHandler.GetFollowedState (SocialSites.INSTAGRAM) > 0) {
            followedOnInstagram = true;
            instaText.anchoredPosition = anchPos;
            instaRewardImage.SetActive (false);
        }
        if (PlayerPrefsHandler.GetFollowedState (SocialSites.YOUTUBE) > 0) {
            followedOnYoutube = true;
            utubeText.anchoredPosition = anchPos;
            utubeRewardImage.SetActive (false);
        }
        if (PlayerPrefsHandler.GetFollowedState (SocialSites.TWITTER) > 0) {
            followedOnTwitter = true;
            twitterText.anchoredPosition = anchPos;
            twitterRewardImage.SetActive (false);
        }

        // The all-followed check runs only from here, so after the fourth reward tap it takes
        // effect on the next open or resume.
        CheckFollowedStatus ();
    }

    void CheckFollowedStatus() {
        // All four flags must be true. The TOTAL flag is then written again on each refresh, and
        // the settings panel's followExtraImage is hidden.
        if(followedOnInstagram && followedOnFacebook && followedOnTwitter && followedOnYoutube) {
            PlayerPrefsHandler.SetFollowedOn (SocialSites.TOTAL);

            SettingUIPanel settingPanel = UIManager.instance.GetUIPanel (UIPanelType.SETTING) as SettingUIPanel;
            settingPanel.followExtraImage.SetActive(false);
        }
    }

    void PlayOpenAnimation() {
        mSeq = DOTween.Sequence ();
        mSeq.SetEase (Ease.InOutCubic);
        mSeq.AppendCallback (() => {
            // EnablePanel runs as the sequence's first step, and EnableInput waits until after the
            // slide-in and fade.
            EnablePanel ();
        });
        mSeq.Append (mainPanelRect.DOAnchorPosY (0, ANIMATION_DURATION * UIHelper.durationModifier));
        // The raycast blocker fades to 0.8 alpha over 0.5 (scaled), alongside the panel slide.
        mSeq.Join (raycastBlocker.DOFade (0.8f, 0.5f * UIHelper.durationModifier));
        mSeq.Join (backButton.GetComponent<RectTransform> ().DOAnchorPosY (519f, ANIMATION_DURATION * UIHelper.durationModifier));
        mSeq.AppendCallback (() => {
            EnableInput ();
            UIManager.instance.isTransitioning = false;
        });
    }

    void PlayCloseAnimation() {
        mSeq = DOTween.Sequence ();
        mSeq.SetEase (Ease.InOutCubic);
        // A 100-unit bounce in place comes first; the back button's slide down is delayed 0.2
        // (scaled) so it mostly follows the bounce.
        mSeq.Append (backButton.GetComponent<RectTransform> ().DOJumpAnchorPos (backButton.GetComponent<RectTransform> ().anchoredPosition, 100f, 1, 0.3f * UIHelper.durationModifier));
        mSeq.Join (mainPanelRect.DOAnchorPosY (-1920f, ANIMATION_DURATION * UIHelper.durationModifier));
        mSeq.Join (raycastBlocker.DOFade (0, 0.5f * UIHelper.durationModifier));
        mSeq.Join (backButton.GetComponent<RectTransform> ().DOAnchorPosY (-1401f, 0.8f * UIHelper.durationModifier).SetDelay (0.2f * UIHelper.durationModifier));
        mSeq.AppendCallback (() => {
            UIManager.instance.isTransitioning = false;
            DisablePanel ();            
        });
    }
}
