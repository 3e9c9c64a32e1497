/*
 * Plays the reward animation after a gold purchase. SetUpPurchase picks the sprite and amounts
 * from IAPManager.playerGoldGain, and OpenPanel then pops the gold image and spinning rays in.
 * When the pop-in completes, a tagged MEC coroutine spawns ten coins in a ring and shrinks the
 * image with a particle burst. It then flies each coin to the gold counter. As each coin lands,
 * TurnOffObj raises the counter text. After the last coin it destroys the clones, hides this
 * object, clears the UIManager flags and handles any further pending consumables.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using MovementEffects;

public class PurchaseGoldUI : UIPanel
{
    public GraphicRaycaster mGRaycaster;

    /// <summary>
    /// Indexed by pack number minus one, so entry 0 is the sprite for pack 1.
    /// </summary>
    public List<Sprite> mGoldSprites = new List<Sprite>();

    //Gold Sprites
    public Image goldImage;
    public Image spinRayImage;
    public TextMeshProUGUI goldText;

    //SPAWNING
    public GameObject goldPrefabs;
    /// <summary>
    /// Coin clones in spawn order; TurnOffObj hides them by objectCounter in that same order.
    /// </summary>
    private List<GameObject> spawnedObj = new List<GameObject>();
    private int objectCounter;

    //GOLD UI MOVE TO
    public RectTransform goldUIPanel;
    public TextMeshProUGUI goldUIText;
    public RectTransform goldUIRect;

    //AMOUNT
    private const string routineKey = "_GoldAnimRoutine";
    private int _goldCounter;
    private int _increment;
    private int _initialGold;

    //PARTICLES
    public ParticleSystem mParticle;

    private void OnDestroy() {
        Timing.KillCoroutines(routineKey);
    }

    public override void OpenPanel()
    {
        // Rotation and scales are reset so each open pops in from nothing.
        spinRayImage.transform.rotation = Quaternion.Euler(Vector3.zero);
        goldImage.transform.localScale = Vector3.zero;
        spinRayImage.transform.localScale = Vector3.zero;
        mGRaycaster.enabled = true;
        base.OpenPanel();
        EnablePanel();
        OpenAnimation();
    }

    public override void ClosePanel(System.Action callback)
    {
        base.ClosePanel(callback);
    }

    /// <summary>
    /// Must run before OpenPanel, because the coroutine started by the open animation uses the
    /// amounts set here.
    /// </summary>
    public void SetUpPurchase(int index)
    {
        if(UIManager.instance.isBuyFromSmallStore)
        {
            // Moves the coins' target to where the gold counter sits in the small store or in the
            // full store.
            goldUIRect.anchoredPosition = new Vector2(-260, -127);
        }
        else
        {
            goldUIRect.anchoredPosition = new Vector2(-344, -226);
        }

        objectCounter = 0;

        goldImage.sprite = mGoldSprites[index-1];
        // Example: a pack granting 250 gives _increment 25 per coin. If playerGold already reads
        // 1300 after the purchase, the counter starts at 1050 and ends at 1300 after ten coins.
        _goldCounter = IAPManager.playerGoldGain[index];

        //Get the different price
        _increment = IAPManager.playerGoldGain[index] / 10;
        
        //Get the initial player gold
        _initialGold = (int)PlayerData.instance.playerGold - IAPManager.playerGoldGain[index];

        goldUIText.text = "" + _initialGold;
        goldText.text = "x" + _goldCounter;
    }

    private void AcceptGold()
    {
        Timing.RunCoroutine(RunPurchaseAnimationRoutine(), routineKey);
    }

    private void OpenAnimation()
    {
        SoundManager.instance.PlaySFX(AudioID.FREE_STUFF_TUTORIAL);

        mSeq = DOTween.Sequence();
        mSeq.Append(goldImage.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack, 5));
        mSeq.Join(spinRayImage.transform.DOScale(Vector3.one, 0.5f).SetDelay(0.25f));
        // The coin burst starts only once the pop-in has finished.
        mSeq.OnComplete(() => {
            AcceptGold();
        });

        // The rays turn half a circle every 3.5 s, restarting each loop, until the coroutine kills
        // the tween.
        spinRayImage.transform.DORotate(Vector3.forward * -180, 3.5f, RotateMode.Fast).SetLoops(int.MaxValue, LoopType.Restart).SetEase(Ease.Linear);
    }

    private IEnumerator<float> RunPurchaseAnimationRoutine()
    {
        yield return Timing.WaitForSeconds(1.0f);

        goldText.text = string.Empty;

        List<Vector3> spawnPos = new List<Vector3>();

        //Setup
        float radius = 1.5f;
        // A tenth of a full turn (36°) in radians, spacing the spawn points around a circle of
        // radius 1.5 world units centred on the gold image.
        float numberOfAngle = 360 * Mathf.Deg2Rad / 10;

        //spawn object
        for(float a = 0; a < 360 * Mathf.Deg2Rad; a+= numberOfAngle)
        {
            float x = radius * Mathf.Cos(a);
            float y = radius * Mathf.Sin(a);

            Vector3 newPos = new Vector3(x, y, 0);
            newPos.z = goldImage.transform.position.z;
            newPos.x += goldImage.transform.position.x;
            newPos.y += goldImage.transform.position.y;

            spawnPos.Add(newPos);

            // Clones start hidden at the gold image's centre so they can later move outward to
            // their ring position.
            GameObject goldObj = GameObject.Instantiate(goldPrefabs);
            goldObj.transform.SetParent(this.transform);
            goldObj.transform.localScale = Vector3.one;
            goldObj.transform.position = goldImage.transform.position;

            spawnedObj.Add(goldObj);
            goldObj.SetActive(false);
        }

        //Animate
        spinRayImage.transform.DOKill(true);
        spinRayImage.transform.DOScale(Vector3.zero, 0.5f).OnComplete(() => {
            spinRayImage.DOKill(true);
        });
        goldImage.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack, 5);

        yield return Timing.WaitForSeconds(0.5f);

        mParticle.Emit(80);
        SoundManager.instance.PlaySFX(AudioID.FREE_GOLD_FLY);

        //The spawned object going to the position
        for(int y = 0; y < 10; y++)
        {
            // Each coin is revealed and pushed from the centre to its ring point over 0.5 s,
            // alongside the 80-particle burst.
            spawnedObj[y].SetActive(true);
            spawnedObj[y].transform.DOMove(spawnPos[y], 0.5f);

            _goldCounter -= _increment;
        }

        yield return Timing.WaitForSeconds(0.5f);

        //Fly to UI and count da gold up
        for(int i = 0; i < 10; i++)
        {
            // Flights start 0.08 s apart and all last 0.35 s, so the coins land in spawn order,
            // which TurnOffObj relies on.
            yield return Timing.WaitForSeconds(0.08f);
            spawnedObj[i].transform.DOMove(goldUIPanel.transform.position, 0.35f).
                SetEase(Ease.OutBack).OnComplete(TurnOffObj);
        }
    }

    /// <summary>
    /// Runs once per landed coin: it hides that coin and raises the counter by one increment, e.g.
    /// 1050, 1075, … 1300 in the 250 example.
    /// </summary>
    private void TurnOffObj()
    {
        SoundManager.instance.PlaySFX(AudioID.CHEST_GOLD_GET);

        spawnedObj[objectCounter].SetActive(false);
        objectCounter++;
        goldUIText.text = "" + (_initialGold + _increment * (objectCounter));

        if(objectCounter >= spawnedObj.Count)
        {
            for(int i = 0; i < spawnedObj.Count; i++)
            {
                Destroy(spawnedObj[i]);
            }
            mGRaycaster.enabled = false;
            spawnedObj.Clear();
            
            // Deactivates the object directly rather than through ClosePanel, then clears the
            // UIManager flags.
            gameObject.SetActive(false);
            UIManager.instance.isShowingPurchase = false;
            UIManager.instance.isTransitioning = false;

            // Further pending consumables are processed only after this animation has ended.
            if(IAPManager.instance.StillHaveConsumables())
            {
                IAPManager.instance.ConsumeConsumables();
            }
        }
    }
}
