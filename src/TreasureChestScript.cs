/*
 * Runs the reward chest shown on the game over panel: ShowChest drops it in and rolls its
 * contents, and a click bursts the contents into a ring before sending each item to its earnings
 * counter. CalculateChestContent fills treasureContentList, and the click coroutine spawns one
 * object per entry into spawnedObject in the same order, so both lists share indexes. Each item's
 * arrival tween calls WaitForAllAndDestroy, which credits the next entry in list order and counts
 * _contentCounter down. When the count reaches zero the objects are destroyed, the chest hides and
 * LevelManager.chestCollected is decremented; the last chest opens the exit panel.
 */
using DG.Tweening;
using MovementEffects;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TreasureChestScript : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
{
    public Sprite treasureOpenSprite;
    public SCButton _myButton;
    public GameObject goldPrefab;
    public GameObject elixirPrefab;
    public GameObject fragmentPrefab;
    public ParticleSystem myParticle;
    [SerializeField] private float scaleFactor;
    [SerializeField] private float goldScaleFactor;
    [SerializeField] private float punchScaleFactor;
    private bool _openedChest;
    /// <summary>
    /// Filled by CalculateChestContent, which only appends to it; an index here is also the index
    /// of the matching object in spawnedObject.
    /// </summary>
    private List<ChestContent> treasureContentList = new List<ChestContent>();
    private List<GameObject> spawnedObject = new List<GameObject>();
    /// <summary>
    /// Items still to be credited; CalculateChestContent overwrites this starting value with the
    /// list's length.
    /// </summary>
    private int _contentCounter = 5;
    /// <summary>
    /// The three weightages are the amounts each drawn item subtracts from a budget of 100 in
    /// CalculateChestContent, and fragment and elixir also serve as budget thresholds.
    /// </summary>
    [SerializeField] private int fragmentWeightage = 50;
    [SerializeField] private int goldWeightage = 3;
    [SerializeField] private int elixirWeightage = 25;

    private void Start()
    {
        _myButton.onClick.AddListener(() =>
        {
            OnClickChest();
        });
    }

    public void ShowChest()
    {
        // Activates the chest and plays a jump with a spin punch; the button is made interactable
        // only when that sequence completes.
        gameObject.SetActive(true);
        Sequence mSeq = DOTween.Sequence();
        mSeq.Append(transform.DOJump(transform.position, 0.5f, 1, 0.3f));
        mSeq.Join(transform.DOPunchRotation(Vector3.forward * 360f, 0.3f, 10, 1f));
        mSeq.OnComplete(() =>
        {
            SoundManager.instance.PlaySFX(AudioID.CHEST_DROPPING);
            _myButton.interactable = true;
        });
        // Contents are rolled at once, so the list is filled before the button can be enabled by
        // the drop animation.
        CalculateChestContent();
    }

    private void OnClickChest()
    {
        _openedChest = true;
        // DOComplete targets the RectTransform, which is where OnPointerEnter starts its looping
        // shake.
        GetComponent<RectTransform>().DOComplete();
        myParticle.Emit(150);
        Timing.RunCoroutine(_ChestAnimations());
        ((GameOverUIPanel)UIManager.instance.GetUIPanel(UIPanelType.GAME_OVER)).endGameTreassureInstruction.SetActive(false);
    }

    /// <summary>
    /// Opens the chest, then spreads its items out and flies them to their counters in two timed
    /// phases.
    /// </summary>
    private IEnumerator<float> _ChestAnimations()
    {
        GameObject endGameHolder = ((GameOverUIPanel)UIManager.instance.GetUIPanel(UIPanelType.GAME_OVER)).endGameTreassureBoxObject;
        Sequence mSeq = DOTween.Sequence();
        mSeq.Append(transform.DOJump(transform.position, 0.5f, 1, 0.2f));
        mSeq.Join(transform.DOPunchScale(Vector3.one * punchScaleFactor, 0.3f, 5, 1f));
        List<Vector3> spawnPos = new List<Vector3>();
        // Disabling the button and raycasts keeps further clicks and hover handlers from reacting
        // to the opened chest.
        _myButton.interactable = false;
        GetComponent<Image>().sprite = treasureOpenSprite;
        GetComponent<Image>().raycastTarget = false;
        SoundManager.instance.PlaySFX(AudioID.CHEST_OPEN);
        yield return Timing.WaitForSeconds(0.4f);
        // Forces the open jump and punch to their end state so the chest sits at its rest position
        // before items spawn there.
        transform.DOComplete();
        GameOverUIPanel gameOverPanel = UIManager.instance.GetUIPanel(UIPanelType.GAME_OVER) as GameOverUIPanel;
        Vector3 fixedVector = transform.position;
        // Spawn point and all three targets share the gold text's z, so the move tweens run in one
        // depth plane.
        fixedVector.z = gameOverPanel.goldEarnText.transform.position.z;
        Vector3 targetCoin = gameOverPanel.goldEarnText.transform.position;
        targetCoin.z = fixedVector.z;
        Vector3 targetElixir = gameOverPanel.elixirEarnText.transform.position;
        targetElixir.z = fixedVector.z;
        Vector3 targetFragment = gameOverPanel.fragmentMiddleRect.position;
        targetFragment.z = fixedVector.z;
        float radius = 0.6f;
        // Angle step for spreading the items on a circle of radius 0.6 around the chest; with 11
        // items it is 2π/11, one slot per item.
        float numberOfAngle = Mathf.PI * 2 / treasureContentList.Count;
        for (float angle = 0; angle < 2 * Mathf.PI; angle += numberOfAngle)
        {
            float x = radius * Mathf.Cos(angle);
            float y = radius * Mathf.Sin(angle);
            spawnPos.Add(new Vector3(x, y, 0));
        }
        for (int i = 0; i < treasureContentList.Count; i++)
        {
            if (treasureContentList[i] == ChestContent.COIN)
            {
                // Each branch spawns under the game over panel's box object, scales it (coins use
                // goldScaleFactor) and tweens it from the chest to its ring slot in 0.5 seconds.
                GameObject mTreasure = Instantiate(goldPrefab);
                mTreasure.transform.SetParent(endGameHolder.transform);
                mTreasure.transform.localScale = Vector3.one * (goldScaleFactor);
                spawnedObject.Add(mTreasure);

                mTreasure.transform.position = fixedVector;
                mTreasure.transform.DOMove(fixedVector + spawnPos[i], 0.5f);
            }
            else if (treasureContentList[i] == ChestContent.ELIXIR)
            {
                GameObject mTreasure = Instantiate(elixirPrefab);
                mTreasure.transform.SetParent(endGameHolder.transform);
                mTreasure.transform.localScale = Vector3.one * (scaleFactor);
                spawnedObject.Add(mTreasure);

                mTreasure.transform.position = fixedVector;
                mTreasure.transform.DOMove(fixedVector + spawnPos[i], 0.5f);
            }
            else if (treasureContentList[i] == ChestContent.FRAGMENT)
            {
                GameObject mTreasure = Instantiate(fragmentPrefab);
                // Fragments are set up before parenting, since WaitForAllAndDestroy later reads
                // their FragmentScript to credit them.
                mTreasure.GetComponent<FragmentScript>().SetUpFragment();
                mTreasure.transform.SetParent(endGameHolder.transform);
                mTreasure.transform.localScale = Vector3.one * (scaleFactor);
                spawnedObject.Add(mTreasure);

                mTreasure.transform.position = fixedVector;
                mTreasure.transform.DOMove(fixedVector + spawnPos[i], 0.5f);
            }
        }
        // Lets the spread tweens finish, then releases one item every 0.05 seconds, completing any
        // leftover spread tween first.
        yield return Timing.WaitForSeconds(0.5f);
        for (int i = 0; i < spawnedObject.Count; i++)
        {
            yield return Timing.WaitForSeconds(0.05f);
            spawnedObject[i].transform.DOComplete();
            if (treasureContentList[i] == ChestContent.COIN)
            {
                SoundManager.instance.PlaySFX(AudioID.CHEST_GOLD_GET);
                spawnedObject[i].transform.DOMove(targetCoin, 0.5f).OnComplete(() =>
                {
                    // Each arrival credits one item; the callback does not carry its own index,
                    // and WaitForAllAndDestroy picks the next index itself.
                    WaitForAllAndDestroy();
                });
            }
            else if (treasureContentList[i] == ChestContent.ELIXIR)
            {
                SoundManager.instance.PlaySFX(AudioID.CHEST_ELIXIR_GET);
                spawnedObject[i].transform.DOMove(targetElixir, 0.5f).OnComplete(() =>
                {
                    WaitForAllAndDestroy();
                });
            }
            else if (treasureContentList[i] == ChestContent.FRAGMENT)
            {
                SoundManager.instance.PlaySFX(AudioID.CHEST_FRAGMENT_GET);
                spawnedObject[i].transform.DOMove(targetFragment, 0.5f).OnComplete(() =>
                {
                    WaitForAllAndDestroy();
                });
            }
        } 
    }

    private void WaitForAllAndDestroy()
    {
        GameOverUIPanel gameOverPanel = UIManager.instance.GetUIPanel(UIPanelType.GAME_OVER) as GameOverUIPanel;
        // Index of the next item to credit in list order: with 11 items and the counter at 11 this
        // is 0, then 1, and so on.
        int listIndex = treasureContentList.Count - _contentCounter;
        spawnedObject[listIndex].SetActive(false);
        if (treasureContentList[listIndex] == ChestContent.COIN)
        {
            // A coin adds 2 gold, an elixir adds 1, and a fragment is credited through its
            // FragmentScript.
            LevelManager.instance.IncreaseGoldEarned(2);
            gameOverPanel.UpdateGoldEarnText();
        }
        else if (treasureContentList[listIndex] == ChestContent.ELIXIR)
        {
            LevelManager.instance.IncreaseElixirEarned(1);
            gameOverPanel.UpdateElixirEarnText();
        }
        else if (treasureContentList[listIndex] == ChestContent.FRAGMENT)
        {
            LevelManager.instance.IncreaseFragmentEarned(spawnedObject[listIndex].GetComponent<FragmentScript>());
            gameOverPanel.UpdateFragmentEarnText(spawnedObject[listIndex].GetComponent<FragmentScript>()._mID);
        }
        _contentCounter--;
        // deactivate if all chest spawned content reach
        if (_contentCounter <= 0)
        {
            for (int i = 0; i < spawnedObject.Count; i++)
            {
                Destroy(spawnedObject[i]);
            }
            spawnedObject.Clear();
            gameObject.SetActive(false);

            // Counts down open chests; the panel's exit routine starts only after the last one is
            // emptied.
            LevelManager.instance.chestCollected--;
            if (LevelManager.instance.chestCollected <= 0)
            {
                gameOverPanel.OpenExitPanel();
                CharacterManager.instance.RefreshCharAvatars(null);
            }
        }
    }

    /// <summary>
    /// Spends a budget of 100 by drawing items and subtracting their weightage until it reaches
    /// zero or below, always starting with one coin.
    /// </summary>
    private void CalculateChestContent()
    {
        int weightageCounter = 100;
        treasureContentList.Add(ChestContent.COIN);
        weightageCounter -= goldWeightage;
        while (weightageCounter > 0)
        {
            //generate random content
            ChestContent content = ChestContent.TOTAL;
            // Random.Range with int arguments excludes the upper bound, so TOTAL (3) gives values 0 to 2
            // and 2 gives 0 to 1.
            if (weightageCounter > fragmentWeightage)
            {
                content = (ChestContent)Random.Range(0, (int)ChestContent.TOTAL);
            }
            else if (weightageCounter > elixirWeightage)
            {
                content = (ChestContent)Random.Range(0, 2);
            }
            else
            {
                content = ChestContent.COIN;
            }
            if (content == ChestContent.COIN)
            {
                treasureContentList.Add(ChestContent.COIN);
                weightageCounter -= goldWeightage;
            }
            else if (content == ChestContent.ELIXIR)
            {
                treasureContentList.Add(ChestContent.ELIXIR);
                weightageCounter -= elixirWeightage;
            }
            else if (content == ChestContent.FRAGMENT)
            {
                treasureContentList.Add(ChestContent.FRAGMENT);
                weightageCounter -= fragmentWeightage;
            }
        }
        // The countdown starts at the item count so WaitForAllAndDestroy can tell when every
        // spawned item has arrived.
        _contentCounter = treasureContentList.Count;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (_openedChest || !_myButton.IsInteractable())
        {
            return;
        }

        GetComponent<RectTransform>().DOComplete();
        // Shakes the closed chest while hovered, looping until a DOComplete on the RectTransform
        // stops it.
        GetComponent<RectTransform>().DOShakeAnchorPos(5, 15, 30, 90).SetLoops(int.MaxValue);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!_myButton.IsInteractable())
        {
            return;
        }
        // Exit and release both end the hover shake, but only while the button is still
        // interactable.
        GetComponent<RectTransform>().DOComplete();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!_myButton.IsInteractable())
        {
            return;
        }
        GetComponent<RectTransform>().DOComplete();
    }
}
