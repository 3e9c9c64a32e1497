using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Settings page of the main menu: music and sound on/off, and the way into the credits, follow
/// and language pages, which open over it; back from one of those returns to this page.
/// </summary>
public class SettingUIPanel : UIPanel
{
    /// <summary>
    /// The page's own content, which slides in and out; the sub-pages must not sit under it, as
    /// the credits page hides it.
    /// </summary>
    public RectTransform mainPanelTransform;
    /// <summary>The follow reward badge, shown until all four sites are followed.</summary>
    public GameObject followExtraImage;

    public SCButton backButton;
    public SCButton bgmButton;
    public SCButton sfxButton;
    public SCButton creditButton;
    public SCButton followButton;
    public SCButton languageButton;

    public Sprite mutedMusicSprite;
    public Sprite unmutedMusicSprite;
    public Sprite mutedSFXSprite;
    public Sprite unmutedSFXSprite;
    public TextMeshProUGUI bgmText;
    public TextMeshProUGUI sfxText;

    public CreditUIPanel creditPanel;
    public FollowUIPanel followPanel;
    public LanguageUIPanel languagePanel;

    UIPanel _extraPanel;

    private void Start()
    {
        backButton.AddListenerForOnPointerDown(() => { OnClickBack(); });
        bgmButton.AddListenerForOnPointerDown(() => { OnClickBGMButton(); });
        sfxButton.AddListenerForOnPointerDown(() => { OnClickSFXButton(); });
        creditButton.AddListenerForOnPointerDown(() => { OpenExtraPanel(creditPanel); });
        followButton.AddListenerForOnPointerDown(() => { OpenExtraPanel(followPanel); });
        languageButton.AddListenerForOnPointerDown(() => { OnClickLanguage(); });
    }

    public override void OpenPanel()
    {
        mSeq.Complete(true);
        base.OpenPanel();
        EnableInput();
        followExtraImage.SetActive(PlayerPrefsHandler.GetFollowedState(SocialSites.TOTAL) == 0);
        ShowSoundSettings();
        PlayOpenAnimation();
    }

    /// <summary>
    /// With a sub-page open, only that page closes; otherwise the settings close and the main
    /// panel opens.
    /// </summary>
    public override void ClosePanel(Action callback = null)
    {
        if (_extraPanel != null)
        {
            CloseExtraPanel();
            return;
        }
        DisableInput();
        base.ClosePanel(callback);
        PlayCloseAnimation();
        UIManager.instance.OpenPanel(UIPanelType.MAIN);
    }

    public void CloseExtraPanel()
    {
        if (_extraPanel == null)
        {
            return;
        }
        if (_extraPanel == languagePanel)
        {
            languagePanel.gameObject.SetActive(false);
        }
        else
        {
            // The credits and follow close sequences clear this at their end.
            UIManager.instance.isTransitioning = true;
            _extraPanel.ClosePanel();
        }
        _extraPanel = null;
    }

    void OnClickBack()
    {
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);
        ClosePanel();
    }

    void OnClickBGMButton()
    {
        UIHelper.JumpUIButton(bgmButton.GetComponent<RectTransform>());
        // The click plays before the toggle, as on the pause panel.
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);
        SoundManager.instance.ToggleBGMSetting();
        ShowSoundSettings();
    }

    void OnClickSFXButton()
    {
        UIHelper.JumpUIButton(sfxButton.GetComponent<RectTransform>());
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);
        SoundManager.instance.ToggleSFXSetting();
        ShowSoundSettings();
    }

    void OpenExtraPanel(UIPanel panel)
    {
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);
        _extraPanel = panel;
        panel.OpenPanel();
    }

    void OnClickLanguage()
    {
        // The language page has no animation of its own: it is shown at once, so the transition
        // its OpenPanel began is already over.
        languagePanel.gameObject.SetActive(true);
        OpenExtraPanel(languagePanel);
        UIManager.instance.isTransitioning = false;
    }

    /// <summary>
    /// Shows the saved settings, as the pause panel does.
    /// </summary>
    void ShowSoundSettings()
    {
        bool bgmOn = PlayerPrefsHandler.GetBGMSetting();
        bool sfxOn = PlayerPrefsHandler.GetSFXSetting();
        bgmButton.GetComponent<Image>().sprite = bgmOn ? unmutedMusicSprite : mutedMusicSprite;
        bgmText.text = bgmOn ? "BGM ON" : "BGM OFF";
        sfxButton.GetComponent<Image>().sprite = sfxOn ? unmutedSFXSprite : mutedSFXSprite;
        sfxText.text = sfxOn ? "SFX ON" : "SFX OFF";
    }

    void PlayOpenAnimation()
    {
        mSeq = DOTween.Sequence();
        mSeq.SetEase(Ease.InOutCubic);
        mSeq.AppendCallback(() => { EnablePanel(); });
        mSeq.Append(mainPanelTransform.DOAnchorPosY(0, ANIMATION_DURATION * UIHelper.durationModifier));
        mSeq.AppendCallback(() => { UIManager.instance.isTransitioning = false; });
    }

    void PlayCloseAnimation()
    {
        UIManager.instance.isTransitioning = true;
        mSeq = DOTween.Sequence();
        mSeq.SetEase(Ease.InOutCubic);
        mSeq.Append(mainPanelTransform.DOAnchorPosY(-1920, ANIMATION_DURATION * UIHelper.durationModifier));
        mSeq.AppendCallback(() =>
        {
            DisablePanel();
            UIManager.instance.isTransitioning = false;
        });
    }
}
