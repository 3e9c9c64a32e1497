/*
 * Plays the reveal that follows collecting a character's fragments. SetFragments must run first:
 * it stores the character, picks "NEW!!" or "LEVEL UP" styling, and spreads the fragment images on
 * a distant ring. OpenPanel then resets buttons, stars and positions and starts _ShowAnimations.
 * That coroutine flies the fragments in, draws a star line between them, collapses them into the
 * idol and reveals the character card, pedestal and buttons before input returns. The back button
 * saves to the cloud and runs PlayCloseAnimation; the "FragmentStar" coroutine tag lets several
 * methods stop the line-drawing loop.
 */
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MovementEffects;

// Manages the showing of panels when unlocking a character
public class FragmentUnlockUIPanel : UIPanel
{
    public Image raycastBlocker;
    public ParticleSystem burstParticle;
    public RectTransform goldenIdolRect;
    public Image flashImage;
    public GameObject charUnlockedPanel;
    public RectTransform charPanelRect;
    public RectTransform backButtonRect;
    public RectTransform shareButtonRect;
    public RectTransform pedastalRect;
    public Image charUnlockImage;
    public TextMeshProUGUI charName;
    public TextMeshProUGUI abilityDescription;
    public TextMeshProUGUI starText;

    public GameObject bigStarObj;

    public SCButton backButton;
    public SCButton shareButton;

    private Sprite _fragmentIcon;
    /// <summary>
    /// Set by SetFragments and read later by _ShowAnimations, PopoutNewStar and ShareCharacter, so
    /// SetFragments has to be called before OpenPanel.
    /// </summary>
    private CharacterData _curFragData;
    /// <summary>
    /// Captured in SetFragments, before _ShowAnimations calls into CharacterManager, so the
    /// new-character or level-up sound matches the state when the reveal began.
    /// </summary>
    private bool isNewChar;

    /// <summary>
    /// One image per power level; the star at index i is lit once the power level is above i.
    /// </summary>
    public List<Image> starImages = new List<Image>();
    /// <summary>
    /// Both ring layouts step by 2π/5, so five entries form an even ring, and TrackFragmentPosition
    /// reads indices 0 to 4 directly.
    /// </summary>
    public List<RectTransform> fragmentObjects = new List<RectTransform>();
    public Material greyScaleMat;
    public Sprite lockedStarSprite, unlockedStarSprite;
    public Sequence endSeq;
    public LineRenderer lineRenderer;

    void Start()
    {
        backButton.AddListenerForOnPointerDown(() => {CloseAndSave(); });
        shareButton.AddListenerForOnPointerDown(() => {ShareCharacter(); });
    }

    public override void OpenPanel()
    {
        backButton.gameObject.SetActive(false);
        shareButton.gameObject.SetActive(false);
        lineRenderer.sortingOrder = 4;
        flashImage.gameObject.SetActive(true); 

        UIManager.instance.canReturn = false;
        // Clears any line left from a previous reveal until TrackFragmentPosition sets six points
        // again.
        lineRenderer.numPositions = 0;

        // Stops a star-line loop still running from an earlier opening before stars and layout are
        // reset.
        Timing.KillCoroutines("FragmentStar");
        ResetAllStars();
        // Forces whatever UI sequence is in flight, such as a previous close animation, to finish
        // with its callbacks so it cannot keep moving the rects set below.
        UIManager.instance.curSeq.Complete(true);

        // Start positions far below the targets that _ShowAnimations later tweens to: -29 for the
        // pedestal and -506 for both buttons.
        pedastalRect.anchoredPosition = new Vector2(0,-1561);
        backButtonRect.anchoredPosition = new Vector2(-200, -1274);
        shareButtonRect.anchoredPosition = new Vector2(202, -1274);
        charUnlockImage.gameObject.SetActive(false);
        charPanelRect.anchoredPosition = Vector2.zero;

        SoundManager.instance.StopBGM();
        CharacterUIPanel cp = UIManager.instance.GetUIPanel(UIPanelType.CHARACTER) as CharacterUIPanel;
        cp.purchaseButton.gameObject.SetActive(false);
        goldenIdolRect.gameObject.SetActive(true);
        charUnlockedPanel.SetActive(false);
        bigStarObj.SetActive(false);
        goldenIdolRect.transform.localScale = Vector3.zero;
        // Zero scale lets the DOScale in _ShowAnimations pop the card image up from nothing.
        charUnlockImage.transform.localScale = Vector3.zero;
        base.OpenPanel();

        // Start Animation
        Timing.RunCoroutine(_ShowAnimations());
    }

