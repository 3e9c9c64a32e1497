/*
 * Pause overlay that slides in over a fading blocker image and shows music and sound toggles.
 * Button labels and sprites are always rebuilt from the saved settings, not from local state.
 * Resume slides the panel out, then starts the pre-game routine through LevelManager's UI manager.
 * Exit opens a quit prompt on top and leaves the pause panel in place.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PausePanel : UIPanel
{
    public RectTransform mainPanelRect;
    public Image raycastBlocker;
    public SCButton resumeButton;
    public SCButton exitButton;
    public SCButton musicButton;
    public SCButton sfxButton;
    public RectTransform resumeButtonRect;
    public RectTransform exitButtonRect;
    public RectTransform sfxButtonRect;
    public RectTransform musicButtonRect;

    public Sprite mutedMusicSprite;
    public Sprite unmutedMusicSprite;
    public Sprite mutedSFXSprite;
    public Sprite unmutedSFXSprite;
    public TextMeshProUGUI bgmText;
    public TextMeshProUGUI sfxText;

    private void Start()
    {
        resumeButton.AddListenerForOnPointerDown(() => { OnClickResume(); });
        exitButton.AddListenerForOnPointerDown(() => { OnClickExit(); });
        musicButton.AddListenerForOnPointerDown(() => { OnClickBGMButton(); });
        sfxButton.AddListenerForOnPointerDown(() => { OnClickSFXButton(); });
    }

    public override void OpenPanel()
    {
        base.OpenPanel();
        // The label and sprite state comes from saved settings each time the panel opens.
        SetBgmAndSfx(PlayerPrefsHandler.GetBGMSetting(), PlayerPrefsHandler.GetSFXSetting());

        PlayOpenAnimation();
    }

    public void OnClickResume()
    {
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);
        PlayCloseAnimation();
    }

    public void OnClickExit()
    {
        UIHelper.JumpUIButton(exitButtonRect);
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);
        UIManager.instance.OpenPanel(UIPanelType.QUIT_PROMPT);
    }

    public void OnClickBGMButton()
    {
        UIHelper.JumpUIButton(musicButtonRect);
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);
        SoundManager.instance.ToggleBGMSetting();
        // Settings are read back after the toggle, so the buttons show what was saved rather than
        // a flipped local copy.
        SetBgmAndSfx(PlayerPrefsHandler.GetBGMSetting(), PlayerPrefsHandler.GetSFXSetting());
    }

    public void OnClickSFXButton()
    {
        UIHelper.JumpUIButton(sfxButtonRect);
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);
        SoundManager.instance.ToggleSFXSetting();
        SetBgmAndSfx(PlayerPrefsHandler.GetBGMSetting(), PlayerPrefsHandler.GetSFXSetting());
    }

    private void SetBgmAndSfx(bool bgmOn, bool sfxOn)
    {
        if (bgmOn)
        {
            musicButton.GetComponent<Image>().sprite = unmutedMusicSprite;
            bgmText.text = "BGM ON";
        }
        else
        {
            musicButton.GetComponent<Image>().sprite = mutedMusicSprite;
            bgmText.text = "BGM OFF";
        }

        if (sfxOn)
        {
            sfxButton.GetComponent<Image>().sprite = unmutedSFXSprite;
            sfxText.text = "SFX ON";
        }
        else
        {
            sfxButton.GetComponent<Image>().sprite = mutedSFXSprite;
            sfxText.text = "SFX OFF";
        }
    }


    private void PlayOpenAnimation()
    {
        // Finishes any sequence still running, with its callbacks, before a new one replaces mSeq.
        mSeq.Complete();
        mSeq = DOTween.Sequence();
        EnablePanel();
        mSeq.Append(mainPanelRect.DOAnchorPosY(0, 0.5f));
        mSeq.Join(raycastBlocker.DOFade(0.8f, 0.5f));
        // Clears the transition flag only after the slide-in ends.
        mSeq.AppendCallback(() => { UIManager.instance.isTransitioning = false; });
    }

    private void PlayCloseAnimation()
    {
        mSeq.Complete();
        mSeq = DOTween.Sequence();
        mSeq.Append(resumeButton.GetComponent<RectTransform>()
            .DOJumpAnchorPos(resumeButton.GetComponent<RectTransform>().anchoredPosition, 60, 1, 0.2f));
        // The panel slides to -1920, below the screen, while the blocker fades out.
        mSeq.Join(mainPanelRect.DOAnchorPosY(-1920, 0.5f).SetDelay(0.1f));
        mSeq.Join(raycastBlocker.DOFade(0f, 0.5f));
        mSeq.AppendCallback(() =>
        {
            // The pre-game routine starts only once the panel is fully hidden. The panel is then
            // closed, disabled and the transition flag cleared.
            LevelManager.instance.uiManager.StartPreGameRoutine();
            ClosePanel();
            DisablePanel();
            UIManager.instance.isTransitioning = false;
        });
    }
}
