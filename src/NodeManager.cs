/*
 * Runs an endless sequence of boards using two NodeController objects that take turns: one is
 * active on screen while the other waits above it. On each level change, both boards tween down by
 * one gap. The one leaving is moved back above, and its next content is generated by ResetPos.
 * What that content is (bonus, extra timer, tutorial, or a random level with key, ghost and coins)
 * comes from countdown counters. AdjustObstacles decrements them once per change, and
 * SuccesffulyGenerated reloads them. NodePreData holds the shared sizes and timings, and NodeInfo
 * pairs a node type with its sprite.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using MovementEffects;
using System.Linq;
using DG.Tweening;

/// <summary>
/// Shared tuning values read by NodeManager. Any change applies to both boards and to every later
/// level, because nothing copies these values per board.
/// </summary>
public static class NodePreData
{
    public static float tileSizeForSeven = 0.8f;

    //How fast a node will shift position from it's origin
    public static float nodeTweenDuration = 0.1f;

    //How much a node will shift on the x-axis from it's origin
    public static float nodeMoveValue = 0.15f;

    /// <summary>
    /// Vertical distance each board moves per level change. A board leaving the screen is moved
    /// back up by twice this value so it sits one gap above the active board.
    /// </summary>
    public static float nodeBoardGap = 8f;
    /// <summary>
    /// Length of the drop tween in ChangeBoard. _SkipLevelRoutine uses its own shorter duration
    /// instead.
    /// </summary>
    public static float nodeBoardTweenDuration = 0.8f;
    public static int nodeSquareCount = 7;
}

//Hold information about a particular NodeType
[System.Serializable]
public class NodeInfo
{
    // this Types specific enums
    public NodeTypes mType;

    // the Types sprite
    public Sprite mSprite;
}

//The manager of all node controller objects
public class NodeManager : MonoBehaviour
{
    /// <summary>
    /// Singleton reference set in Awake and cleared in OnDestroy, so it is null before Awake and
    /// after this object is destroyed.
    /// </summary>
    public static NodeManager instance;
    public TileSetList tileSetData;

    public GameData gameData;
    /// <summary>
    /// The two boards alternate; _onPrimary records which one is in play.
    /// </summary>
    public NodeController firstNodeController;
    public NodeController secondNodeController;
    /// <summary>
    /// Only assigned at the end of WaitForNodeToComplete and then swapped on every level change.
    /// The delegating methods below (hints, ghosts, pause, shake) expect loading to have finished.
    /// </summary>
    private NodeController _activeController;

    //Particles for when a tile set is successfully completed
    public GameObject unlockParticle;

    /// <summary>
    /// True while firstNodeController is the active board; each level change flips it before the
    /// new active board is chosen.
    /// </summary>
    private bool _onPrimary = true;
    [HideInInspector]
    public int endColNumber = -1;

    /// <summary>
    /// Countdown counters: AdjustObstacles lowers each by one per level change, and a value of zero
    /// or less makes the related feature appear on the next generated board.
    /// </summary>
    private int _keyLevelCounter;
    private int _ghostLevelCounter;
    private int _extraTimerLevelCounter;
    /// <summary>
    /// Counts ghost boards reported by SuccesffulyGenerated; once it exceeds 3, canSpawnBigGhost is
    /// turned on.
    /// </summary>
    private int _succesffulGhostSpawns;
    private int _coinSpawnLevelCounter;
    /// <summary>
    /// Index cast to TileSetType by GetTileSet(int); AdjustTileSetToUse keeps it in the range 0 to
    /// 4.
    /// </summary>
    private int _tileSetCounter;
    /// <summary>
    /// Counts down to the next tile set change; it is reloaded with bonusLevelInterval, so tile
    /// sets rotate on the same period as bonus stages.
    /// </summary>
    private int _levelProgressionCounter;

    /// <summary>
    /// Bonus gold range, copied from gameData in Awake and grown by IncreaseBonusStageGold, so
    /// raises compound over the session.
    /// </summary>
    [HideInInspector]
    public int maxBonusGold;
    [HideInInspector]
    public int minBonusGold;

    //TO bypass the random for testing
    public bool _isTesting;
    /// <summary>
    /// Read only inside the _isTesting branch of ResetPos. _spawnBonus is checked before
    /// _spawnBigBonus, then testType.
    /// </summary>
    [SerializeField]
    private bool _spawnBonus;
    [SerializeField]
    private bool _spawnBigBonus;
    [SerializeField]
    private BoardObstacleType testType;

    public bool showDebug;

    private int _bonusLevelCounter;
    private int _bigBonusLevelCounter;

    /// <summary>
    /// Set when the tile set changes, so the environment particle is swapped on the next call to
    /// AdjustTileSetToUse instead of at once.
    /// </summary>
    private bool _toDestroyParticle;
    private GameObject _currentEnviromentParticle;

    /// <summary>
    /// Once turned on by AdjustObstacles, nothing in this class turns it off again.
    /// </summary>
    private bool _canSpawnBigGhost;
    public bool canSpawnBigGhost { get { return _canSpawnBigGhost; } private set { _canSpawnBigGhost = value; } }

    //To determine level difficulty
    [HideInInspector]
    public bool ghostAppearedBefore;

    /// <summary>
    /// When true, the next tile set is always picked at random; otherwise sets advance in order and
    /// only go random after the last one.
    /// </summary>
    private bool _randomTileSet;

    /// <summary>
    /// Last random board type picked for players with fewer than 5 plays, used to avoid the same
    /// random type twice in a row.
    /// </summary>
    private BoardPathType _prevType;

    public bool revivingPlayer;

    private int _nextLevel;

    /// <summary>
    /// Each counter starts at its interval minus 2 because two boards already exist at startup.
    /// With keySpawnAfterLevel 5, the counter starts at 3 and reaches 0 on the third level change.
    /// The board generated then is the fifth overall.
    /// </summary>
    void Awake()
    {
        instance = this;

        _keyLevelCounter = gameData.keySpawnAfterLevel - 2;
        _ghostLevelCounter = gameData.ghostSpawnAfterLevel - 2;
        _bonusLevelCounter = gameData.bonusStartLevel - 2;
        _bigBonusLevelCounter = gameData.bigBonusStartLevel - 2;
        _extraTimerLevelCounter = gameData.extraTimerSpawnAfterLevel - 2;
        // The tile set progression counter is seeded from the bonus start level, not a setting of
        // its own.
        _levelProgressionCounter = gameData.bonusStartLevel - 2;
        _coinSpawnLevelCounter = gameData.coinSpawnAfterLevel - 2;

        minBonusGold = gameData.minBonusGold;
        maxBonusGold = gameData.maxBonusGold;
    }

    void Start()
    {
        // Uses the MEC Timing scheduler, so the routine's yields are frame waits rather than Unity
        // coroutines.
        Timing.RunCoroutine(WaitForNodeToComplete());
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Builds tiles for both boards, then fills them one at a time, waiting for each isReady flag.
    /// The second board is therefore only generated after the first reports ready. When
    /// basic_tutorial is true, random levels are used; otherwise the tutorial paths are used. Only
    /// after both are ready does the player get control, the first board become active and the
    /// loading screen close.
    /// </summary>
    IEnumerator<float> WaitForNodeToComplete()
    {
        firstNodeController.CreateTiles(NodePreData.tileSizeForSeven, GetTileSet(0));
        secondNodeController.CreateTiles(NodePreData.tileSizeForSeven, GetTileSet(0));

        if (TutorialDataHolder.instance.basic_tutorial)
        {
            firstNodeController.RandomLevel(GetTileSet(0), GetBoardType(), BoardObstacleType.NONE, GetBoardDifficulty(), 0);
        }
        else
        {
            Timing.RunCoroutine(firstNodeController._GenerateTutorialPath(NodePreData.tileSizeForSeven, 3, 0));
        }

        while (firstNodeController.isReady == false)
        {
            yield return 0f;
        }

        if (TutorialDataHolder.instance.basic_tutorial)
        {
            secondNodeController.RandomLevel(GetTileSet(0), GetBoardType(), BoardObstacleType.NONE, GetBoardDifficulty(), 0);
        }
        else
        {
            Timing.RunCoroutine(secondNodeController._GenerateTutorialPath(NodePreData.tileSizeForSeven, 5, 1));
        }

        while (secondNodeController.isReady == false)
        {
            yield return 0f;
        }

        // Control is given only after both boards are ready.
        PlayerController.instance.playerInControl = true;

        _activeController = firstNodeController;

        // The in-game menu is passed as the callback, so it opens when loading finishes.
        LoadingManager.instance.DoneLoading(LevelManager.instance.uiManager.OpenInGameMenu);
    }

    //TO determine which node to use and place it at the required node,
    //and then drop the board down the screen
    public void ChangeBoard()
    {
        //TO keep track of the number of sets completed in node controller
        ClearedTileSetType(_activeController);

        //TO determine which board is currently active
        _onPrimary = !_onPrimary;

        //TO immediately complete any tween that was previously running
        firstNodeController.transform.DOComplete();
        secondNodeController.transform.DOComplete();

        // Tile set progression runs before the counters drop, and both run before ResetPos later
        // builds the next board from them.
        AdjustTileSetToUse();
        AdjustObstacles();

        // _activeController still refers to the board just finished here, because it is reassigned
        // just below; this clears the old board, not the incoming one.
        _activeController.ClearBoard();

        // Bridges are shown on both boards during the drop; ResetPos hides them again when the
        // leaving board is moved back up.
        TurnOnBridges();

        //TO tween the board back up with random pattern
        if (_onPrimary)
        {
            _activeController = firstNodeController;

            //TO create a fake path to use as a barrier for the active controller end node,
            //to prevent random obstacles from sprouting near the end node
            if(firstNodeController.isReady == false)
            {
                // Only reached when the incoming board is not ready. The end node index of the
                // board just left is passed so the barrier path starts from where the player
                // finished.
                firstNodeController.CreateFakePath(NodePreData.tileSizeForSeven, secondNodeController.GetEndNodeIndex(), GetBoardType(), BoardObstacleType.NONE);
            }

            // Example with the active board at y 0 and the waiting one at y 8: both move down by
            // 8, so the new board lands at 0 and the old one at -8. ResetPos then adds 16, putting
            // the old board back at 8.
            firstNodeController.transform.DOMove(firstNodeController.transform.position + Vector3.down * NodePreData.nodeBoardGap,
                                                 NodePreData.nodeBoardTweenDuration);
            // Only the tween of the board leaving the screen gets a callback. Its next content is
            // built in ResetPos after the drop finishes, not during it.
            secondNodeController.transform.DOMove(secondNodeController.transform.position + Vector3.down * NodePreData.nodeBoardGap,
                                                  NodePreData.nodeBoardTweenDuration).OnComplete(() =>
            {
                //Reset it's position so it is always offscreen
                ResetPos(secondNodeController);
            });
        }
        else
        {
            _activeController = secondNodeController;

            //TO create a fake path to use as a barrier for the active controller end node,
            //to prevent random obstacles from sprouting near the end node
            if (secondNodeController.isReady == false)
            {
                secondNodeController.CreateFakePath(NodePreData.tileSizeForSeven, firstNodeController.GetEndNodeIndex(), GetBoardType(), BoardObstacleType.NONE);
            }


            firstNodeController.transform.DOMove(firstNodeController.transform.position + Vector3.down * NodePreData.nodeBoardGap,
                                                 NodePreData.nodeBoardTweenDuration).OnComplete(() =>
            {
                ResetPos(firstNodeController);
            });
            secondNodeController.transform.DOMove(secondNodeController.transform.position + Vector3.down * NodePreData.nodeBoardGap,
                                                  NodePreData.nodeBoardTweenDuration);
        }

        // The check is made after the swap, so shaking starts or stops on the newly active board.
        if (LevelManager.instance.curTimer <= gameData.alertWarningTimer)
        {
            ShakeNodes();
        }
        else
        {
            StopNodeShakes();
        }
    }

    /// <summary>
    /// Called when a board has finished dropping out of view. It hides the bridges and moves the
    /// board back above the active one. It then fills the board based on the test flags or the
    /// counters, and hands control back on the active board. Every special stage starts from the
    /// end node index of the other controller.
    /// </summary>
    public void ResetPos(NodeController nController)
    {
        TurnOffBridges();

        nController.transform.position += Vector3.up * NodePreData.nodeBoardGap * 2f;

        if (_isTesting)
        {
            if (_spawnBonus)
            {
                if (nController == firstNodeController)
                {
                    nController.SetUpBoardForBonusStage(secondNodeController.GetEndNodeIndex(), BoardPathType.SEVEN_BY_SEVEN_HOLE, false);
                }
                else
                {
                    nController.SetUpBoardForBonusStage(firstNodeController.GetEndNodeIndex(), BoardPathType.SEVEN_BY_SEVEN_HOLE, false);
                }
            }
            else if (_spawnBigBonus)
            {
                if (nController == firstNodeController)
                {
                    nController.SetUpBoardForBonusStage(secondNodeController.GetEndNodeIndex(), BoardPathType.SEVEN_BY_SEVEN, true);
                }
                else
                {
                    nController.SetUpBoardForBonusStage(firstNodeController.GetEndNodeIndex(), BoardPathType.SEVEN_BY_SEVEN, true);
                }
            }
            else if(testType == BoardObstacleType.EXTRA_TIMER)
            {
                if (nController == firstNodeController)
                {
                    nController.SetUpBoardForExtraTimer(secondNodeController.GetEndNodeIndex(), BoardPathType.SEVEN_BY_SEVEN);
                }
                else
                {
                    nController.SetUpBoardForExtraTimer(firstNodeController.GetEndNodeIndex(), BoardPathType.SEVEN_BY_SEVEN);
                }
            }
            else
            {
                // Random.Range with integers excludes the upper bound, so this picks tile set 0 to
                // 4 and a difficulty from 0 up to one below TOTAL.
                nController.RandomLevel(GetTileSet(Random.Range(0, 5)), BoardPathType.SEVEN_BY_SEVEN, testType,
                                  (BoardDifficulty)Random.Range(0, (int)BoardDifficulty.TOTAL), 0);
            }
        }
        else
        {
            // A bonus slot is due. The extra timer board, when also due, takes its place.
            // Otherwise a bonus stage is built, and it is big when that counter is due and fewer
            // than 5 chests have been collected.
            if (_bonusLevelCounter <= 0)
            {
                bool isExtraTimer = false;
                _bonusLevelCounter = gameData.bonusLevelInterval;

                bool isBigBonus = (_bigBonusLevelCounter <= 0 && LevelManager.instance.chestCollected < 5);

                if (isBigBonus)
                {
                    // This counter is reloaded whenever isBigBonus is true, even when the extra
                    // timer board is chosen below.
                    _bigBonusLevelCounter = gameData.bigBonusInterval;
                }

                if (_extraTimerLevelCounter <= 0)
                {
                    _extraTimerLevelCounter = gameData.extraTimerIntervals;
                    isExtraTimer = true;
                }

                if (isExtraTimer)
                {
                    if (nController == firstNodeController)
                    {
                        nController.SetUpBoardForExtraTimer(secondNodeController.GetEndNodeIndex(), BoardPathType.SEVEN_BY_SEVEN_HOLE);
                    }
                    else
                    {
                        nController.SetUpBoardForExtraTimer(firstNodeController.GetEndNodeIndex(), BoardPathType.SEVEN_BY_SEVEN_HOLE);
                    }
                }
                else
                {
                    if (nController == firstNodeController)
                    {
                        nController.SetUpBoardForBonusStage(secondNodeController.GetEndNodeIndex(), BoardPathType.SEVEN_BY_SEVEN_HOLE, isBigBonus);
                    }
                    else
                    {
                        nController.SetUpBoardForBonusStage(firstNodeController.GetEndNodeIndex(), BoardPathType.SEVEN_BY_SEVEN_HOLE, isBigBonus);
                    }
                }
            }
            else
            {
                // When basic_tutorial is false, tutorial paths are generated; the last argument
                // differs per board (2 for the first, 3 for the second).
                if (!TutorialDataHolder.instance.basic_tutorial)
                {
                    if (nController == firstNodeController)
                    {
                        Timing.RunCoroutine(firstNodeController._GenerateTutorialPath(NodePreData.tileSizeForSeven, 3, 2));
                    }
                    else
                    {
                        Timing.RunCoroutine(secondNodeController._GenerateTutorialPath(NodePreData.tileSizeForSeven, 3, 3));
                    }
                }
                else
                {
                    // The normal path: a random level whose obstacles and coins come from the
                    // counters.
                    SetUpBoardLevel(nController, GetBoardType(), GetBoardDifficulty());
                }
            }
        }

        PlayerController.instance.playerInControl = true;

        // Uses the active board, not nController: the board just refilled is off screen, and the
        // player stays on the one now in play.
        _activeController.SetPlayerPosition(false, false);
        LevelManager.instance.gameState = GameState.PLAYING;
    }

    public void ShowHints()
    {
        // Only returns early when no hints are left; the hint count is not decreased here.
        if (LevelManager.instance.curHint <= 0)
        {
            return;
        }

        _activeController.ActivateHint();
    }

    public void DropCurrentBoard()
    {
        _activeController.DropAllNodes();
    }

    public void RaiseCurrentBoard()
    {
        _activeController.RaiseAllNodes(NodePreData.tileSizeForSeven);
    }

    public void KillGhost(EnemyScript gs)
    {
        _activeController.FindAndKillGhost(gs);
    }

    public void PauseBoard()
    {
        _activeController.PauseBoardActivity();
    }

    public void ResumeBoard()
    {
        _activeController.ResumeBoardActivity();
    }

    /// <summary>
    /// Moves and shows a single shared particle object, so a second call moves the same particle.
    /// </summary>
    public void UnlockParticleAt(Vector3 pos)
    {
        unlockParticle.transform.position =  pos;
        unlockParticle.SetActive(true);
    }

    public void SpawnMoreGhost(Vector3 spawnPos)
    {
        _activeController.SpawnMoreGhost(spawnPos);
    }

    /// <summary>
    /// Linear search that returns the first entry with a matching name, or null if none matches.
    /// </summary>
    public TileSet GetTileSet(TileSetType type)
    {
        for (int a = 0; a < tileSetData.tileList.Count; a++)
        {
            if (tileSetData.tileList[a].tileSetName == type)
            {
                return tileSetData.tileList[a];
            }
        }

        return null;
    }

    /// <summary>
    /// The index is cast straight to TileSetType, so 0 to 4 rely on the enum's order. Callers such
    /// as AdjustTileSetToUse use the result without a null check.
    /// </summary>
    public TileSet GetTileSet(int setIndex)
    {
        TileSetType type = (TileSetType)setIndex;

        for (int a = 0; a < tileSetData.tileList.Count; a++)
        {
            if (tileSetData.tileList[a].tileSetName == type)
            {
                
                return tileSetData.tileList[a];
            }
        }

        return null;
    }

    //TO adjust set level progression
    private void AdjustTileSetToUse()
    {
        _levelProgressionCounter--;

        if (_toDestroyParticle)
        {
            _toDestroyParticle = false;

            Destroy(_currentEnviromentParticle);

            TileSet newTileSet = GetTileSet(_tileSetCounter);

            // A tile set without a particle leaves the scene with none until a later swap.
            if (newTileSet.tileSetParticle != null)
            {
                _currentEnviromentParticle = Instantiate(newTileSet.tileSetParticle);
            }
        }

        if (_levelProgressionCounter <= 0)
        {

            if (_levelProgressionCounter == 0)
            {
                int prevCounter = _tileSetCounter;

                //TO increase _tileSetCounter and reset with 0 if max is reached
                if (_randomTileSet)
                {

                    // Example: with prevCounter 2, values are redrawn until one of 0, 1, 3 or 4
                    // comes up, so the same set never repeats.
                    _tileSetCounter = Random.Range(0, 5);

                    while (_tileSetCounter == prevCounter)
                    {
                        _tileSetCounter = Random.Range(0, 5);
                    }
                }
                else
                {
                    _tileSetCounter++;
                    // In order mode, after set 4 the counter goes to 5, and a random set other
                    // than 4 is chosen instead.
                    if (_tileSetCounter >= 5)
                    {
                        _tileSetCounter = Random.Range(0, 5);

                        while (_tileSetCounter == prevCounter)
                        {
                            _tileSetCounter = Random.Range(0, 5);
                        }
                    }
                }

                

                _levelProgressionCounter = gameData.bonusLevelInterval;
                _toDestroyParticle = true;
            }
        }
    }



    /// <summary>
    /// Builds a random level on the given board using the current tile set. A due key takes
    /// priority over a due ghost. The key and ghost counters are not reloaded here, only in
    /// SuccesffulyGenerated, so a due obstacle is requested again on each board until generation
    /// reports it.
    /// </summary>
    private void SetUpBoardLevel(NodeController controller, BoardPathType bType, BoardDifficulty diff)
    {
        int goldAmount = 0;
        // A due coin counter is reloaded with a random interval (the max is excluded). A board
        // with no coin due gets a gold amount of 0.
        if (_coinSpawnLevelCounter <= 0)
        {
            _coinSpawnLevelCounter = Random.Range(gameData.coinSpawnMinInterval, gameData.coinSpawnMaxInterval);

            // Example: curLevel 9 with coinBarrierLevel 10 gives 10 > 10, which is false, so only
            // 1 coin is placed.
            if ((int)LevelManager.instance.curLevel + 1 > gameData.coinBarrierLevel)
            {
                goldAmount = Random.Range(gameData.minGoldSpawn, gameData.maxGoldSpawn);
            }
            else
            {
                goldAmount = 1;
            }
        }

        if (_keyLevelCounter <= 0)
        {
            controller.RandomLevel(GetTileSet(_tileSetCounter), bType, BoardObstacleType.KEY, diff, goldAmount);
        }
        else if (_ghostLevelCounter <= 0)
        {
            controller.RandomLevel(GetTileSet(_tileSetCounter), bType, BoardObstacleType.GHOST, diff, goldAmount);
        }
        else
        {
            controller.RandomLevel(GetTileSet(_tileSetCounter), bType, BoardObstacleType.NONE, diff, goldAmount);
        }
    }

    /// <summary>
    /// Each value grows by its percentage, rounded up. Example at 10 percent: min 50 becomes 50 + 5
    /// = 55, and max 101 becomes 101 + ceil(10.1) = 112. Repeated calls compound.
    /// </summary>
    public void IncreaseBonusStageGold(float percentage)
    {
        minBonusGold += Mathf.CeilToInt(minBonusGold * (percentage / 100f));
        maxBonusGold += Mathf.CeilToInt(maxBonusGold * (percentage / 100f));
    }

    /// <summary>
    /// Called once a board really got a key or ghost. It reloads that counter with a random
    /// interval, the upper bound excluded. Other obstacle types change nothing.
    /// </summary>
    public void SuccesffulyGenerated(BoardObstacleType type)
    {
        switch (type)
        {
            case BoardObstacleType.KEY:
                _keyLevelCounter = Random.Range(gameData.keyMinInterval, gameData.keyMaxInterval);
                break;
            case BoardObstacleType.GHOST:
                _ghostLevelCounter = Random.Range(gameData.ghostSpawnMinInterval, gameData.ghostSpawnMaxInterval);
                _succesffulGhostSpawns += 1;
                ghostAppearedBefore = true;
                break;
        }
    }

    /// <summary>
    /// Called once per level change. The counters keep going negative until they are reloaded, so
    /// any value of zero or less means due.
    /// </summary>
    private void AdjustObstacles()
    {
        _keyLevelCounter--;
        _ghostLevelCounter--;
        _extraTimerLevelCounter--;
        _coinSpawnLevelCounter--;
        _bonusLevelCounter--;
        _bigBonusLevelCounter--;

        // The big ghost becomes available after the fourth successful ghost board.
        if (_succesffulGhostSpawns > 3)
        {
            canSpawnBigGhost = true;
        }
    }

    public void ShakeNodes()
    {
        _activeController.ShakeNodes();
    }

    public void StopNodeShakes()
    {
        _activeController.StopNodeShaking();
    }

    public void ShowTutorialKeyArrow()
    {
        _activeController.ShowKeyArrow();
    }

    /// <summary>
    /// Tallies the tile set of the board being left. DIAMOND counts as a bonus level, and other
    /// types are not counted.
    /// </summary>
    public void ClearedTileSetType(NodeController node)
    {
        switch (node.GetTileType())
        {
            case TileSetType.FOREST:
                LevelManager.instance.forestLevelPassed++;
                break;
            case TileSetType.VOLCANO:
                LevelManager.instance.volcanoLevelPassed++;
                break;
            case TileSetType.ARTIC:
                LevelManager.instance.articLevelPassed++;
                break;
            case TileSetType.TEMPLE:
                LevelManager.instance.templeLevelPassed++;
                break;
            case TileSetType.DIAMOND:
                LevelManager.instance.bonusLevelPassed++;
                break;
        }
    }

    public BoardObstacleType GetCurrentBoardType()
    {
        return _activeController.mBoardType;
    }

    public void TurnOffBoards()
    {
        firstNodeController.gameObject.SetActive(false);
        secondNodeController.gameObject.SetActive(false);
    }

    //To disable bridges between nodes on current board
    public void TurnOffBridges()
    {
        firstNodeController.DisableBridges();
        secondNodeController.DisableBridges();
    }

    //To re-enable bridges between nodes on current board
    public void TurnOnBridges()
    {
        firstNodeController.ShowBridges();
        secondNodeController.ShowBridges();
    }

    /// <summary>
    /// Any difficulty not listed falls back to the beginner value; GetMaxLink does the same.
    /// </summary>
    public int GetMinLink(BoardDifficulty diff)
    {
        switch (diff)
        {
            case BoardDifficulty.BEGINNER:
                return gameData.beginnerMinLink;
            case BoardDifficulty.ADVANCED:
                return gameData.advancedMinLink;
            case BoardDifficulty.INTERMEDIATE:
                return gameData.intermediateMinLink;
            case BoardDifficulty.EXPERT:
                return gameData.expertMinLink;
        }

        return gameData.beginnerMinLink;
    }

    public int GetMaxLink(BoardDifficulty diff)
    {
        switch (diff)
        {
            case BoardDifficulty.BEGINNER:
                return gameData.beginnerMaxLink;
            case BoardDifficulty.ADVANCED:
                return gameData.advancedMaxLink;
            case BoardDifficulty.INTERMEDIATE:
                return gameData.intermediateMaxLink;
            case BoardDifficulty.EXPERT:
                return gameData.expertMaxLink;
        }

        return gameData.beginnerMaxLink;
    }

    /// <summary>
    /// Players with fewer than 5 plays use the lower thresholds, others the upper ones. Each
    /// threshold is the last level of its band. Example: next level 7 with beginner bound 5 and
    /// advanced bound 10 returns ADVANCED.
    /// </summary>
    private BoardDifficulty GetBoardDifficulty()
    {
        _nextLevel = LevelManager.instance.curLevel + 1;

        if (PlayerData.instance.playCount < 5)
        {
            if (_nextLevel <= gameData.lowerBeginnerDifficulty)
            {
                return BoardDifficulty.BEGINNER;
            }
            else if (_nextLevel <= gameData.lowerAdvancedDifficulty)
            {
                return BoardDifficulty.ADVANCED;
            }
            else if (_nextLevel <= gameData.lowerIntermediateDifficulty)
            {
                return BoardDifficulty.INTERMEDIATE;
            }
            else
            {
                // Random.Range(1, 4) yields 1, 2 or 3, so the difficulty with value 0 never comes
                // from this branch.
                return (BoardDifficulty)Random.Range(1, 4);
            }
        }

        if (_nextLevel <= gameData.upperBeginnerDifficulty)
        {
            return BoardDifficulty.BEGINNER;
        }
        else if (_nextLevel <= gameData.upperAdvancedDifficulty)
        {
            return BoardDifficulty.ADVANCED;
        }
        else if (_nextLevel <= gameData.upperIntermediateDifficulty)
        {
            return BoardDifficulty.INTERMEDIATE;
        }
        else
        {
            return (BoardDifficulty)Random.Range(1, 4);
        }
    }

    /// <summary>
    /// Bands work like GetBoardDifficulty, with FREE_EXPAND used in two of them. Past the last
    /// band, a random type with value 2 to 4 is used.
    /// </summary>
    private BoardPathType GetBoardType()
    {
        _nextLevel = LevelManager.instance.curLevel + 1;
        BoardPathType type;

        if (PlayerData.instance.playCount < 5)
        {
            if (_nextLevel <= gameData.lowerBoardBeginnerDifficulty)
            {
                return BoardPathType.FIVE_BY_FIVE;
            }
            else if (_nextLevel <= gameData.lowerBoardAdvancedDifficulty)
            {
                return BoardPathType.FREE_EXPAND;
            }
            else if (_nextLevel <= gameData.lowerBoardIntermediateDifficulty)
            {
                return BoardPathType.FIVE_BY_FIVE_EXPAND;
            }
            else if (_nextLevel <= gameData.lowerBoardExpertDifficulty)
            {
                return BoardPathType.FREE_EXPAND;
            }
            else if (_nextLevel <= gameData.lowerBoardWorldDifficulty)
            {
                return BoardPathType.SEVEN_BY_SEVEN_HOLE;
            }
            else
            {
                type = (BoardPathType)Random.Range(2, 5);

                // Redraws until the type differs from the last random pick; only this early-play
                // branch updates and checks _prevType.
                while (type == _prevType)
                {
                    type = (BoardPathType)Random.Range(2, 5);
                }

                _prevType = type;

                return type;
            }
        }

        
        if (_nextLevel <= gameData.upperBoardBeginnerDifficulty)
        {
            return BoardPathType.FIVE_BY_FIVE;
        }
        else if (_nextLevel <= gameData.upperBoardAdvancedDifficulty)
        {
            return BoardPathType.FREE_EXPAND;
        }
        else if (_nextLevel <= gameData.upperBoardIntermediateDifficulty)
        {
            return BoardPathType.FIVE_BY_FIVE_EXPAND;
        }
        else if (_nextLevel <= gameData.upperBoardExpertDifficulty)
        {
            return BoardPathType.FREE_EXPAND;
        }
        else if (_nextLevel <= gameData.upperBoardWorldDifficulty)
        {
            return BoardPathType.SEVEN_BY_SEVEN_HOLE;
        }
        else
        {
            // Unlike the early-play branch, nothing stops the same random type from repeating
            // here.
            return (BoardPathType)Random.Range(2, 5);
        }
    }

    public NodeScript GetNodeUnderPointer(int x, int y)
    {
        return _activeController.GetNodeUnderPointer(x, y);
    }

    public void SkipLevels(int levels, float animationTime)
    {
        Timing.RunCoroutine(_SkipLevelRoutine(levels, animationTime));
    }

    /// <summary>
    /// Fast version of ChangeBoard repeated once per level to skip. Each step swaps the active
    /// board, runs the tile set and obstacle counters, clears the old board and drops both boards
    /// with a linear tween. It then waits the tween time before the next step. Skipped levels
    /// generate no new content and are not tallied by tile set; only the board needed at the end is
    /// built.
    /// </summary>
    IEnumerator<float> _SkipLevelRoutine(int levels, float animationTime)
    {
        //Determine the speed of the tween animation
        float singleDuration = 0.25f;

        for (int a = 0; a < levels; a++)
        {
            // Each step's callback adds the level and score for that skipped level.
            int step = a;
            //TO determine which board is currently active
            _onPrimary = !_onPrimary;

            //TO immediately complete any tween that was previously running
            firstNodeController.transform.DOComplete();
            secondNodeController.transform.DOComplete();

            TurnOffBridges();

            AdjustTileSetToUse();
            AdjustObstacles();

            _activeController.ClearBoard();

            //TO tween the board back up with random pattern
            if (_onPrimary)
            {
                _activeController = firstNodeController;

                firstNodeController.transform.DOMove(firstNodeController.transform.position + Vector3.down * NodePreData.nodeBoardGap,
                                                     singleDuration).SetEase(Ease.Linear);
                // The lambda captures step, this loop step's own copy of a, so the
                // last-two-levels check sees this step even if the loop has moved on.
                secondNodeController.transform.DOMove(secondNodeController.transform.position + Vector3.down * NodePreData.nodeBoardGap,
                                                      singleDuration).SetEase(Ease.Linear).OnComplete(() =>
                {
                    //Set score
                    LevelManager.instance.curLevel++;
                    LevelManager.instance.curScore += 1000;

                    //Reset it's position so it is always offscreen
                    secondNodeController.transform.position += Vector3.up * NodePreData.nodeBoardGap * 2f;
                    //Set lighting effect of nodes
                    if (step >= levels - 2)
                    {
                        // Example with 5 levels: steps 3 and 4 restore the original colours, and
                        // steps 0 to 2 get random colours.
                        secondNodeController.RevertToOriginal();
                    }
                    else
                    {
                        secondNodeController.RandomColor();
                    }
                });
            }
            else
            {
                _activeController = secondNodeController;

                firstNodeController.transform.DOMove(firstNodeController.transform.position + Vector3.down * NodePreData.nodeBoardGap,
                                                     singleDuration).SetEase(Ease.Linear).OnComplete(() =>
                {
                    //Set score
                    LevelManager.instance.curLevel++;
                    LevelManager.instance.curScore += 1000;

                    firstNodeController.transform.position += Vector3.up * NodePreData.nodeBoardGap * 2f;
                    //Set lighting affect of nodes
                    if (step >= levels - 2)
                    {
                        firstNodeController.RevertToOriginal();
                    }
                    else
                    {
                        firstNodeController.RandomColor();
                    }
                });
                secondNodeController.transform.DOMove(secondNodeController.transform.position + Vector3.down * NodePreData.nodeBoardGap,
                                                      singleDuration).SetEase(Ease.Linear);
            }

            // Waits as long as the tween, so each step's callbacks have normally run before the
            // next step forces any tweens to complete.
            yield return Timing.WaitForSeconds(singleDuration);
        }

        TurnOnBridges();

        //TO move to starting node if player is on second node controller
        if (_activeController != firstNodeController)
        {
            // Only the first board gets a new level here, and only when the skip ended on the
            // second board.
            SetUpBoardLevel(firstNodeController, GetBoardType(), GetBoardDifficulty());
        }

        yield return Timing.WaitForSeconds(0.1f);
        

        // The short wait before this lets the last step's tween callbacks finish before the player
        // is moved.
        _activeController.MoveToStart();
    }
}