    public override void ClosePanel(System.Action callback = null)
    {
        Timing.KillCoroutines("FragmentStar");
        DisableInput();
        base.ClosePanel(callback);
        // Completing the stars' tweens keeps a punch-scale from freezing mid-way while the panel
        // closes.
        for (int i = 0; i < starImages.Count; i++)
            starImages[i].transform.DOComplete();

        PlayCloseAnimation();
    }

    public void SetFragments(CharacterData data)
    {
        EnableFragment();
        _curFragData = data;
        _fragmentIcon = data.mFragmentIconSprite;
        // A locked character means a first unlock; otherwise the fragments count as a level-up.
        isNewChar = !CharacterDataHandler.instance.IsCharUnlocked(data.mCharID);

        goldenIdolRect.GetComponent<Image>().sprite = data.mCharAvatar;
        if (!CharacterDataHandler.instance.IsCharUnlocked(data.mCharID))
        {
            starText.text = "NEW!!";
            goldenIdolRect.GetComponent<Image>().material = greyScaleMat;
        }
        else
        {
            starText.text = "LEVEL UP";
            goldenIdolRect.GetComponent<Image>().material = null;
        }
        UpdateInformationOnChar(data);

        // Five equal steps of 72°. Sin and cos are scaled by -1200, so fragment 0 starts at (0,
        // -1200) and fragment 1 at about (-1141, -371).
        float theta = 2f * Mathf.PI;
        theta /= 5f;
        float curTheta = 0f;
        for (int i = 0; i < fragmentObjects.Count; i++)
        {
            fragmentObjects[i].GetComponent<Image>().sprite = _fragmentIcon;
            Vector2 temp = Vector2.zero;
            temp.x = Mathf.Sin(curTheta) * -1200f;
            temp.y = Mathf.Cos(curTheta) * -1200f;
            curTheta += theta;
            fragmentObjects[i].anchoredPosition = temp;
        }
    }

    private IEnumerator<float> _ShowAnimations()
    {
        EnablePanel();
        raycastBlocker.DOFade(0.8f, 0.3f);
        var fragmentCount = CharacterDataHandler.instance.GetFragmentUnlockRequirement(_curFragData);
        fragmentCount = Mathf.Clamp(fragmentCount, 0, 20);

        // Show Fragment Position
        yield return Timing.WaitForSeconds(0.5f);
        SoundManager.instance.PlaySFX(AudioID.FRAGMENT_IN);
        float theta = 2f * Mathf.PI;
        theta /= 5f;
        float curTheta = 0f;
        // Same 72° spacing at radius 400 around the idol, so fragment 0 ends at idol + (0, 400).
        // OutBack with overshoot 0.75 lets each fragment pass its target slightly before settling.
        for (int i = 0; i < fragmentObjects.Count; i++)
        {
            Vector2 temp = Vector2.zero;
            temp.x = Mathf.Sin(curTheta) * 400f + goldenIdolRect.anchoredPosition.x;
            temp.y = Mathf.Cos(curTheta) * 400f + goldenIdolRect.anchoredPosition.y;
            curTheta += theta;
            fragmentObjects[i].DOAnchorPos(temp, 0.8f).SetEase(Ease.OutBack, 0.75f);
        }

        yield return Timing.WaitForSeconds(0.2f);
        burstParticle.Emit(60);

        // Rotate the fragment
        Timing.RunCoroutine(TrackFragmentPosition(), "FragmentStar");

        yield return Timing.WaitForSeconds(0.3f);
        for (int i = 0; i < fragmentObjects.Count; i++)
        {
            // Trails are switched off before the collapse so it leaves no streaks; EnableFragment
            // turns them back on for the next reveal.
            fragmentObjects[i].GetComponent<TrailRenderer>().enabled = false;
            // DOMove uses world position, so fragments converge on the idol whatever their anchors
            // are.
            fragmentObjects[i].transform.DOMove(goldenIdolRect.transform.position, 0.4f).SetEase(Ease.InExpo);
        }

        yield return Timing.WaitForSeconds(0.4f);
        burstParticle.Emit(100);
        flashImage.DOFade(0.5f, 0.2f);
        SoundManager.instance.PlaySFX(AudioID.FRAGMENT_IMPACT_1);

        // Hides the fragments and ends the star-line loop, because the fragments have merged into
        // the idol.
        DisableFragment();
        charUnlockedPanel.SetActive(true);
        charUnlockImage.gameObject.SetActive(true);

        charUnlockImage.rectTransform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack,10f);
        yield return Timing.WaitForSeconds(0.3f);
        if(isNewChar){
            SoundManager.instance.PlaySFX(AudioID.GACHA_NEWCHAR);
        }else{
            SoundManager.instance.PlaySFX(AudioID.GACHA_LEVELUP);
        }
        flashImage.DOFade(0f, 0.3f);

