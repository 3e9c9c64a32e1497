/*
 * Drives the character screen. Opening sizes the character grid, shows the player's gold, sets the
 * gacha visuals from gold against CharacterManager's cost and tutorial state, and slides the panel
 * in with a DOTween sequence. A purchase deducts the cost and opens the gacha panel, or opens the
 * small store when gold is short; FadePurchaseButton and UpdateGold are public hooks for restoring
 * the gacha image and animating the gold counter. Back closes the panel toward the game-over or
 * main panel depending on the active scene, and Play loads the game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using DG.Tweening;
using MovementEffects;
using System.Collections.Generic;

public class CharacterUIPanel : UIPanel
{
    public TextMeshProUGUI goldAmount;

    public SCButton backButton;
    public Image raycastBlocker;

    public RectTransform mainPanel;
    public RectTransform charContent;

    public CharMainPanel mainCharPanel;

    public SCButton purchaseButton;
    public Image purchaseImage;
    public Sprite enabledPurchaseSprite;
    public Sprite disabledPurchaseSprite;

    public Image gachaImage;
    public Sprite sleepingGachaSprite;
    public Sprite awokenGachaSprite;

    public GameObject glowParticle;

    public SCButton playButton;

    public GridLayoutGroup layoutGroup;
    public GraphicRaycaster gRaycaster;
    public RectTransform contentRect;

    private void Start()
    {
        backButton.AddListenerForOnPointerDown(()=> 
        {
            OnClickBack();
        });

        purchaseButton.onClick.AddListener(()=> 
        {
            OnClickPurchase();
        });

        playButton.AddListenerForOnPointerDown(()=> 
        {
            OnClickPlay();
        });
    }

    public override void OpenPanel()
    {
        // We automatically complete all tween here
        mSeq.Complete();
        // The grid arranges its children only until DisableAutoAdjustment turns it off one second
        // later.
        layoutGroup.enabled = true;
        // Integer division halves the child count, so 7 children give 60 + 3*270 = 870 in width;
        // the height stays 528.5.
        contentRect.sizeDelta = new Vector2(60 + contentRect.childCount / 2 * 270, 528.5f);
        gRaycaster.enabled = true;
        DisableAutoAdjustment();
        base.OpenPanel();

        purchaseButton.interactable = true;
        goldAmount.text = string.Empty + PlayerData.instance.playerGold;

        purchaseButton.gameObject.SetActive(true);

        // Visual state only; OnClickPurchase repeats the gold check to decide what a press
        // actually does.
        if (PlayerData.instance.playerGold >= CharacterManager.instance.characterCost)
        {
            purchaseImage.sprite = enabledPurchaseSprite;
            gachaImage.sprite = awokenGachaSprite;
            glowParticle.SetActive(true);
        }

        else
        {
            purchaseImage.sprite = disabledPurchaseSprite;
            gachaImage.sprite = sleepingGachaSprite;
            glowParticle.SetActive(false);
        }

        // Runs after the gold branch and overrides it: with no characters left or the free-money
        // tutorial unfinished, the purchase image is hidden and the gacha shown asleep, whatever
        // the gold.
        if(CharacterManager.instance.NoMoreCharacters() || !TutorialDataHolder.instance.free_money_tutorial)
        {
            purchaseImage.gameObject.SetActive(false);
            gachaImage.sprite = sleepingGachaSprite;
            glowParticle.SetActive(false);
        }

        PlayOpenAnimation();

        if(CharacterManager.instance.CanUnlockFragmentChar())
        {
            // Shifts the content left by its full width, keeping its vertical position.
            charContent.anchoredPosition = new Vector2(-charContent.sizeDelta.x, charContent.anchoredPosition.y);
        }

    }

    public override void ClosePanel(System.Action callback)
    {
        UIManager.instance.curSeq.Complete();

        gRaycaster.enabled = false;
        layoutGroup.enabled = false;
        base.ClosePanel(callback);

        PlayCloseAnimation();
    }

    public void OnClickPlay()
    {
        // Made non-interactable at once so it stays inert while the scene loads.
        playButton.interactable = false;
        UIHelper.JumpUIButton(playButton.GetComponent<RectTransform>());
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);
        LoadingManager.instance.LoadScene(SceneType.GAME, false);
        SoundManager.instance.StopBGM();
    }

    public void OnClickBack()
    {
        // Presses during an open or close animation are dropped; each sequence's final callback
        // clears the flag.
        if (UIManager.instance.isTransitioning)
            return;

        SoundManager.instance.PlaySFX(AudioID.CLICK_02);

        // The follow-up panel is handed to ClosePanel as its callback: game-over when inside the
        // Game scene, the main panel anywhere else.
        if (SceneManager.GetActiveScene().name == "Game")
        {
            ClosePanel(() =>
            {
                UIManager.instance.OpenPanel(UIPanelType.GAME_OVER);
            });
        }

        else
        {
            ClosePanel(() =>
            {
                UIManager.instance.OpenPanel(UIPanelType.MAIN);
            });
        }
    }

    public void OnClickPurchase()
    {
        // Same gate as OpenPanel; when nothing can be bought, a press only plays the miss sound.
        if (CharacterManager.instance.NoMoreCharacters() || !TutorialDataHolder.instance.free_money_tutorial)
        {
            SoundManager.instance.PlaySFX(AudioID.MISS_CLICK);
            return;
        }

        if (PlayerData.instance.playerGold >= CharacterManager.instance.characterCost)
        {
            // The cost is taken before the gacha panel opens. The gacha image stays hidden until
            // FadePurchaseButton restores it, and the button stays disabled until OpenPanel sets
            // interactable back to true.
            PlayerData.instance.playerGold -= CharacterManager.instance.characterCost;
            goldAmount.text = "" + PlayerData.instance.playerGold;

            SoundManager.instance.LowerBGMVolume();
            SoundManager.instance.PlaySFX(AudioID.GACHA);

            gachaImage.gameObject.SetActive(false);
            purchaseButton.interactable = false;
            UIManager.instance.OpenPanel(UIPanelType.GACHA);
        }

        else
        {
            // Short of gold, nothing is deducted and the small store opens instead.
            UIManager.instance.OpenPanel(UIPanelType.SMALL_STORE);
        }
    }


    void PlayOpenAnimation()
    {
        mSeq = DOTween.Sequence();
        mSeq.SetEase(Ease.InOutCubic);
        mSeq.AppendCallback(() =>
        {
            EnablePanel();
        });
        mSeq.Append(mainPanel.GetComponent<RectTransform>().DOAnchorPosY(0, ANIMATION_DURATION * UIHelper.durationModifier));
        mSeq.Join(backButton.GetComponent<RectTransform>().DOAnchorPosY(746, ANIMATION_DURATION * UIHelper.durationModifier));
        mSeq.Join(raycastBlocker.DOFade(0.8f, ANIMATION_DURATION * 0.5f * UIHelper.durationModifier));
        mSeq.AppendCallback(()=> 
        {
            UIManager.instance.isTransitioning = false;
        });
    }

    void PlayCloseAnimation()
    {
        mSeq = DOTween.Sequence();
        mSeq.SetEase(Ease.InOutCubic);
        mSeq.Append(backButton.GetComponent<RectTransform>().DOJumpAnchorPos(backButton.GetComponent<RectTransform>().anchoredPosition, 100, 1, ANIMATION_DURATION * 0.3f * UIHelper.durationModifier));
        mSeq.Join(mainPanel.GetComponent<RectTransform>().DOAnchorPosY(-1920, ANIMATION_DURATION * UIHelper.durationModifier));
        mSeq.Join(raycastBlocker.DOFade(0, ANIMATION_DURATION * 0.5f * UIHelper.durationModifier));
        mSeq.Join(backButton.GetComponent<RectTransform>().DOAnchorPosY(-1174, ANIMATION_DURATION * 0.8f * UIHelper.durationModifier).SetDelay(ANIMATION_DURATION * 0.2f * UIHelper.durationModifier));
        mSeq.AppendCallback(() =>
        {
            DisablePanel();
            UIManager.instance.isTransitioning = false;
        });
    }

    public void FadePurchaseButton()
    {
        // Running tweens on the image are finished first, then scale and alpha are zeroed so the
        // fade and the scale-up always start from nothing and reach full size and opacity
        // together.
        gachaImage.rectTransform.DOComplete();
        gachaImage.rectTransform.localScale = Vector2.zero;
        gachaImage.gameObject.SetActive(true);
        Color temp = Color.white;
        temp.a = 0;
        gachaImage.color = temp;
        gachaImage.DOFade(1, 0.5f * UIHelper.durationModifier);
        gachaImage.rectTransform.DOScale(Vector3.one, 0.5f * UIHelper.durationModifier);
    }

    public void EnableAutoAdjustment()
    {
        layoutGroup.enabled = true;
    }

    public void DisableAutoAdjustment()
    {
        Timing.RunCoroutine(_OrderedDisable());
    }

    IEnumerator<float> _OrderedDisable()
    {
        yield return Timing.WaitForSeconds(1f);
        layoutGroup.enabled = false;
    }

    public void UpdateGold(int intGold)
    {
        Timing.RunCoroutine(_PurchaseGoldRoutine(intGold));
    }

    /// <summary>
    /// Counts the label from initGold to the current gold over about one second, with lerp growing
    /// by each frame's deltaTime; e.g. from 500 down to 300 the label reads 400 at lerp 0.5.
    /// Mathf.Lerp clamps its t, so the final frame's overshoot past 1 still shows the target, and
    /// the last line writes the exact value.
    /// </summary>
    IEnumerator<float> _PurchaseGoldRoutine(int initGold)
    {
        float lerp = 0;
        while (lerp < 1f)
        {
            yield return 0;
            lerp += Time.deltaTime;
            goldAmount.text = Mathf.Lerp(initGold, (int)PlayerData.instance.playerGold, lerp).ToString("0");
        }

        goldAmount.text = PlayerData.instance.playerGold.ToString("D");
    }
}
