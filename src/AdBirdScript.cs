/*
 * Runs a tappable bird that crosses the screen. SetUpAdBird picks a reward, stores the next
 * appearance time three minutes ahead, tweens the bird from one edge to the other and loops its
 * sprite frames. Tapping plays a punch effect and opens the watch-ad panel with the stored reward.
 * KillBird flies it up off screen with faster frames, then hides it and passes the reward to
 * AdBirdParticle; DestroyBird simply hides it when the crossing ends. A Timing component on this
 * object keeps its coroutine tags separate from other instances.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using MovementEffects;
using System;
using UnityEngine;
using UnityEngine.UI;

public class AdBirdScript : MonoBehaviour {

    public RectTransform myBirdRect;
    /// <summary>
    /// Created in Awake or SetUpAdBird if absent; every coroutine here is started and killed
    /// through it by tag.
    /// </summary>
    Timing myTiming;

    [SerializeField]
    private int _minRewardAmount = 10;
    [SerializeField]
    private int _maxRewardAmount = 20;
    /// <summary>
    /// Anti-cheat integer holding the reward; set in SetUpAdBird and read by ClickOnBird and
    /// ShowSuccess.
    /// </summary>
    ObscuredInt randomReward;
    public Image birdImage;
    public AdBirdParticle adBirdParticle;
    public ParticleSystem birdParticle;
    public ParticleSystem birdExplodeParticle;
    public List<Sprite> mSpriteList = new List<Sprite>();

    private void Awake()
    {
        if (myTiming == null)
        {
            myTiming = gameObject.AddComponent<Timing>();
        }
    }

    void Start()
    {
        GetComponent<SCButton>().AddListenerForOnPointerDown(() => OnClickBird());
    }

    public void OnClickBird()
    {
        RectTransform imgRect = birdImage.GetComponent<RectTransform>();
        // Finishes any punch still running so repeated taps start from the settled scale instead
        // of stacking.
        imgRect.DOComplete();
        birdParticle.Emit(50);
        // The punch adds half the current scale for 0.2 s; on completion it toggles pause on the
        // bird's own tweens, so one tap pauses the crossing and the next resumes it.
        imgRect.DOPunchScale(imgRect.localScale * 0.5f, 0.2f, 1, 1).OnComplete(() => myBirdRect.DOTogglePause() );
        SoundManager.instance.PlaySFX (AudioID.CLICK_BIRD);
        ClickOnBird(); 
    }

    void ClickOnBird()
    {
        WatchAdPanel watchAdPanel = UIManager.instance.GetUIPanel(UIPanelType.WATCH_AD) as WatchAdPanel;
        // The reward is assigned before OpenPanel is called.
        watchAdPanel.rewardAmount = randomReward;
        UIManager.instance.OpenPanel(UIPanelType.WATCH_AD);
    }

    public void SetUpAdBird()
    {
        if (myTiming == null)
        {
            myTiming = gameObject.AddComponent<Timing>();
        }
        // Loops are stopped before the play-count check, so an early return leaves no animation
        // running.
        myTiming.KillCoroutinesOnInstance("MoveBird");
        myTiming.KillCoroutinesOnInstance("BirdAnim");
        // The bird is not shown until the player has played at least three times.
        if (PlayerData.instance.playCount < 3)
            return;
        if (myTiming == null)
        {
            myTiming = gameObject.AddComponent<Timing>();
        }
        AnalyticsManager.instance.ReportBirdShown();
        // Integer Random.Range excludes the maximum, so the defaults give 10 to 19.
        randomReward = UnityEngine.Random.Range(_minRewardAmount, _maxRewardAmount);
        gameObject.SetActive(true);
        GetComponent<SCButton>().interactable = true;
        // Uses the local clock; PlayerData then reloads the stored time.
        PlayerPrefsHandler.SetNextBirdTime(DateTime.Now.AddMinutes(3));
        PlayerData.instance.RefreshBirdTime();
        // Coin flip for direction: one side starts at x 894 facing scale.x 1 and glides to -858
        // over 25 s; the other is mirrored with scale.x -1. Both end in DestroyBird.
        if(UnityEngine.Random.value > 0.5f)
        {
            Vector3 oldScale = myBirdRect.localScale;
            oldScale.x = 1;
            myBirdRect.localScale = oldScale;
            myBirdRect.anchoredPosition = new Vector2(894, -450);
            myBirdRect.DOAnchorPosX(-858, 25).OnComplete(DestroyBird);
        }
        else
        {
            Vector3 oldScale = myBirdRect.localScale;
            oldScale.x = -1;
            myBirdRect.localScale = oldScale;
            myBirdRect.anchoredPosition = new Vector2(-858, -450);
            myBirdRect.DOAnchorPosX(894, 25).OnComplete(DestroyBird);
        }
        myTiming.RunCoroutineOnInstance(SpriteAnimation(), "BirdAnim");
    }

    public void KillBird()
    {
        GetComponent<SCButton>().interactable = false;
        // Kills the crossing without completing it, so its OnComplete (DestroyBird) does not fire.
        myBirdRect.DOKill(false);
        myTiming.KillCoroutinesOnInstance("MoveBird");
        myTiming.KillCoroutinesOnInstance("BirdAnim");
        myTiming.RunCoroutineOnInstance(FasterSpriteAnimation(), "BirdAnim");

        // Facing follows which half of the screen the bird is in: x above 0 gives scale.x 1,
        // otherwise -1.
        if(myBirdRect.anchoredPosition.x > 0)
        {
            Vector3 oldScale = myBirdRect.localScale;
            oldScale.x = 1;
            myBirdRect.localScale = oldScale;
        }
        else
        {
            Vector3 oldScale = myBirdRect.localScale;
            oldScale.x = -1f;
            myBirdRect.localScale = oldScale;
        }

        // Rises to (0, 1200) over 0.8 s; on arrival it plays the explosion sound and particles,
        // stops both loops, hides the bird and starts the loot animation.
        myBirdRect.DOAnchorPos(new Vector2(0, 1200), 0.8f).OnComplete(() =>
        { 
            SoundManager.instance.PlaySFX (AudioID.BIRD_EXPLODE); birdExplodeParticle.Emit (40);
            myTiming.KillCoroutinesOnInstance("MoveBird");
            myTiming.KillCoroutinesOnInstance("BirdAnim");
            gameObject.SetActive(false);
            ShowSuccess(); });
    }

    public void DestroyBird()
    {
        // Jumps unfinished tweens to their end state without running their callbacks.
        myBirdRect.DOComplete(false);
        myTiming.KillCoroutinesOnInstance("MoveBird");
        myTiming.KillCoroutinesOnInstance("BirdAnim");
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Enters from x 1116 to 390 over 2 s, moves to -380, then exits to -966 and calls KillBird.
    /// Each wait starts as soon as its tween starts, so the bird rests about 8 s and then 5 s
    /// between moves.
    /// </summary>
    IEnumerator<float> MoveBirdLeft()
    {
        myBirdRect.anchoredPosition = new Vector2(1116, -450);
        myBirdRect.DOAnchorPosX(390, 2);
        yield return myTiming.WaitForSecondsOnInstance(10);
        myBirdRect.DOAnchorPosX(-380, 3);
        yield return myTiming.WaitForSecondsOnInstance(8);
        myBirdRect.DOAnchorPosX(-966, 2).OnComplete(KillBird);
    }

    /// <summary>
    /// Mirror of MoveBirdLeft: enters from -966 and exits at 1116.
    /// </summary>
    IEnumerator<float> MoveBirdRight()
    {
        myBirdRect.anchoredPosition = new Vector2(-966, -450);
        myBirdRect.DOAnchorPosX(-380, 2);
        yield return myTiming.WaitForSecondsOnInstance(10);
        myBirdRect.DOAnchorPosX(390, 3);
        yield return myTiming.WaitForSecondsOnInstance(8);
        myBirdRect.DOAnchorPosX(1116, 2).OnComplete(KillBird);
    }

    /// <summary>
    /// Shows one frame every 0.06 s and wraps to 0, so four sprites make a 0.24 s cycle; the list
    /// needs at least one sprite.
    /// </summary>
    IEnumerator<float> SpriteAnimation()
    {
        int counter = 0;
        while (true)
        {
            birdImage.sprite = mSpriteList[counter];
            counter++;
            if (counter >= mSpriteList.Count)
                counter = 0;
            yield return myTiming.WaitForSecondsOnInstance(0.06f);
        }
    }

    /// <summary>
    /// Same loop at 0.03 s per frame, twice as fast, used while the bird flies off.
    /// </summary>
    IEnumerator<float> FasterSpriteAnimation()
    {
        int counter = 0;
        while (true)
        {
            birdImage.sprite = mSpriteList[counter];
            counter++;
            if (counter >= mSpriteList.Count)
                counter = 0;
            yield return myTiming.WaitForSecondsOnInstance(0.03f);
        }
    }

    public void ShowSuccess()
    {
        // The cast unwraps the anti-cheat value for the loot animation.
        adBirdParticle.ShowLootAnimation((int)randomReward);
    }
}