        yield return Timing.WaitForSeconds(0.3f);

        backButton.gameObject.SetActive(true);
        shareButton.gameObject.SetActive(true);
        // The first group starts at time 0: the pedestal rises over 0.4s and its width change is
        // delayed to 0.3s. The second group starts after the longest of these ends (0.5s),
        // resizing the pedestal while both buttons rise together.
        Sequence anotherSeq = DOTween.Sequence();
        anotherSeq.SetEase(Ease.InOutCubic);
        anotherSeq.Append(pedastalRect.DOAnchorPosY(-29, 0.4f));
        anotherSeq.Join(pedastalRect.DOSizeDelta(new Vector2(1330, 454), 0.2f).SetDelay(0.3f));
        anotherSeq.Join(pedastalRect.DOAnchorPosY(102, 0.2f));
        anotherSeq.Append(pedastalRect.DOSizeDelta(new Vector2(844, 716), 0.2f));
        anotherSeq.Join(pedastalRect.DOAnchorPosY(-29, 0.2f));
        anotherSeq.Join(shareButtonRect.DOAnchorPosY(-506, 0.3f));
        anotherSeq.Join(backButtonRect.DOAnchorPosY(-506, 0.3f));
        // Runs once the sequence ends. It resets the idol's size and position for the next reveal,
        // lights the new star and only then gives input and back navigation back.
        anotherSeq.AppendCallback(() => 
            {
                flashImage.gameObject.SetActive(false);
                charUnlockImage.gameObject.SetActive(true);
                PopoutNewStar();
                goldenIdolRect.gameObject.SetActive(false);
                goldenIdolRect.sizeDelta = Vector2.one * 908;
                goldenIdolRect.anchoredPosition = Vector2.up * 360;
                EnableInput();

                UIManager.instance.canReturn = true;
                UIManager.instance.isTransitioning = false;
            });

