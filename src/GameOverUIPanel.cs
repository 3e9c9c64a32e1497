/*
 * Runs the game-over screen. OpenPanel shows the best score and level, counts the current score
 * and level up, and starts a looping character sprite animation. With chests collected it spawns
 * them and slides in only the upper panels; otherwise it slides everything in, and the tween's end
 * callback runs AfterGameOverCallback. That callback saves once, then shows either the free-gold
 * overlay or the watch-ad button, whose rewarded video adds a fifth of the earned gold. Private
 * flags keep each one-time step from repeating when the panel is reopened, for example after the
 * character panel.
 */
using DG.Tweening;
using GameSparks.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameOverUIPanel : UIPanel 
{
    #region UI References

    public TextMeshProUGUI curScoreText, curLevelText, bestScoreText, bestLevelText, goldEarnText, elixirEarnText;

    public RectTransform newScoreRecord, newLevelRecord, scorePanelRect, levelPanelRect, goldPanelRect, elixirPanelRect, 
        charButtonRect, homeButtonRect, playButtonRect;

    public Transform fragmentMiddleRect;
    public Transform fragmentPanelContentHolder;

    public SCButton homeButton, playButton, charButton, adButton, shareScoreButton;

    public GameObject adSlotObj;

    /// <summary>
    /// Tags passed to MovementEffects.Timing so the count-up and dance coroutines can be killed by
    /// name before being restarted or when leaving the scene.
    /// </summary>
    private const string updatingTextRoutineKey = "UpdatingTextRoutine";
    private const string dancingCharRoutineKey = "DancingRoutine";

    /// <summary>
    /// Set on the first OpenPanel, so the best texts and the count-up routine run once per panel
    /// instance and not again when the panel reopens.
    /// </summary>
    private bool _shownBefore;

    /// <summary>
    /// Prefixes placed in front of each earned amount in its text, such as goldRichTag followed by
    /// the number of coins.
    /// </summary>
    [SerializeField]
    private string goldRichTag, fragmentRichTag, elixirRichTag;

    #endregion

    #region Fields

    public AdBirdScript adBird;
    /// <summary>
    /// Limits the free-gold overlay to one showing per panel instance; once set,
    /// AfterGameOverCallback falls through to the ad branch.
    /// </summary>
    private bool _givenFreeGold;

    #region Char Dance Fields

    public Image mainCharImage;

    /// <summary>
    /// Dance frames, refilled from CharacterManager on every OpenPanel; _DanceMainChar steps
    /// through them by index.
    /// </summary>
    private List<Sprite> mainPanelSpriteList = new List<Sprite>();

    #endregion

    #region Chest Fields

    public Transform endGameTressureBoxHolder;

    public GameObject endGameTressureBox, endGameTreassureBoxObject, endGameTreassureInstruction;

    #endregion

    #region Fragment Fields

    public GameObject fragmentPanel, fragmentTextPrefab;

    /// <summary>
    /// One text row per fragment id, so repeated updates for the same id reuse their row. Its count
    /// also decides whether OpenExitPanel opens the fragment tutorial.
    /// </summary>
    private Dictionary<FRAGMENT_ID, FragmentTextPanel> fragmentTextObjList = new Dictionary<FRAGMENT_ID, FragmentTextPanel>();
    /// <summary>
    /// Once a chest opening sets this, a later OpenPanel with no chests leaves fragmentPanel
    /// visible instead of hiding it.
    /// </summary>
    private bool showFragments;

    #endregion

    #region New Object

    public GameObject newAchievement, newCharacter;

    #endregion

    #region Raycast

    /// <summary>
    /// Raycaster switched off by PlayCloseAnimation and back on by ShowAdButton or
    /// AfterGameOverCallback, so the ad button only takes input while the panel is open.
    /// </summary>
    public UnityEngine.UI.GraphicRaycaster adButtonRaycast;

    #endregion

    #region Update Flag

    /// <summary>
    /// _shownAds makes the ad-button reveal and the end-game report happen once; _savedGame makes
    /// the first cloud save happen once and tells UpdateTextComponents whether a new record needs
    /// another save.
    /// </summary>
    private bool _shownAds;
    private bool _savedGame;

    #endregion

    #endregion

    private void Start()
    {
        // Handlers are bound to pointer-down, so they fire as soon as the press starts.
        homeButton.AddListenerForOnPointerDown(() => OnClickHome());
        playButton.AddListenerForOnPointerDown(() => OnClickRetry());
        charButton.AddListenerForOnPointerDown(() => OnClickCharacter());
        adButton.AddListenerForOnPointerDown(() => OnClickWatchAds());
        shareScoreButton.AddListenerForOnPointerDown(() => OnClickShare());
    }

    #region Override Method
    public override void OpenPanel()
    {
        // Snaps any previous open or close sequence to its end, so positions are final before a
        // new sequence is built over them.
        mSeq.Complete();

        // Shows the new-character badge only while CharacterManager reports a fragment character
        // ready to unlock.
        if(CharacterManager.instance.CanUnlockFragmentChar())
        {
            newCharacter.SetActive(true);
        }
        else
        {
            newCharacter.SetActive(false);
        }

        newAchievement.SetActive(AchievementController.instance.CheckForCompletedAchievement());

        #region Previous Panel Data

        // The count-up must not restart on a reopen, because UpdateTextComponents has already
        // stored the new bests by then.
        if (!_shownBefore)
        {
            bestScoreText.text = "Best Score: " + PlayerData.instance.bestScore.ToString("N0");
            bestLevelText.text = "Best Level: " + PlayerData.instance.bestLevel.ToString("N0");

            goldEarnText.text = goldRichTag + LevelManager.instance.goldCoinsEarned.ToString();

            MovementEffects.Timing.RunCoroutine(_RunTextRoutine(), updatingTextRoutineKey);

            _shownBefore = true;
        }

        #endregion

        #region New Panel Data

        SetMainDanceChar();

        #endregion

        #region Chest Collected

        // A chest count above zero takes the treasure path. PlayTreasureOpenAnimation animates no
        // buttons and has no end callback, so OpenExitPanel must finish that work later.
        int chestCount = (int)LevelManager.instance.chestCollected;

        if (chestCount > 0)
        {
            AnalyticsManager.instance.ReportTreasureCollected(chestCount);
            showFragments = true;

            MovementEffects.Timing.RunCoroutine(_ShowTreasuresCollected(chestCount));
            PlayTreasureOpenAnimation();
        }
        else
        {
            // Hides the fragment panel only if no earlier open in this instance showed chests.
            if (!showFragments)
                fragmentPanel.SetActive(false);

            endGameTreassureBoxObject.SetActive(false);

            // The ad bird appears only after more than 4 plays, once the free money tutorial is
            // done, and only after nextBirdTime has passed; RefreshBirdTime pushes that time
            // forward so it is not shown again at once.
            if(DateTime.Now > PlayerData.instance.nextBirdTime && PlayerData.instance.playCount > 4 && TutorialDataHolder.instance.free_money_tutorial)
            {
                PlayerData.instance.RefreshBirdTime();
                adBird.SetUpAdBird();
            }

            // The normal open ends with AfterGameOverCallback, so the save and the ad-button logic
            // follow the slide-in.
            PlayNormalOpenAnimation();
        }

        #endregion

        // The base open runs after mSeq has been rebuilt by one of the open animations.
        base.OpenPanel();
    }

    public override void ClosePanel(Action callback)
    {
        // Base close runs first; the close tween's end callback then disables the panel and clears
        // isTransitioning.
        base.ClosePanel(callback);

        PlayCloseAnimation();
    }
    #endregion

    #region SCButton Callback Method

    public void OnClickHome()
    {
        // Disabling the button stops repeated presses from asking for a second scene load.
        homeButton.interactable = false;
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);
        UIHelper.JumpUIButton(homeButtonRect);

        MovementEffects.Timing.KillCoroutines(dancingCharRoutineKey);
        MovementEffects.Timing.KillCoroutines(dancingCharRoutineKey);
        SoundManager.instance.StopBGM();

        LoadingManager.instance.LoadScene(SceneType.MAIN_MENU, true);
    }
    public void OnClickRetry()
    {
        // Same pattern as OnClickHome, but it reloads the game scene.
        playButton.interactable = false;
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);
        UIHelper.JumpUIButton(playButtonRect);
        MovementEffects.Timing.KillCoroutines(dancingCharRoutineKey);
        SoundManager.instance.StopBGM();

        LoadingManager.instance.LoadScene(SceneType.GAME, true);
    }

    /// <summary>
    /// Slides this panel away without calling ClosePanel, then opens the character panel. On
    /// return, _shownBefore and the one-time flags stop the count-up, save and ad reveal from
    /// running again.
    /// </summary>
    public void OnClickCharacter()
    {
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);

        PlayCloseAnimation();

        UIManager.instance.OpenPanel(UIPanelType.CHARACTER);
    }

    public void OnClickWatchAds()
    {
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);
        UIHelper.JumpUIButton(adButton.GetComponent<RectTransform>());

        // Offline, the no-internet prompt opens and no ad is requested. Otherwise showVideoAds is
        // asked for the game-over placement with IncreaseGoldCoinEarned as its result callback,
        // and a false return opens the no-ads prompt instead.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            PromptUIPanel panel = UIManager.instance.GetUIPanel(UIPanelType.NO_INTERNET_PROMPT) as PromptUIPanel;
            panel.SetUpAndOpen("PLEASE ENSURE YOU HAVE A STABLE INTERNET CONNECTION", true);
            return;
        }
        else if(!SSAgent.Instance.showVideoAds(AdManager.GameOverAdPlacementID, IncreaseGoldCoinEarned))
        {
            OpenNoAdsCurrently();
            return;
        }
    }

    public void OnClickShare()
    {
        SoundManager.instance.PlaySFX(AudioID.CLICK_02);
        UIHelper.JumpUIButton(shareScoreButton.GetComponent<RectTransform>());

        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // The level is sent as curLevel - 1, the same completed-level value shown on this
            // panel.
            FacebookManager.instance.ShareScoreToFacebook((int)LevelManager.instance.curScore, (int)LevelManager.instance.curLevel - 1);
        }
        else
        {
            var panel = UIManager.instance.GetUIPanel(UIPanelType.NO_INTERNET_PROMPT) as PromptUIPanel;
            panel.SetUpAndOpen("PLEASE ENSURE YOU HAVE A STABLE INTERNET CONNECTION", true);
            return;
        }
    }

    /// <summary>
    /// Reward handler for the video ad. On failure nothing changes and the ad button stays
    /// available.
    /// </summary>
    private void IncreaseGoldCoinEarned(bool success)
    {
        if(success)
        {
            AchievementController.instance.mAchievementList[AchievementType.WATCH_ADS].mProgress++;
            AchievementController.instance.UpdateAchievements();

            SoundManager.instance.PlaySFX(AudioID.EXTRA_COINS);

            // Read before IncreaseGoldEarned, so the count-up starts from the old total.
            int currentAmount = (int)LevelManager.instance.goldCoinsEarned;
            // The bonus is a fifth of the current gold passed through Helper.RoundUp. A result of
            // 0 or less, as with 0 gold, is raised to 1, so a watched ad always adds something.
            int incAmount = Helper.RoundUp(currentAmount * 0.2f);

            if (incAmount <= 0)
                incAmount = 1;

            LevelManager.instance.IncreaseGoldEarned(incAmount);

            UpdateGoldEarned(currentAmount, incAmount);

            // Hides the ad slot and button after one successful reward, so the bonus can be
            // claimed once per panel.
            TurnOffExtraCoinAds();
        }
    }
    public void UpdateGoldEarned(int startingAmount, int incAmount)
    {
        MovementEffects.Timing.RunCoroutine(_UpdateEarnTextRoutine(goldEarnText, goldRichTag, startingAmount, incAmount));
    }

    public void UpdateElixirEarned(int startingAmount, int incAmount)
    {
        MovementEffects.Timing.RunCoroutine(_UpdateEarnTextRoutine(elixirEarnText, elixirRichTag, startingAmount, incAmount));
    }

    #endregion

    #region UI Method
    /// <summary>
    /// Called at the end of _RunTextRoutine. It compares this run with the stored bests, writes any
    /// new best into PlayerData, submits it to the leaderboard, then slides the record panel aside
    /// and punches its badge. The level is always curLevel - 1; for example, curLevel 8 shows and
    /// records 7.
    /// </summary>
    private void UpdateTextComponents()
    {
        bool jumped = false;

        // Stops any count-up running under the key and finishes pending badge tweens, so the final
        // values set below are not overwritten by a later frame.
        MovementEffects.Timing.KillCoroutines(updatingTextRoutineKey);
        newLevelRecord.transform.DOComplete();
        newScoreRecord.transform.DOComplete();

        newScoreRecord.gameObject.SetActive(false);
        newLevelRecord.gameObject.SetActive(false);

        // Bests are cast to int so they compare on the same terms as the int-cast current values.
        int bestScore = (int)PlayerData.instance.bestScore;
        int bestLevel = (int)PlayerData.instance.bestLevel;

        // Current Score is higher than best Score. Update bestScore and show the new record
        if ((int)LevelManager.instance.curScore > bestScore)
        {
            PlayerData.instance.bestScore = LevelManager.instance.curScore;

            GameAgent.Instance.submitScore("BEST_SCORE_LEADERBOARD_ID", (int)PlayerData.instance.bestScore, submitScoreCallback);

            scorePanelRect.DOAnchorPosX(65, 0.2f);
            newScoreRecord.gameObject.SetActive(true);
            newScoreRecord.transform.DOPunchScale(Vector3.one, 0.4f);
            
            jumped = true;
        }

        // Current Level is higher than best Level. Update bestLevel and show the new record
        if((int)LevelManager.instance.curLevel - 1 > bestLevel)
        {
            PlayerData.instance.bestLevel = (int)LevelManager.instance.curLevel - 1;

            GameAgent.Instance.submitScore("BEST_LEVEL_LEADERBOARD_ID", (int)PlayerData.instance.bestLevel, submitScoreCallback);

            levelPanelRect.DOAnchorPosX(75, 0.2f);
            newLevelRecord.gameObject.SetActive(true);
            newLevelRecord.transform.DOPunchScale(Vector3.one, 0.4f);

            jumped = true;
        }

        // Plays the panel-move sound for one or two new records.
        if (jumped)
        {
            SoundManager.instance.PlaySFX(AudioID.PANEL_MOVE);
            // A record set after AfterGameOverCallback's one-time save is saved again.
            if (_savedGame)
                GameAgent.Instance.saveCloudData("Cloud_Key", SaveDataManager.Instance.SaveGame(), SaveDataManager.Instance.CloudSaveCallback);
        }

        // Rewrites the gold text from LevelManager, so any gold added during the count-up is
        // shown.
        goldEarnText.text = goldRichTag + LevelManager.instance.goldCoinsEarned.ToString();

        curScoreText.text = LevelManager.instance.curScore.ToString("N0");
        curLevelText.text = ((int)LevelManager.instance.curLevel - 1).ToString("N0");

        bestScoreText.text = "Best Score: " + PlayerData.instance.bestScore.ToString("N0");
        bestLevelText.text = "Best Level: " + PlayerData.instance.bestLevel.ToString("N0");
    }
    #endregion

    #region Coroutines
    /// <summary>
    /// Sets both counters to 0, waits 1 second, then counts up for about 1 second as lerp grows by
    /// frame time. For a score of 5000, lerp 0.5 shows 2,500. Mathf.Lerp clamps lerp, so the last
    /// frame shows the full value before UpdateTextComponents sets the final texts.
    /// </summary>
    private IEnumerator<float> _RunTextRoutine()
    {
        curScoreText.text = "0";
        curLevelText.text = "0";

        newScoreRecord.gameObject.SetActive(false);
        newLevelRecord.gameObject.SetActive(false);
        newLevelRecord.transform.DOComplete();
        newScoreRecord.transform.DOComplete();

        yield return MovementEffects.Timing.WaitForSeconds(1.0f);

        float lerp = 0.0f;

        while (lerp < 1.0f)
        {
            yield return 0;
            lerp += Time.deltaTime;

            curScoreText.text = Mathf.Lerp(0, (int)LevelManager.instance.curScore, lerp).ToString("N0");
            curLevelText.text = Mathf.Lerp(0, (int)LevelManager.instance.curLevel - 1, lerp).ToString("N0");
        }

        UpdateTextComponents();
    }

    /// <summary>
    /// Counts an earned text from initial to initial + increment in about a third of a second,
    /// because lerp grows three times as fast as frame time. The int cast truncates, so the last
    /// line sets the exact target. For 37 + 8, lerp 0.5 shows 41.
    /// </summary>
    private IEnumerator<float> _UpdateEarnTextRoutine(TextMeshProUGUI earnText, string richTag, int initial, int increment)
    {
        earnText.text = richTag + initial;

        float lerp = 0.0f;
        int target = initial + increment;

        while (lerp < 1.0f)
        {
            yield return 0;

            lerp += Time.deltaTime * 3.0f;

            earnText.text = richTag + (int)Mathf.Lerp(initial, target, lerp);
        }

        earnText.text = richTag + target;
    }
    #endregion

    #region Character Dancing Methods
    private void SetMainDanceChar()
    {
        // Kills the old loop before starting a new one, so repeated opens never run two dance
        // loops on the same image.
        MovementEffects.Timing.KillCoroutines(dancingCharRoutineKey);

        mainPanelSpriteList.Clear();
        mainPanelSpriteList.AddRange(CharacterManager.instance.GetMainCharSpriteList());

        MovementEffects.Timing.RunCoroutine(_DanceMainChar(), dancingCharRoutineKey);
    }

    /// <summary>
    /// Loops until killed by the dance key, showing each frame for 0.08 seconds (12.5 frames a
    /// second) and wrapping the index to 0 after the last sprite. The list must hold at least one
    /// sprite.
    /// </summary>
    private IEnumerator<float> _DanceMainChar()
    {
        int counter = 0;

        while (true)
        {
            mainCharImage.sprite = mainPanelSpriteList[counter];

            counter++;
            if (counter >= mainPanelSpriteList.Count)
                counter = 0;

            yield return MovementEffects.Timing.WaitForSeconds(0.08f);
        }
    }
    #endregion

    #region Chest Collection Method
    /// <summary>
    /// Creates chestCount inactive chest copies under the holder and lays them out with
    /// UIHelper.AlignSpritesHorizontally. It then calls ShowChest on each, waiting 0.2 seconds
    /// after each call, so 3 chests take 0.6 seconds in all.
    /// </summary>
    private IEnumerator<float> _ShowTreasuresCollected(int chestCount)
    {
        List<GameObject> tList = new List<GameObject>();

        for (int i = 0; i < chestCount; i++)
        {
            GameObject chest = Instantiate(endGameTressureBox, Vector3.zero, Quaternion.identity);
            chest.transform.SetParent(endGameTressureBoxHolder);
            chest.transform.localScale = Vector3.one;
            tList.Add(chest);

            // Kept hidden until the layout is done and ShowChest is called in turn.
            chest.SetActive(false);
        }

        RectTransform[] tArray = new RectTransform[tList.Count];

        for (int i = 0; i < tList.Count; i++)
        {
            tArray[i] = tList[i].GetComponent<RectTransform>();
        }

        UIHelper.AlignSpritesHorizontally(tArray, tArray.Length, 200);

        for (int i = 0; i < tList.Count; i++)
        {
            tList[i].GetComponent<TreasureChestScript>().ShowChest();
            yield return MovementEffects.Timing.WaitForSeconds(0.2f);
        }
    }
    #endregion

    #region Update Text Methods
    /// <summary>
    /// Public hooks that refresh an earned text from LevelManager with a small jump. DOComplete
    /// first ends any earlier jump, so the new jump starts from the resting position and not from
    /// mid-air.
    /// </summary>
    public void UpdateGoldEarnText()
    {
        goldEarnText.transform.DOComplete();
        goldEarnText.transform.DOJump(goldEarnText.transform.position, 0.25f, 1, 0.2f);
        goldEarnText.text = goldRichTag + LevelManager.instance.goldCoinsEarned.ToString();
    }

    public void UpdateElixirEarnText()
    {
        elixirEarnText.transform.DOComplete();
        elixirEarnText.transform.DOJump(elixirEarnText.transform.position, 0.25f, 1, 0.2f);
        elixirEarnText.text = elixirRichTag + LevelManager.instance.elixirCollected.ToString();
    }

    /// <summary>
    /// Reuses the row for a known id; otherwise it creates a row, stores it and realigns every row
    /// in the order ElementAt walks the dictionary.
    /// </summary>
    public void UpdateFragmentEarnText(FRAGMENT_ID id)
    {
        if(fragmentTextObjList.ContainsKey(id))
        {
            fragmentTextObjList[id].SetUpFragmentText(id);
        }
        else
        {
            GameObject newFragmentTextObj = Instantiate(fragmentTextPrefab);
            newFragmentTextObj.transform.SetParent(fragmentPanelContentHolder);
            newFragmentTextObj.transform.localScale = Vector3.one;

            FragmentTextPanel fragTextScript = newFragmentTextObj.GetComponent<FragmentTextPanel>();

            fragTextScript.SetUpFragmentText(id);
            fragmentTextObjList[id] = fragTextScript;

            var rectArr = new RectTransform[fragmentTextObjList.Count];

            for (int i = 0; i < fragmentTextObjList.Count;i++)
                rectArr[i] = fragmentTextObjList.ElementAt(i).Value.GetComponent<RectTransform>();

            UIHelper.AlignSpritesHorizontally(rectArr, rectArr.Length, 130);
        }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Finishes the treasure path. PlayTreasureOpenAnimation left out the buttons and the end
    /// callback, so this hides the chest object and refreshes the new-character badge.
    /// </summary>
    public void OpenExitPanel()
    {
        if (CharacterManager.instance.CanUnlockFragmentChar())
        {
            newCharacter.SetActive(true);
        }
        else
        {
            newCharacter.SetActive(false);
        }

        endGameTreassureBoxObject.SetActive(false);

        // When the fragment tutorial is unfinished and fragments were earned, the tutorial opens
        // instead of the lower animation. AfterGameOverCallback is then not reached through this
        // path.
        if (!TutorialDataHolder.instance.fragment_tutorial && fragmentTextObjList.Count > 0)
        {
            (UIManager.instance as InGameUIManager).OpenFragmentTut();
        }
        else
        {
            PlayLowerPanelAnimation();
        }

        // Same ad-bird condition as in OpenPanel, checked for the treasure path.
        if (DateTime.Now > PlayerData.instance.nextBirdTime && PlayerData.instance.playCount > 4 && TutorialDataHolder.instance.free_money_tutorial)
        {
            PlayerData.instance.RefreshBirdTime();
            adBird.SetUpAdBird();
        }

        // The buttons are reactivated two frames later.
        MovementEffects.Timing.RunCoroutine(_DelayShowOfButton());
    }

    private IEnumerator<float> _DelayShowOfButton()
    {
        yield return 0;
        yield return 0;
        homeButton.gameObject.SetActive(true);
        playButton.gameObject.SetActive(true);
        charButton.gameObject.SetActive(true);
    }
    #endregion

    #region Private API Callback
    /// <summary>
    /// Leaderboard submit results are ignored.
    /// </summary>
    private void submitScoreCallback(GSCode code, string msg, long value)
    {

    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Removes the ad slot and button after the reward, then moves the gold text to x = -22 in its
    /// anchored position.
    /// </summary>
    private void TurnOffExtraCoinAds()
    {
        adSlotObj.SetActive(false);
        adButton.gameObject.SetActive(false);

        Vector3 currentPos = goldEarnText.rectTransform.anchoredPosition;
        currentPos.x = -22;
        goldEarnText.rectTransform.anchoredPosition = currentPos;
    }

    private void OpenNoAdsCurrently()
    {
        PromptUIPanel panel = UIManager.instance.GetUIPanel(UIPanelType.NO_INTERNET_PROMPT) as PromptUIPanel;
        panel.SetUpAndOpen("NO ADS ARE CURRENTLY AVAILABLE. PLEASE TRY AGAIN IN A FEW MOMENT", true);
    }
    #endregion

    #region Animation
    private void PlayNormalOpenAnimation()
    {
        // Builds a new sequence. The five upper panels slide in together, and the play, char and
        // home buttons join with delays of 0.5, 0.2 and 0 times the duration modifier.
        mSeq = DOTween.Sequence();

        EnablePanel();

        mSeq.Append(scorePanelRect.DOAnchorPosY(742, 0.8f * UIHelper.durationModifier));
        mSeq.Join(levelPanelRect.DOAnchorPosY(471, 0.8f * UIHelper.durationModifier));
        mSeq.Join(goldPanelRect.DOAnchorPosY(188, 0.8f * UIHelper.durationModifier));
        mSeq.Join(elixirPanelRect.DOAnchorPosY(188, 0.8f * UIHelper.durationModifier));
        mSeq.Join(fragmentPanel.GetComponent<RectTransform>().DOAnchorPosY(-62, 0.8f * UIHelper.durationModifier));
        mSeq.Join(playButtonRect.DOAnchorPosY(-700, 0.8f * UIHelper.durationModifier).SetDelay(0.5f * UIHelper.durationModifier));
        mSeq.Join(charButtonRect.DOAnchorPosY(-700, 0.8f * UIHelper.durationModifier).SetDelay(0.2f * UIHelper.durationModifier));
        mSeq.Join(homeButtonRect.DOAnchorPosY(-700, 0.8f * UIHelper.durationModifier));
        // Runs after every joined tween has finished, so AfterGameOverCallback sees the panel
        // fully in place.
        mSeq.AppendCallback(() =>
        {
            AfterGameOverCallback();
            UIManager.instance.isTransitioning = false;
        });
    }

    /// <summary>
    /// Same upper slide-in as the normal open, but with no buttons and no end callback.
    /// AfterGameOverCallback and the isTransitioning reset come later from PlayLowerPanelAnimation.
    /// </summary>
    private void PlayTreasureOpenAnimation()
    {
        mSeq = DOTween.Sequence();

        EnablePanel();

        mSeq.Append(scorePanelRect.DOAnchorPosY(742, 0.8f * UIHelper.durationModifier));
        mSeq.Join(levelPanelRect.DOAnchorPosY(471, 0.8f * UIHelper.durationModifier));
        mSeq.Join(goldPanelRect.DOAnchorPosY(188, 0.8f * UIHelper.durationModifier));
        mSeq.Join(elixirPanelRect.DOAnchorPosY(188, 0.8f * UIHelper.durationModifier));
        mSeq.Join(fragmentPanel.GetComponent<RectTransform>().DOAnchorPosY(-62, 0.8f * UIHelper.durationModifier));
    }

    /// <summary>
    /// Slides the three buttons in together, then runs AfterGameOverCallback and clears
    /// isTransitioning.
    /// </summary>
    private void PlayLowerPanelAnimation()
    {
        mSeq = DOTween.Sequence();

        mSeq.Append(charButtonRect.DOAnchorPosY(-700, 0.8f * UIHelper.durationModifier));
        mSeq.Join(playButtonRect.DOAnchorPosY(-700, 0.8f * UIHelper.durationModifier));
        mSeq.Join(homeButtonRect.DOAnchorPosY(-700, 0.8f * UIHelper.durationModifier));

        mSeq.AppendCallback(() =>
        {
            AfterGameOverCallback();
            UIManager.instance.isTransitioning = false;
        });
    }

    /// <summary>
    /// The char button jumps first, then every panel and button moves off-screen at once. The end
    /// callback disables the panel and clears isTransitioning.
    /// </summary>
    private void PlayCloseAnimation()
    {
        float rectMoveDuration = 0.8f * UIHelper.durationModifier;

        mSeq = DOTween.Sequence();

        mSeq.Append(charButtonRect.DOJumpAnchorPos(charButtonRect.anchoredPosition, 80, 1, 0.3f * UIHelper.durationModifier));

        mSeq.Append(scorePanelRect.DOAnchorPosY(2086, rectMoveDuration));
        mSeq.Join(levelPanelRect.DOAnchorPosY(1815, rectMoveDuration));

        mSeq.Join(goldPanelRect.DOAnchorPosY(1532, rectMoveDuration));
        mSeq.Join(elixirPanelRect.DOAnchorPosY(1532, rectMoveDuration));

        mSeq.Join(fragmentPanel.GetComponent<RectTransform>().DOAnchorPosY(1282, rectMoveDuration));
        mSeq.Join(charButtonRect.DOAnchorPosY(-1660, rectMoveDuration));
        mSeq.Join(playButtonRect.DOAnchorPosY(-1660, rectMoveDuration));
        mSeq.Join(homeButtonRect.DOAnchorPosY(-1660, rectMoveDuration));
        mSeq.AppendCallback(() =>
        {
            DisablePanel();
            UIManager.instance.isTransitioning = false;
        });

        // Switched off at once rather than at the end of the tween, so the ad button takes no
        // input while the panel closes.
        adButtonRaycast.enabled = false;
    }

    /// <summary>
    /// Ends any running text jumps, then drops the ad button from scale 4 to 1 in 0.15 seconds.
    /// When it lands, a sound plays and the whole panel shakes.
    /// </summary>
    private void ShowAdButton()
    {
        goldEarnText.transform.DOComplete();
        elixirEarnText.transform.DOComplete();

        adButtonRaycast.enabled = true;

        adButton.GetComponent<RectTransform>().localScale = Vector3.one * 4;
        adButton.gameObject.SetActive(true);

        adButton.GetComponent<RectTransform>().DOScale(Vector3.one, 0.15f).OnComplete(() =>
        {
            SoundManager.instance.PlaySFX(AudioID.AD_SLAM);
            transform.DOShakePosition(0.2f, 50, 1000, 90, false, true);
        });
    }
    #endregion

    #region Private Method
    /// <summary>
    /// Runs at the end of the normal or lower animation. It allows quitting and saves to the cloud
    /// the first time.
    /// </summary>
    private void AfterGameOverCallback()
    {
        LevelManager.instance.canQuit = true;

        if(!_savedGame)
        {
            _savedGame = true;
            GameAgent.Instance.saveCloudData("Cloud_Key", SaveDataManager.Instance.SaveGame(), SaveDataManager.Instance.CloudSaveCallback);
        }

        // At 3 or more plays, with the free-money tutorial unfinished and the overlay not yet
        // shown, the overlay opens and quitting is blocked again. For example, at playCount 3 the
        // first call opens the overlay, and a later call takes the ad branch instead.
        if (PlayerData.instance.playCount >= 3 && !_givenFreeGold && !TutorialDataHolder.instance.free_money_tutorial)
        {
            LevelManager.instance.uiManager.OpenFreeGoldOverlay();
            _givenFreeGold = true;

            LevelManager.instance.canQuit = false;
        }
        else if(!_shownAds)
        {
            ShowAdButton();
            _shownAds = true;

            AnalyticsManager.instance.EndGameReport((int)LevelManager.instance.goldCoinsEarned, (int)LevelManager.instance.curLevel - 1, LevelManager.instance.GetHintUsed(), CharacterManager.instance.GetMainCharID());
        }

        // Re-enables the raycaster on every later call, because PlayCloseAnimation turns it off
        // each time the panel closes.
        if (_shownAds)
        {
            adButtonRaycast.enabled = true;
        }
    }
    #endregion
}
