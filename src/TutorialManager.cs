/*
 * Runs the in-level tutorial as a state machine over TutorialType, held in _curTutorial, with
 * ELIXIR_3 parked separately in _storedTut. Other code queues a step with AppendTutorial and opens
 * it with StartTutorial. It reports each node the player reaches through UpdateTutorialAbout and
 * calls LoweredTutorial to advance or end the current step. Together these drive guided paths,
 * hand animations and panel text, and chain BASIC_1 through BASIC_4. Completion flags load from
 * TutorialDataHolder in Start and are written back there as steps finish.
 */
using System.Collections.Generic;
using DG.Tweening;
using MovementEffects;
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; the instance that wakes last is the one reached
    /// through it.
    /// </summary>
    public static TutorialManager instance;
    public Animator handAnimator;
    public Animator secondHandAnimator;
    public GameObject tutorialTimer;
    public List<GameObject> firstTutorialPaths = new List<GameObject> ();
    public List<GameObject> secondTutorialPaths = new List<GameObject>();
    /// <summary>
    /// Position of the next expected node in each node list; every third match advances the
    /// tutorial.
    /// </summary>
    private int _firstPathNodeIndex = 0;
    private int _secondPathNodeIndex = 0;
    /// <summary>
    /// -1 means no path is shown yet. UpdateGuidedPath increments before use, so its first call
    /// shows path 0. The index is reset to -1 when BASIC_1 ends, so BASIC_2 starts at its own path
    /// 0.
    /// </summary>
    private int tutorialPathIndex = -1;
    /// <summary>
    /// Uses the same increment-first scheme, so the first message shown is index 0. It is never
    /// reset, so BASIC_2 carries on from where BASIC_1 stopped.
    /// </summary>
    private int tutorialMsgIndex = -1;
    [HideInInspector]
    public bool basicTutorialCompleted;
    [HideInInspector]
    public bool keyTutorialCompleted;
    [HideInInspector]
    public bool ghostTutorialCompleted;
    [HideInInspector]
    public bool elixirUseTutorialCompleted;
    [HideInInspector]
    public bool tutorialGhostKilled = false;
    [HideInInspector]
    public bool runningTutorial;
    [HideInInspector]
    public bool isTutorialBlocking = false;
    private TutorialType _curTutorial = TutorialType.NULL;
    public Image hintGlow;
    [HideInInspector]
    public List<NodeScript> firstTutorialNodes = new List<NodeScript>(); 
    [HideInInspector]
    public List<NodeScript> secondTutorialNodes = new List<NodeScript>();

    [SerializeField]
    private string tapHereRichTag = string.Empty;
    public TutorialData tutorialData;
    [HideInInspector]
    public bool isFreeRoaming;
    /// <summary>
    /// Holds only ELIXIR_3. StartTutorial and LoweredTutorial check it before _curTutorial, so it
    /// takes priority over any current step.
    /// </summary>
    public TutorialType _storedTut = TutorialType.NULL;

    void Awake()
    {
        instance = this;
    }

    void Start ()
    {
        tutorialTimer.SetActive(false);
        foreach(var item in firstTutorialPaths)
        {
            item.SetActive(false);
        }
        hintGlow.gameObject.SetActive(false);
        basicTutorialCompleted = TutorialDataHolder.instance.basic_tutorial;
        keyTutorialCompleted = TutorialDataHolder.instance.key_tutorial;
        ghostTutorialCompleted = TutorialDataHolder.instance.ghost_tutorial;
        elixirUseTutorialCompleted = TutorialDataHolder.instance.use_elixir_tutorial;

        // Once the basic tutorial is complete, both path lists and both hand animators are
        // destroyed up front.
        if (basicTutorialCompleted)
        {
            for (int i = 0; i < firstTutorialPaths.Count; i++)
            {
                Destroy(firstTutorialPaths[i]);
            }
            for (int i = 0; i < secondTutorialPaths.Count; i++)
            {
                Destroy(secondTutorialPaths[i]);
            }
            Destroy(handAnimator.gameObject);
            Destroy(secondHandAnimator.gameObject);
        }
    }
	
    void OnDestroy()
    {
        instance = null;
    }

    

    public void UpdateTutorial()
    {
        // The basic steps advance the path and the message together; KEY and GHOST end at once
        // through a zero-delay panel close.
        if (_curTutorial == TutorialType.BASIC_1)
        {
            UpdateGuidedPath();
            ShowNextTutorialMsg();
        }
        else if (_curTutorial == TutorialType.BASIC_2)
        {
            UpdateGuidedPath();
            ShowNextTutorialMsg();
        }
        else if (_curTutorial == TutorialType.KEY)
        {
            runningTutorial = false;
            Timing.RunCoroutine(DelayPanelClose(0));
        }
        else if (_curTutorial == TutorialType.GHOST)
        {
            runningTutorial = false;
            Timing.RunCoroutine(DelayPanelClose(0));
        }
    }

    public void UpdateGuidedPath()
    {
        if (_curTutorial == TutorialType.BASIC_1)
        {
            // Once the index reaches Count, further calls do nothing. With 3 paths, successive
            // calls move the index from -1 to 0, 1, 2 and then 3; the last call only hides path 2.
            if (tutorialPathIndex < firstTutorialPaths.Count)
            {
                if (tutorialPathIndex >= 0)
                {
                    firstTutorialPaths[tutorialPathIndex].SetActive(false);
                }
                tutorialPathIndex++;
                if (tutorialPathIndex < firstTutorialPaths.Count)
                {
                    handAnimator.gameObject.SetActive(true);
                    // The Animator state name is the prefix plus the index, for example
                    // "PathTutorial1" for the second path, so matching states must exist.
                    handAnimator.Play("PathTutorial" + tutorialPathIndex);
                    firstTutorialPaths[tutorialPathIndex].SetActive(true);
                }
            }
        }
        else if(_curTutorial == TutorialType.BASIC_2)
        {
            if (tutorialPathIndex < secondTutorialPaths.Count)
            {
                if (tutorialPathIndex >= 0)
                {
                    secondTutorialPaths[tutorialPathIndex].SetActive(false);
                }
                tutorialPathIndex++;
                if (tutorialPathIndex < secondTutorialPaths.Count)
                {
                    secondHandAnimator.gameObject.SetActive(true);
                    secondHandAnimator.Play("SecondPathTutorial" + tutorialPathIndex);
                    secondTutorialPaths[tutorialPathIndex].SetActive(true);
                }
            }
        }
    }

    public void ShowNextTutorialMsg()
    {
        tutorialMsgIndex++;
        TutorialUIPanel tutorialPanel = LevelManager.instance.uiManager.GetUIPanel(UIPanelType.TUTORIAL) as TutorialUIPanel;
        if (_curTutorial == TutorialType.BASIC_1)
        {
            tutorialPanel.ShowText(GetMsgToShow(tutorialMsgIndex), true);
        }
        else if (_curTutorial == TutorialType.BASIC_2)
        {
            tutorialPanel.ShowText(GetMsgToShow(tutorialMsgIndex), false);
        }
    }

    /// <summary>
    /// Indices 3 and 6 also change state. Index 3 ends BASIC_1: it destroys the first hand, resets
    /// the path index and queues BASIC_2. Because the message index is not reset, BASIC_2 then
    /// shows 4, 5 and 6, and 6 queues BASIC_3. Indices above 6 return an empty string.
    /// </summary>
    public string GetMsgToShow(int index)
    {
        if (index == 0)
        {
            return tutorialData.basic_tut_1 + "\n\n" + tapHereRichTag;
        }
        else if(index ==1)
        {
            return tutorialData.basic_tut_3;
        }
        else if (index == 2)
        {
            return tutorialData.basic_tut_4;
        }
        else if (index == 3)
        {
            runningTutorial = false;
            _curTutorial = TutorialType.NULL;
            Destroy(handAnimator.gameObject);
            tutorialPathIndex = -1;
            AppendTutorial(TutorialType.BASIC_2);
            return tutorialData.basic_tut_5;
        }
        else if (index == 4)
        {
            return tutorialData.basic_tut_5;
        }
        else if (index == 5)
        {
            return tutorialData.basic_tut_5;
        }
        else if(index == 6)
        {
            runningTutorial = false;
            _curTutorial = TutorialType.NULL;
            AppendTutorial(TutorialType.BASIC_3);
            Destroy(secondHandAnimator.gameObject);
            return tutorialData.basic_tut_6 + "\n\n" + tapHereRichTag;
        }
        return string.Empty;
    }

    


    IEnumerator<float> DelayPanelClose (float delay)
    {
        // Records completion before waiting. BASIC_2 only sets the local flag, while KEY and GHOST
        // also persist to TutorialDataHolder. _curTutorial is cleared before the wait, so
        // PendingTutorial turns false immediately.
        if (_curTutorial == TutorialType.BASIC_2)
        {
            basicTutorialCompleted = true;
        }
        else if (_curTutorial == TutorialType.KEY)
        {
            keyTutorialCompleted = true;
            TutorialDataHolder.instance.key_tutorial = true;
        }
        else if (_curTutorial == TutorialType.GHOST)
        {
            ghostTutorialCompleted = true;
            TutorialDataHolder.instance.ghost_tutorial = true;
        }

        _curTutorial = TutorialType.NULL;
        yield return Timing.WaitForSeconds(delay);
        LevelManager.instance.uiManager.ClosePanel(UIPanelType.TUTORIAL, true);
    }

    public void AppendTutorial(TutorialType type)
    {
        // ELIXIR_3 is stored apart, so it can wait alongside a current step; any other type
        // overwrites _curTutorial.
        if(type == TutorialType.ELIXIR_3)
        {
            _storedTut = type;
        }
        else
        {
            _curTutorial = type;
        }
    }

    public void StartTutorial()
    {
        // Both flags are set for every branch; some branches below clear blocking again.
        isTutorialBlocking = true;
        runningTutorial = true;
        LevelManager.instance.uiManager.OpenPanel(UIPanelType.TUTORIAL);
        // Pauses the game and fades the hint glow to 0.3 alpha and back every 0.5 s without end.
        // It shows elixir_tut_2, and 3 s later shows the same text with the tap prompt added.
        if (_storedTut == TutorialType.ELIXIR_3)
        {
            LevelManager.instance.gameState = GameState.PAUSED;
            hintGlow.gameObject.SetActive(true);
            hintGlow.DOFade(0.3f, 0.5f).SetLoops(-1, LoopType.Yoyo);
            
            SoundManager.instance.PlaySFX(AudioID.TUTORIAL_OPEN);
            UpdateTutorialPanelText(tutorialData.elixir_tut_2, false);
            Timing.RunCoroutine(DelayTapToContinue());
            TutorialUIPanel tutorialPanel = LevelManager.instance.uiManager.GetUIPanel(UIPanelType.TUTORIAL) as TutorialUIPanel;
            tutorialPanel.OpenElixirTut3 ();
        }
        else if(_curTutorial == TutorialType.BASIC_1)
        {
            SoundManager.instance.PlaySFX (AudioID.TUTORIAL_OPEN);
            UpdateTutorialPanelText(tutorialData.basic_tut_8 + "\n\n" + tapHereRichTag, false);
        }
        else if(_curTutorial == TutorialType.BASIC_2)
        {
            // BASIC_2 does not block: it shows the first path at once and calls LoweredTutorial,
            // which shows basic_tut_5 again, so no tap is needed to begin.
            isTutorialBlocking = false;
            UpdateTutorialPanelText(tutorialData.basic_tut_5, false);
            UpdateGuidedPath();
            LoweredTutorial();
        }
        else if (_curTutorial == TutorialType.BASIC_3)
        {
            SoundManager.instance.PlaySFX (AudioID.TUTORIAL_OPEN);
            UpdateTutorialPanelText(tutorialData.basic_tut_6 + "\n\n" + tapHereRichTag, false);
        }
        else if (_curTutorial == TutorialType.BASIC_4)
        {
            SoundManager.instance.PlaySFX (AudioID.TUTORIAL_OPEN);
            tutorialTimer.SetActive(true);
            // Pulses the timer to 1.1x width and 1.4x height over 0.3 s, back and forth without
            // end. Targeting the transform lets DOTween.Kill on it in LoweredTutorial stop the
            // loop.
            Sequence seq = DOTween.Sequence();
            seq.Append(tutorialTimer.transform.DOScaleX(tutorialTimer.transform.localScale.x * 1.1f, 0.3f));
            seq.Join (tutorialTimer.transform.DOScaleY (tutorialTimer.transform.localScale.y * 1.4f, 0.3f));
            seq.SetLoops (-1, LoopType.Yoyo).SetTarget (tutorialTimer.transform);
            UpdateTutorialPanelText(tutorialData.basic_tut_7 + "\n\n" + tapHereRichTag, true);
        }
        else if (_curTutorial == TutorialType.KEY)
        {
            SoundManager.instance.PlaySFX (AudioID.TUTORIAL_OPEN);
            isTutorialBlocking = false;
            NodeManager.instance.ShowTutorialKeyArrow();
            UpdateTutorialPanelText(tutorialData.key_tut_1, false);
        }
        else if(_curTutorial == TutorialType.GHOST)
        {
            SoundManager.instance.PlaySFX (AudioID.TUTORIAL_OPEN);
            UpdateTutorialPanelText(tutorialData.ghost_tut_1 + "\n\n" + tapHereRichTag, false);
        }
         else if(_curTutorial == TutorialType.ELIXIR_2)
        {
            LevelManager.instance.gameState = GameState.PAUSED;
            SoundManager.instance.PlaySFX (AudioID.TUTORIAL_OPEN);
            UpdateTutorialPanelText(tutorialData.elixir_tut_1 + "\n\n" + tapHereRichTag, false);
            hintGlow.gameObject.SetActive(true);
            hintGlow.DOFade(0.3f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }

        
    }

    void UpdateTutorialPanelText(string content, bool jumpPanel)
    {
        TutorialUIPanel tutorialPanel = LevelManager.instance.uiManager.GetUIPanel(UIPanelType.TUTORIAL) as TutorialUIPanel;
        tutorialPanel.ShowText(content, jumpPanel);
    }

    /// <summary>
    /// True while any step is set in _curTutorial, including one already running; _storedTut is not
    /// considered.
    /// </summary>
    public bool PendingTutorial()
    {
        if (_curTutorial != TutorialType.NULL)
            return true;
        return false;
    }

    /// <summary>
    /// Only the basic, key and ghost flags count here; the elixir flag does not.
    /// </summary>
    bool AllTutorialCompleted()
    {
        if (basicTutorialCompleted && keyTutorialCompleted && ghostTutorialCompleted)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// In the basic steps, only the node next in the list counts and any other node is ignored.
    /// With nodes A, B, C, D, reaching B first does nothing, while reaching A, B and C in order
    /// advances the tutorial after C. Outside the basic steps, any node clears its marker and calls
    /// UpdateTutorial, which ends KEY or GHOST and does nothing for other steps.
    /// </summary>
    public void UpdateTutorialAbout(NodeScript ns)
    {
        if (_curTutorial == TutorialType.BASIC_1)
        {
            if (firstTutorialNodes[_firstPathNodeIndex] == ns)
            {
                ns.isTutorialMarker = false;
                _firstPathNodeIndex++;
                if(_firstPathNodeIndex % 3 == 0)
                {
                    UpdateTutorial();
                }
            }
        }
        else if(_curTutorial == TutorialType.BASIC_2)
        {
            if (secondTutorialNodes[_secondPathNodeIndex] == ns)
            {
                ns.isTutorialMarker = false;
                _secondPathNodeIndex++;
                if(_secondPathNodeIndex % 3 == 0)
                {
                    UpdateTutorial();
                }
            }
        }else
        {
            ns.isTutorialMarker = false;
            UpdateTutorial();
        }
    }

    public void LoweredTutorial()
    {
        isTutorialBlocking = false;
        // ELIXIR_3 is checked first: it stops the glow and persists the elixir flag.
        if(_storedTut == TutorialType.ELIXIR_3)
        {
            LevelManager.instance.gameState = GameState.PAUSED;
            runningTutorial = false;
            hintGlow.DOKill(false);
            hintGlow.gameObject.SetActive(false);
            TutorialDataHolder.instance.use_elixir_tutorial = true;
            elixirUseTutorialCompleted = true;
            _storedTut = TutorialType.NULL;
        }
        else if(_curTutorial == TutorialType.BASIC_1)
        {
            UpdateGuidedPath();
            UpdateTutorialPanelText(tutorialData.basic_tut_2, false);
        }
        else if(_curTutorial == TutorialType.BASIC_2)
        {
            UpdateTutorialPanelText(tutorialData.basic_tut_5, false);
        }
        else if(_curTutorial == TutorialType.BASIC_3)
        {
            // BASIC_3 chains straight into BASIC_4 by calling StartTutorial again.
            _curTutorial = TutorialType.NULL;
            AppendTutorial(TutorialType.BASIC_4);
            StartTutorial();
        }
        else if(_curTutorial == TutorialType.BASIC_4)
        {
            // BASIC_4 ends the basic tutorial: it pauses the game, stops the level timer, stops
            // the timer pulse and persists the basic flag.
            LevelManager.instance.gameState = GameState.PAUSED;
            _curTutorial = TutorialType.NULL;
            LevelManager.instance.runTimer = false;
            runningTutorial = false;
            tutorialTimer.SetActive(false);
            DOTween.Kill(tutorialTimer.transform, false);
            TutorialDataHolder.instance.basic_tutorial = true;
        }
        else if(_curTutorial == TutorialType.KEY)
        {
            UpdateTutorialPanelText(tutorialData.key_tut_1, false);
        }
        else if(_curTutorial == TutorialType.GHOST)
        {
            UpdateTutorialPanelText(tutorialData.ghost_tut_1, false);
        }
        else if(_curTutorial == TutorialType.ELIXIR_2)
        {
            LevelManager.instance.gameState = GameState.PAUSED;
            hintGlow.DOKill(false);
            hintGlow.gameObject.SetActive(false);
            runningTutorial = false;
            _curTutorial = TutorialType.NULL;
        }
    }

    public TutorialType GetCurrentTutorial()
    {
        return _curTutorial;
    }

    /// <summary>
    /// Runs only from the ELIXIR_3 branch of StartTutorial.
    /// </summary>
    IEnumerator<float> DelayTapToContinue()
    {
        yield return Timing.WaitForSeconds(3);
        UpdateTutorialPanelText(tutorialData.elixir_tut_2 + "\n\n" + tapHereRichTag, false);
    }
}