        // These calls run right after the sequence is built, not after it finishes, because the
        // tween plays on its own while the coroutine continues.
        CharacterManager.instance.CharacterAlreadyInPossession(_curFragData);
        CharacterManager.instance.ChangeMainChar(_curFragData);
        UpdateInformationOnChar(_curFragData);
        CharacterManager.instance.RefreshCharAvatars(_curFragData);
    }

    private void UpdateInformationOnChar(CharacterData data)
    {
        data.mCharPower.UpdatePowerDescription(data.mCharID);
        charUnlockImage.sprite = data.mCharAvatar;
        charName.text = data.mCharName;
        abilityDescription.text = data.mCharPower.mPowerDescription;
        // The shown bonus is one above the stored power level. Level 2 gives "Skips 3 levels and
        // adds 3000 to your score".
        int levelModifier = CharacterDataHandler.instance.GetPowerLevel(data.mCharID)+1;
        abilityDescription.text = abilityDescription.text + 
        "\n" + "<color=#FFB600FF>" + "Skips " + levelModifier + " levels and adds "+levelModifier*1000 + " to your score";
        int tLevel = CharacterDataHandler.instance.GetPowerLevel(data.mCharID);
        // Lights one star for each level already held; the newest star is lit separately by
        // PopoutNewStar.
        for (int i = 0; i < tLevel; i++)
        {
            UnlockStar(starImages[i]);
        }
    }

    private void ResetAllStars()
    {
        for (int i = 0; i < starImages.Count; i++)
        {
            starImages[i].rectTransform.DOComplete();
            starImages[i].rectTransform.localScale = Vector3.one;
            LockStar(starImages[i]);
        }
    }

    private void UnlockStar(Image tImage)
    {
        tImage.sprite = unlockedStarSprite;
    }

    private void LockStar(Image tImage)
    {
        tImage.sprite = lockedStarSprite;
    }

    public void PopoutNewStar()
    {
        bigStarObj.SetActive(true);
        int tLevel = CharacterDataHandler.instance.GetPowerLevel(_curFragData.mCharID);
        // Index tLevel is the first unlit star. The guard leaves the stars as they are once every
        // star is already lit.
        if (tLevel < starImages.Count)
            UnlockNewStar(starImages[tLevel]);
        // Background music, stopped in OpenPanel, resumes only when the main menu scene is active.
        if (SceneManager.GetActiveScene().name == "MainMenu")
            SoundManager.instance.PlayBGM(AudioID.MAIN_BGM, true);
    }

    public void UnlockNewStar(Image star)
    {
        SoundManager.instance.PlaySFX(AudioID.CHARACTER_STARPOPUP);
        // Finishing any earlier punch first makes a repeated pop start from the settled scale
        // instead of stacking.
        star.rectTransform.DOComplete();
        star.sprite = unlockedStarSprite;
        star.rectTransform.transform.DOPunchScale(Vector3.one, 0.3f, 1, 1f);
    }

    private void CloseAndSave()
    {
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);
        DisableInput();

        // Saves the current game under the cloud key before leaving, with the callback supplied by
        // SaveDataManager.
        GameAgent.Instance.saveCloudData("Cloud_Key",
            SaveDataManager.Instance.SaveGame(), SaveDataManager.Instance.CloudSaveCallback);

        PlayCloseAnimation();
    }

    private void ShareCharacter()
    {
        UIHelper.JumpUIButton(shareButtonRect);
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            FacebookManager.instance.ShareCharToFacebook(_curFragData);
        }
        else
        {
            var noInternetPanel = UIManager.instance.GetUIPanel(UIPanelType.NO_INTERNET_PROMPT) as PromptUIPanel;
            noInternetPanel.SetUpAndOpen("PLEASE ENSURE YOU HAVE A STABLE INTERNET CONNECTION", true);
        }
    }

    private void PlayCloseAnimation()
    {
        // Stored on UIManager so a later OpenPanel can complete this sequence early.
        UIManager.instance.curSeq = DOTween.Sequence();
        var seq = UIManager.instance.curSeq;
        seq.SetEase(Ease.InOutCubic);
        // Jumping to its own position makes the back button bounce in place as press feedback.
        seq.Append(backButtonRect.DOJumpAnchorPos(backButtonRect.anchoredPosition, 100f, 1, 0.3f * 
        UIHelper.durationModifier )); // Show that the button got pressed
        seq.Join(raycastBlocker.DOFade(0f, 0.3f * UIHelper.durationModifier ));
        seq.Join(shareButtonRect.DOAnchorPosY(-2426, ANIMATION_DURATION * UIHelper.durationModifier ).SetDelay(0.2f * UIHelper.durationModifier ));
        seq.Join(charPanelRect.DOAnchorPosY(-1920, ANIMATION_DURATION * UIHelper.durationModifier ));
        seq.Join(backButtonRect.DOAnchorPosY(-2426, ANIMATION_DURATION * UIHelper.durationModifier ));
        // After everything slides away, control returns to the character panel and this panel
        // disables itself.
        seq.AppendCallback(() =>
        {
            UIManager.instance.OpenPanel(UIPanelType.CHARACTER);
            CharacterUIPanel cp = UIManager.instance.GetUIPanel(UIPanelType.CHARACTER) as CharacterUIPanel;
            cp.FadePurchaseButton();
            DisablePanel();
        });
    }

    private void DisableFragment()
    {
        for (int i = 0; i < fragmentObjects.Count; i++)
            fragmentObjects[i].gameObject.SetActive(false);

        Timing.KillCoroutines("FragmentStar");
        lineRenderer.gameObject.SetActive(false);
    }

    private void EnableFragment()
    {
        lineRenderer.gameObject.SetActive(true);
        
        for(int i = 0; i < fragmentObjects.Count; i++)
        {
            fragmentObjects[i].GetComponent<TrailRenderer>().enabled = true;
            fragmentObjects[i].gameObject.SetActive(true);
        }
    }

    private IEnumerator<float> TrackFragmentPosition()
    {
        // Six points trace fragments 0→3→1→4→2→0, linking every second ring position into a closed
        // pentagram.
        lineRenderer.numPositions = 6;
        float textureOffsetX = 0f;
        while(true)
        {
            // The texture offset advances two units per second and wraps after passing 5 (about
            // 2.5s), which scrolls the line's texture while keeping the value small.
            textureOffsetX += Time.deltaTime * 2f;
            lineRenderer.SetPosition(0, fragmentObjects[0].transform.position);
            lineRenderer.SetPosition(1, fragmentObjects[3].transform.position);
            lineRenderer.SetPosition(2, fragmentObjects[1].transform.position);
            lineRenderer.SetPosition(3, fragmentObjects[4].transform.position);
            lineRenderer.SetPosition(4, fragmentObjects[2].transform.position);
            lineRenderer.SetPosition(5, fragmentObjects[0].transform.position);
            lineRenderer.sharedMaterial.mainTextureOffset = new Vector2(textureOffsetX, 1);
            if(textureOffsetX > 5f)
            {
                textureOffsetX = 0;
            }
            // Yielding 0 waits one frame, so the line follows the fragments every frame until the
            // loop is killed by its tag.
            yield return 0f;
        }
    }
}
