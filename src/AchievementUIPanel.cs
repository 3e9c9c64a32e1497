/*
 * Runs the achievement screen. Opening sizes the scroll content to its child count, keeps the
 * vertical layout on for one second and then switches it off, and slides the panel and back button
 * in with a DOTween sequence. Closing clears the new-achievement flags, turns raycasting off and
 * slides everything out. When needToSave is true, the game is serialized through
 * SaveDataManager.SaveGame and sent to GameAgent's cloud save. The inherited mSeq field holds
 * whichever open or close sequence is current, and each sequence ends by clearing UIManager's
 * isTransitioning flag.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchievementUIPanel : UIPanel
{
    public Transform contentTransform;

    public SCButton nativeAchievementButton;
    public Image nativeAchievementButtonImage;
    public Sprite iosAchievementImage;
    public Sprite androidAchievementImage;

    public SCButton backButton;

    public RectTransform mainPanelRect;
    public Image raycastBlocker;

    public GraphicRaycaster gRaycaster;
    public VerticalLayoutGroup vLayoutGroup;

    public RectTransform contentRect;

    /// <summary>
    /// Public so other components can set it. It is reset to false on every OpenPanel and checked
    /// both in ClosePanel and in the close animation's final callback.
    /// </summary>
    [HideInInspector]
    public bool needToSave;

    private void Start()
    {
        nativeAchievementButtonImage.sprite = androidAchievementImage;

        nativeAchievementButton.AddListenerForOnPointerDown(() =>
        {
            OpenNativeAchievement();
        });
        backButton.AddListenerForOnPointerDown(() =>
        {
            OnClickBack();
        });
    }

    public override void OpenPanel()
    {
        // We automatically complete all tween here
        mSeq.Complete();
        vLayoutGroup.enabled = true;
        // Height grows by 220 per child plus 20 of padding, e.g. 5 entries give 20 + 5*220 = 1120;
        // width stays fixed at 900.
        contentRect.sizeDelta = new Vector2(900, 20 + contentRect.childCount * 220);
        gRaycaster.enabled = true;
        DisableAutoAdjustment();
        needToSave = false;
        base.OpenPanel();

        PlayOpenAnimation();
    }

    public override void ClosePanel(System.Action callback = null)
    {
        gRaycaster.enabled = false;

        AchievementManager.instance.shownNew = false;
        base.ClosePanel(callback);

        // Main UI "goal" indicator
        ((MainUIPanel)UIManager.instance.GetUIPanel(UIPanelType.MAIN)).newAchievement.SetActive(false);

        if (needToSave)
            GameAgent.Instance.saveCloudData("Cloud_Key", SaveDataManager.Instance.SaveGame(), SaveDataManager.Instance.CloudSaveCallback);

        PlayCloseAnimation();
    }

    public void OnClickBack()
    {
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);
        PlayCloseAnimation();
        UIManager.instance.OpenPanel(UIPanelType.MAIN);
    }

    void OpenNativeAchievement()
    {
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);
        UIHelper.JumpUIButton(nativeAchievementButton.GetComponent<RectTransform>());
        GameAgent.Instance.showAchievementUI();
    }

    void PlayOpenAnimation()
    {
        // Steps run in order: the first callback enables the panel, then the panel slide,
        // back-button slide and blocker fade run together, and the last callback ends the
        // transition once the longest of them has finished.
        mSeq = DOTween.Sequence();
        mSeq.SetEase(Ease.InOutCubic);
        mSeq.AppendCallback(()=> 
        {
            EnablePanel();
        });
        mSeq.Append(mainPanelRect.DOAnchorPosY(0, ANIMATION_DURATION * UIHelper.durationModifier));
        mSeq.Join(backButton.GetComponent<RectTransform>().DOAnchorPosY(775, ANIMATION_DURATION * UIHelper.durationModifier));
        mSeq.Join(raycastBlocker.DOFade(0.8f, ANIMATION_DURATION * 0.5f * UIHelper.durationModifier));
        mSeq.AppendCallback(()=> 
        {
            UIManager.instance.isTransitioning = false;
        });
    }

    void PlayCloseAnimation()
    {
        DisableInput();
        mSeq = DOTween.Sequence();
        mSeq.SetEase(Ease.InOutCubic);
        // The back button first hops in place (height 100, one jump, 0.3 of the duration). Its
        // drop to -1145 waits 0.2 and lasts 0.8, so it ends with the panel's slide to -1920 at the
        // full duration.
        mSeq.Append(backButton.GetComponent<RectTransform>().DOJumpAnchorPos(backButton.GetComponent<RectTransform>().anchoredPosition, 100, 1, ANIMATION_DURATION * 0.3f * UIHelper.durationModifier));
        mSeq.Join(mainPanelRect.DOAnchorPosY(-1920, ANIMATION_DURATION * UIHelper.durationModifier));
        mSeq.Join(raycastBlocker.DOFade(0, ANIMATION_DURATION * 0.5f * UIHelper.durationModifier));
        mSeq.Join(backButton.GetComponent<RectTransform>().DOAnchorPosY(-1145, ANIMATION_DURATION * 0.8f * UIHelper.durationModifier).SetDelay(ANIMATION_DURATION * 0.2f * UIHelper.durationModifier));
        // Repeats the indicator hide and conditional cloud save from ClosePanel, so they also
        // happen when OnClickBack starts the close, since OnClickBack never calls ClosePanel.
        mSeq.AppendCallback(()=> 
        {
            DisablePanel();
            gRaycaster.enabled = false;
            ((MainUIPanel)UIManager.instance.GetUIPanel(UIPanelType.MAIN)).newAchievement.SetActive(false);
            if (needToSave)
                GameAgent.Instance.saveCloudData("Cloud_Key", SaveDataManager.Instance.SaveGame(), SaveDataManager.Instance.CloudSaveCallback);
            UIManager.instance.isTransitioning = false;
        });
    }

    public void EnableAutoAdjustment()
    {
        vLayoutGroup.enabled = true;
    }

    public void DisableAutoAdjustment()
    {
        MovementEffects.Timing.RunCoroutine(_OrderedDisable());
    }

    IEnumerator<float> _OrderedDisable()
    {
        yield return MovementEffects.Timing.WaitForSeconds(1f);
        vLayoutGroup.enabled = false;
    }
}
