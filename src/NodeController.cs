/*
 * Builds a square grid of NodeScript tiles once, then rebuilds each board on the same cells by
 * resetting their positions and types. A board comes either from a random walk that moves one step
 * per frame up from a bottom-row start (CreatePath, _GeneratePath) or from fixed routes chosen by
 * start column (PlotEasyPath, PlotPath, PlotTutorialPath). Either way pickedPath is filled and the
 * start and end cells are set, then the route is painted, the grid reshaped, and keys, ghosts,
 * coins and bridges added. Hints, ghost kills and the drop and revive animations all read
 * pickedPath and enemyList afterwards, and isReady reports when generation has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using MovementEffects;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// Lives on the board's root transform: every tile and ghost is parented here and tiles are
/// positioned relative to it, so moving this object moves the grid.
/// </summary>
public class NodeController : MonoBehaviour
{
    /// <summary>
    /// False while the random walk runs over several frames and true once the board can be used;
    /// the fixed-route setups for fake, bonus and extra-time boards set it true at once.
    /// </summary>
    [HideInInspector]
    public bool isReady;
    /// <summary>
    /// Grid indexed [row, col]; row 0 is the bottom row (lowest y) and the last row is the top,
    /// where every setup shown takes the end cell from.
    /// </summary>
    private NodeScript[,] _myNodeArray;

    public GameObject nodePrefab;
    public GameObject boltPrefab;
    public GameObject meleeBoltPrefab;
    /// <summary>
    /// Moved by SetBridgePos to sit just below the start cell.
    /// </summary>
    public GameObject bottomBridgeObject;
    /// <summary>
    /// Moved by SetBridgePos to sit just above the end cell.
    /// </summary>
    public GameObject topBridgeObject;
    /// <summary>
    /// Bouncing marker placed over the key cell while the key tutorial is pending; hidden in Start
    /// and on each key board, shown only by ShowKeyArrow.
    /// </summary>
    public GameObject keyNodeArrow;

    /// <summary>
    /// Ordered route from the start cell (index 0) to the last cell before the end; the random walk
    /// never adds endNodeCell to it. Key, ghost, coin, hint and bonus placement all index into it,
    /// so it must be complete before they run.
    /// </summary>
    [HideInInspector]
    public List<NodeScript> pickedPath = new List<NodeScript>();
    /// <summary>
    /// Scratch list of candidate next cells, cleared before each GetNeighbourCount call in
    /// _GeneratePath, whose returned count is then used to index it.
    /// </summary>
    [HideInInspector]
    public List<NodeScript> roadOptions = new List<NodeScript>();
    /// <summary>
    /// Ghosts alive on the current board; when a kill empties it, the end cell opens.
    /// </summary>
    private List<EnemyScript> enemyList = new List<EnemyScript>();

    /// <summary>
    /// Top-row exit of the current board; not part of pickedPath in the random walk.
    /// </summary>
    private NodeScript endNodeCell;
    /// <summary>
    /// Bottom-row cell where the player starts and pickedPath begins.
    /// </summary>
    private NodeScript startNodeCell;
    /// <summary>
    /// Cell holding the key on KEY boards; null on every other board.
    /// </summary>
    private NodeScript keyNodeCell;

    public HintGlowScript hintGlow;

    /// <summary>
    /// Tile set in use: source of random cell types, indexed entries and the start, end and lock
    /// sprites.
    /// </summary>
    private TileSet _myCurTileSet;
    /// <summary>
    /// Tag on the random-walk coroutine, so the fixed-route setups can kill an unfinished walk
    /// before reusing pickedPath.
    /// </summary>
    private const string levelGenerationRoutine = "levelGeneration";
    /// <summary>
    /// Side branch from the main path to the key cell; SpawnCoins keeps coins off these cells.
    /// </summary>
    private List<NodeScript> keyPaths = new List<NodeScript>();
    /// <summary>
    /// Outer-ring cells collected in CreateTiles, disabled as a group by DisableBoarderNodes and
    /// scanned by FIVE_BY_FIVE_EXPAND.
    /// </summary>
    private List<NodeScript> _boarderNodes = new List<NodeScript>();
    /// <summary>
    /// Timing component added in Awake; running coroutines on it lets KillCoroutinesOnInstance stop
    /// only this board's routines.
    /// </summary>
    private Timing myTiming;
    /// <summary>
    /// Tile-set entry the tutorial colouring starts from before cycling and wrapping at the set's
    /// count.
    /// </summary>
    [SerializeField]
    private int tutorialStartNodeCounter = 0;
    /// <summary>
    /// Obstacle type of the last board, set when _GeneratePath finishes and at the start of
    /// CreateFakePath.
    /// </summary>
    [HideInInspector]
    public BoardObstacleType mBoardType;

    /// <summary>
    /// Added in Awake so the component exists before CreatePath or any drop or raise routine
    /// schedules work on it.
    /// </summary>
    private void Awake()
    {
        myTiming = this.gameObject.AddComponent<Timing>();        
    }

    /// <summary>
    /// Scales the hint glow to one tile of the seven-wide layout and hides the key arrow until a
    /// key board needs it.
    /// </summary>
    private void Start()
    {
        hintGlow.transform.localScale = Vector3.one*NodePreData.tileSizeForSeven;
        keyNodeArrow.SetActive(false);
    }

    /// <summary>
    /// Only valid once a board has set endNodeCell.
    /// </summary>
    public int GetEndNodeIndex()
    {
        return endNodeCell.mCol_Index;
    }

    /// <summary>
    /// Instantiates the whole grid once: cell (row, col) sits at the controller position plus
    /// (col*size, row*size), is scaled to size and gets a random type from tSet. The depth offset
    /// grows by 0.04 before each row is placed, so row 0 sits at +0.04 and row 6 at +0.28, layering
    /// rows by z. Outer-ring cells are collected, and neighbour links are made after every cell
    /// exists.
    /// </summary>
    public void CreateTiles(float size, TileSet tSet)
    {
        int maxSquare = NodePreData.nodeSquareCount;
        enemyList.Clear();
        pickedPath.Clear();
        roadOptions.Clear();
        _myNodeArray = new NodeScript[maxSquare,maxSquare];
        _myCurTileSet = tSet;
        float delta = 0.0f;
        for (int row = 0; row < maxSquare; row++)
        {
            delta += 0.04f;
            for (int col = 0; col < maxSquare; col++)
            {
                Vector3 tilePosition = transform.position;
                tilePosition.x = transform.position.x + col*size;
                tilePosition.y = transform.position.y + row*size;
                tilePosition.z = transform.position.z + delta;
                GameObject go = Instantiate(nodePrefab, tilePosition, Quaternion.identity);
                NodeScript myNodeScript = go.GetComponent<NodeScript>();
                go.transform.localScale = Vector3.one*size;
                _myNodeArray[row, col] = myNodeScript;
                myNodeScript.SetNodeType(_myCurTileSet.GetRandomNode());
                myNodeScript.DropAndDecolor();
                myNodeScript.SetAsMyNode(this);
                myNodeScript.mCol_Index = col;
                myNodeScript.mRow_Index = row;
                myNodeScript.name = "Node_" + row + "_" + col;
                go.transform.SetParent(transform);
                //if the node is boarder
                if (row == 0 || col == 0 || row == maxSquare - 1 || col == maxSquare - 1)
                {
                    // Any cell in the first or last row or column; on a 7x7 grid that is 24 cells.
                    _boarderNodes.Add(myNodeScript);
                }
            }
        }

        // Links are made after both loops because a cell's neighbours must already be in the
        // array.
        LinkNodes();
    }

    /// <summary>
    /// Reuses the cells from CreateTiles, which must have run first: each is put back at its grid
    /// position, given a new random type from tSet and reset, then CreatePath starts the random
    /// walk.
    /// </summary>
    public void RandomLevel(TileSet tSet, BoardPathType boardType, BoardObstacleType obstacleType, BoardDifficulty diff, int coinAmount)
    {
        int maxSquare = NodePreData.nodeSquareCount;
        enemyList.Clear();
        pickedPath.Clear();
        roadOptions.Clear();
        _myCurTileSet = tSet;
        for (int row = 0; row < maxSquare; row++)
        {
            for (int col = 0; col < maxSquare; col++)
            {
                NodeScript myNodeScript = _myNodeArray[row, col];
                myNodeScript.ResetPos();
                myNodeScript.SetNodeType(_myCurTileSet.GetRandomNode());
                myNodeScript.Reset();
            }
        }
        CreatePath(boardType, obstacleType, diff, coinAmount);
    }


    /// <summary>
    /// Gives each cell its four neighbours; cells on an edge keep null on the outside, which the
    /// placement checks elsewhere use to spot the border. up means row + 1, matching the rising y
    /// in CreateTiles.
    /// </summary>
    private void LinkNodes()
    {
        int maxSquare = NodePreData.nodeSquareCount;
        for (int row = 0; row < maxSquare; row++)
        {
            for (int col = 0; col < maxSquare; col++)
            {
                if ((col + 1) < maxSquare)
                {
                    _myNodeArray[row, col].rightNode = _myNodeArray[row, col + 1];
                }
                if ((col - 1) >= 0)
                {
                    _myNodeArray[row, col].leftNode = _myNodeArray[row, col - 1];
                }
                if ((row + 1) < maxSquare)
                {
                    _myNodeArray[row, col].upNode = _myNodeArray[row + 1, col];
                }
                if ((row - 1) >= 0)
                {
                    _myNodeArray[row, col].downNode = _myNodeArray[row - 1, col];
                }
            }
        }
    }

    /// <summary>
    /// Picks the bottom-row start cell and launches _GeneratePath under the levelGeneration tag on
    /// this board's Timing instance.
    /// </summary>
    public void CreatePath(BoardPathType boardType, BoardObstacleType obType, BoardDifficulty diff, int coinAmount)
    {
        int maxSquare = NodePreData.nodeSquareCount;
        // Reset here and set true again only at the end of _GeneratePath.
        isReady = false;
        keyNodeCell = null;
        if (NodeManager.instance.endColNumber < 0)
        {
            // A negative endColNumber means there is no previous board. Random.Range(1, maxSquare
            // - 1) excludes its upper bound, so on a 7-wide grid the start is column 1 to 5, never
            // a corner column.
            int startIndex = Random.Range(1, (maxSquare - 1));
            startNodeCell = _myNodeArray[0, startIndex];
            myTiming.RunCoroutineOnInstance(_GeneratePath(startNodeCell, boardType, obType, diff, coinAmount), Segment.Update, levelGenerationRoutine);
        }
        else
        {
            // Otherwise the walk starts in the previous board's end column, so consecutive boards
            // line up end to start.
            startNodeCell = _myNodeArray[0, NodeManager.instance.endColNumber];
            myTiming.RunCoroutineOnInstance(_GeneratePath(startNodeCell, boardType, obType, diff, coinAmount), Segment.Update, levelGenerationRoutine);
        }
        // Runs right after scheduling, marking the start cell independently of the walk.
        startNodeCell.SetFirstNode();
    }

    /// <summary>
    /// Builds a board from a fixed route instead of the random walk. Cells are reset and retyped,
    /// the end is placed at the top of the start column, and levels below 20 use the shorter
    /// PlotEasyPath routes.
    /// </summary>
    public void CreateFakePath(float size, int startIndex, BoardPathType bType, BoardObstacleType obType)
    {
        int maxSquare = NodePreData.nodeSquareCount;
        mBoardType = obType;
        // Killed before the lists are cleared; a walk still running would otherwise keep adding to
        // pickedPath and later overwrite the end cell.
        myTiming.KillCoroutinesOnInstance(levelGenerationRoutine);
        isReady = true;
        enemyList.Clear();
        pickedPath.Clear();
        roadOptions.Clear();
        for (int row = 0; row < maxSquare; row++)
        {
            for (int col = 0; col < maxSquare; col++)
            {
                NodeScript myNodeScript = _myNodeArray[row, col];
                myNodeScript.ResetPos();
                myNodeScript.SetNodeType(_myCurTileSet.GetRandomNode());
                myNodeScript.Reset();
            }
        }
        // Only FIVE_BY_FIVE disables the ring up front; the other path types reshape the grid
        // after the route in HandleAfterPathBoardReform.
        if (bType == BoardPathType.FIVE_BY_FIVE)
        {
            DisableBoarderNodes();
        }
        startNodeCell = _myNodeArray[0, startIndex];
        // Directly above the start column; each fixed route for that column is laid out to finish
        // beside this cell.
        endNodeCell = _myNodeArray[maxSquare - 1, startIndex];
        endNodeCell.SetEndNode(false);
        keyNodeCell = null;
        // Levels 0 to 19 get the nine-step routes, level 20 and above the longer ones.
        if (LevelManager.instance.curLevel < 20)
        {
            PlotEasyPath(startIndex, true, bType, obType);
        }
        else
            PlotPath(startIndex, true, bType, obType);
    }

    /// <summary>
    /// Random walk from startNode, one step per frame. A step takes a random candidate from
    /// roadOptions; a dead end restarts the walk from the start. linkCount counts completed groups
    /// of three steps. The walk may stop only on a step that completes a group, while in the top
    /// two rows, with linkCount inside [min, max]. The end is then a free top-row neighbour, so the
    /// route never passes through it. Afterwards the end is locked to match the obstacle type and
    /// the board is decorated.
    /// </summary>
    IEnumerator<float> _GeneratePath(NodeScript startNode, BoardPathType boardType, BoardObstacleType obType, BoardDifficulty diff, int coinAmount)
    {
        int nodeSquare = NodePreData.nodeSquareCount;
        NodeScript curNode = startNode;
        int curLinkCount = 0;
        int endIndex = -1;
        int linkCount = 0;
        int maxLinkCount = NodeManager.instance.GetMaxLink(diff);
        int minLinkCount = NodeManager.instance.GetMinLink(diff);
        if (boardType == BoardPathType.FIVE_BY_FIVE)
        {
            DisableBoarderNodes();
        }
        pickedPath.Add(startNode);
        // Leaves only through the break statements below; every failed ending restarts the walk
        // and keeps looping.
        while (true)
        {
            // Yields first so each step lands on its own frame rather than the whole search
            // blocking one frame.
            yield return Timing.WaitForOneFrame;
            roadOptions.Clear();
            //CheckNode for Valid Nodes
            int vNodeCount = curNode.GetNeighbourCount(pickedPath);
            // Dead end: the whole walk is discarded and started again from the start cell with all
            // counters zeroed.
            if (vNodeCount <= 0)
            {
                curNode = startNode;
                curLinkCount = 0;
                linkCount = 0;
                pickedPath.Clear(); 
                pickedPath.Add(startNode);
            }
            else
            {
                // Random.Range with ints excludes the upper bound, so any of the vNodeCount
                // candidates can be chosen.
                curNode = roadOptions[Random.Range(0, vNodeCount)];
                pickedPath.Add(curNode);
                curLinkCount++;
                // Example: after step 12, curLinkCount % 3 is 0 and linkCount becomes 4; at every
                // stopping check below linkCount equals curLinkCount / 3.
                if (curLinkCount%3 == 0)
                {
                    linkCount++;
                }
                // Stopping is only tried in the top two rows, where a top-row end cell can be
                // reached in one move.
                if (curNode.mRow_Index == (nodeSquare - 2) || curNode.mRow_Index == (nodeSquare - 1))
                {
                    if (curLinkCount%3 == 0)
                    {
                        // For example with min 3 and max 5, a stop is allowed only after 9, 12 or
                        // 15 steps; past 15 steps no stop is possible until a dead end or a
                        // restart resets the counters.
                        if (linkCount <= maxLinkCount && linkCount >= minLinkCount)
                        {
                            // On the top row the end must be a side neighbour; left is tried
                            // before right, and if both are taken or missing the walk restarts.
                            if (curNode.mRow_Index == (nodeSquare - 1))
                            {
                                if (curNode.leftNode != null && !pickedPath.Contains(curNode.leftNode))
                                {
                                    endIndex = curNode.leftNode.mCol_Index;
                                    break;
                                }
                                if (curNode.rightNode != null && !pickedPath.Contains(curNode.rightNode))
                                {
                                    endIndex = curNode.rightNode.mCol_Index;
                                    break;
                                }
                                curNode = startNode;
                                curLinkCount = 0;
                                linkCount = 0;
                                pickedPath.Clear();
                                pickedPath.Add(startNode);
                            }
                            else if (curNode.mRow_Index == (nodeSquare - 2))
                            {
                                // One row below the top, the end is the cell straight above; if
                                // that is already on the route the walk restarts.
                                if (curNode.upNode != null && !pickedPath.Contains(curNode.upNode))
                                {
                                    endIndex = curNode.upNode.mCol_Index;
                                    break;
                                }
                                curNode = startNode;
                                curLinkCount = 0;
                                linkCount = 0;
                                pickedPath.Clear();
                                pickedPath.Add(startNode);
                            }
                        }
                    }
                }
            }
        }
        // endIndex is set before every break, so the end is the top-row cell in the column the
        // walk chose.
        endNodeCell = _myNodeArray[nodeSquare - 1, endIndex];

        // KEY and GHOST boards get a locked end with their matching lock flag; every other type
        // gets an open end.
        if (obType == BoardObstacleType.KEY)
        {
            endNodeCell.SetEndNode(true, true);
        }
        else if(obType == BoardObstacleType.GHOST)
        {
            endNodeCell.SetEndNode(true,false,true);
        }
        else
        {
            endNodeCell.SetEndNode(false);
        }

        // Stored so the next CreatePath starts its walk in this column.
        NodeManager.instance.endColNumber = endIndex;
        PaintPath();

        // Order matters: the grid is reshaped against the finished route, obstacles come next, and
        // coins come last so they can avoid the key branch in keyPaths.
        HandleAfterPathBoardReform(boardType);
        HandleObstacleSpawn(obType);
        NodeManager.instance.SuccesffulyGenerated(obType);
        if (coinAmount > 0)
        {
            SpawnCoins(coinAmount);
        }
        SetBridgePos();
        isReady = true;
		mBoardType = obType;
    }

    /// <summary>
    /// Recolours the route from index 1, leaving the start cell alone. Each run of three cells
    /// shares one tile-set entry before moving to the next and wrapping to 0. Example with 4
    /// entries starting at 2: cells 1 to 3 get entry 2, 4 to 6 entry 3, 7 to 9 entry 0.
    /// </summary>
    private void PaintPath()
    {
        int equalCount = 0;
        //Random gen between 0 & count
        int curTileSetCount = 0;
        curTileSetCount = Random.Range(0, _myCurTileSet.GetTileSetMaxCount());
        // The first entry is random, except that while basic_tutorial is false it is forced to the
        // last entry.
        if (!TutorialDataHolder.instance.basic_tutorial)
        {
            curTileSetCount = _myCurTileSet.GetTileSetMaxCount() - 1;
        }
        for (int i = 1; i < pickedPath.Count; i++)
        {
            pickedPath[i].SetNodeType(_myCurTileSet.GetNodeInfo(curTileSetCount));
            equalCount++;
            if (equalCount%3 == 0)
            {
                curTileSetCount++;
                if (curTileSetCount >= _myCurTileSet.GetTileSetMaxCount())
                {
                    curTileSetCount = 0;
                }
            }
        }
    }

    /// <summary>
    /// Places the player on the start cell and restarts board activity. showGlow marks a hint
    /// replay: the glow plays on the start cell and no tutorial starts. withRevive marks a revive,
    /// which skips both the tutorial and the ghost fade-in here because _RaiseNodes fades the
    /// ghosts in itself.
    /// </summary>
    public void SetPlayerPosition(bool showGlow = false, bool withRevive = false)
    {
        if (showGlow)
        {
            PlayerController.instance.SetFirstNode(startNodeCell);
        }
        else
        {
            PlayerController.instance.SetFirstNode(startNodeCell,false);
        }

        // A pending tutorial starts only on a plain placement, not on a hint replay or a revive.
        if (TutorialManager.instance.PendingTutorial() && !showGlow && !withRevive)
        {
            TutorialManager.instance.StartTutorial();
        }

        // Ghosts start moving here only on a fresh placement.
        if (!withRevive && enemyList.Count > 0)
        {
            for (int i = 0; i < enemyList.Count; i++)
            {
                enemyList[i].FadeInAndMove();
            }
        }

        if (showGlow)
        {
            // Keeps the glow's own depth so it stays in its layer while taking the start cell's x
            // and y.
            float zPos = hintGlow.transform.position.z;
            Vector3 pos = startNodeCell.transform.position;
            pos.z = zPos;
            hintGlow.transform.position = pos;
            hintGlow.PlayGlowParticle();
        }
    }

    public void GoToStartingPosition()
    {
        PlayerController.instance.GoToStartingPosition(startNodeCell);
    }

    public Vector3 GetEndNodePos()
    {
        return endNodeCell.transform.position;
    }

    /// <summary>
    /// withParticle adds the unlock effect at the end cell; ghost kills and hints pass true.
    /// </summary>
    public void OpenEndNode(bool withParticle = false)
    {
        if (withParticle)
        {
            NodeManager.instance.UnlockParticleAt(endNodeCell.transform.position);
        }
        endNodeCell.OpenNode();
    }

    /// <summary>
    /// Game-over sequence: ghosts fade out and stop, then _DropNodes drops the tiles over several
    /// frames and finally plays the player's death animation.
    /// </summary>
    public void DropAllNodes()
    {
        SoundManager.instance.PlaySFX(AudioID.GAME_OVER_TILES_FALL);
        if (enemyList.Count > 0)
        {
            for (int i = 0; i < enemyList.Count; i++)
            {
                enemyList[i].FadeOutAndStop();
            }
        }
        myTiming.RunCoroutineOnInstance(_DropNodes(), Segment.Update);
    }

    /// <summary>
    /// Drops four cells per frame in row order, bottom row first, so a 7x7 grid takes 13 frames.
    /// The death animation starts only after the last cell has dropped.
    /// </summary>
    IEnumerator<float> _DropNodes()
    {
        int count = 0;
        for (int i = 0; i < _myNodeArray.GetLength(0); i++)
        {
            for (int j = 0; j < _myNodeArray.GetLength(1); j++)
            {
                // The count reaches 4 after four drops; the fifth cell then waits a frame and
                // restarts the count at 1.
                if (count>3)
                {
                    yield return Timing.WaitForOneFrame;
                    count = 0;
                }
                count++;
                _myNodeArray[i, j].DropNode();
            }
        }

        PlayerController.instance.PlayDeathAnimation();
    }

    /// <summary>
    /// Revive counterpart of DropAllNodes, reusing the same tiles-fall sound.
    /// </summary>
    public void RaiseAllNodes(float size)
    {
        SoundManager.instance.PlaySFX(AudioID.GAME_OVER_TILES_FALL);
        myTiming.RunCoroutineOnInstance(_RaiseNodes(size), Segment.Update);
    }

    /// <summary>
    /// Raises one cell per frame from the top-right cell down to the bottom-left, clearing each as
    /// it rises, so a 7x7 board takes 49 frames. Only then is the player revived on the start cell.
    /// After the board tween duration the player is placed in revive mode, ghosts fade back in with
    /// false passed, and the pre-game UI routine starts.
    /// </summary>
    IEnumerator<float> _RaiseNodes(float size)
    {
        int nodeSquare = NodePreData.nodeSquareCount;

        PlayerController.instance.ResetChosenNodes();

        for (int i = (nodeSquare - 1); i >= 0; i--)
        {
            for (int j = (nodeSquare - 1); j >= 0; j--)
            {
                yield return Timing.WaitForOneFrame;
                _myNodeArray[i, j].RaiseNode();
                _myNodeArray[i, j].ClearNode();
            }
        }

        
        PlayerController.instance.RevivePlayer(startNodeCell);

        // Waits for the board tween to finish before placing the player and releasing the ghosts.
        yield return myTiming.WaitForSecondsOnInstance(NodePreData.nodeBoardTweenDuration);
        SetPlayerPosition(false, true);
        if (enemyList.Count > 0)
        {
            for (int i = 0; i < enemyList.Count; i++)
            {
                enemyList[i].FadeInAndMove(false);
            }
        }
        LevelManager.instance.uiManager.StartPreGameRoutine();
    }

    public bool IsEndNodeLocked()
    {
        return endNodeCell.IsLocked();
    }

    /// <summary>
    /// keyNodeCell is set only by SetUpBoardWithKey and cleared whenever a new board starts, so
    /// this requires a key board.
    /// </summary>
    public void PickUpKey()
    {
        keyNodeCell.InteractWithNode();
    }

    /// <summary>
    /// Melee kill of one ghost. canBeAttacked is cleared first, so a second call for the same ghost
    /// stops at the guard; ghosts not in enemyList are ignored. Removing the last ghost opens the
    /// end with the unlock effect and advances the ghost tutorial if it is still pending.
    /// </summary>
    public void FindAndKillGhost(EnemyScript gScript)
    {
        if (!gScript.canBeAttacked)
		{
			return;
		} 
		if(enemyList.Contains(gScript))
        {
			// Cleared before anything else so a repeat call during the bolt flight returns at the
			// guard.
			gScript.canBeAttacked = false;
            CharacterManager.instance.ActivatePowerUp(CharacterPowerTrigger.GHOST_KILL);
            LevelManager.instance.ghostKilled++;
            SoundManager.instance.PlaySFX(AudioID.SHOCK_02);
            // The bolt flies from the character to the ghost and goes back to the pool through
            // _DelayGhostDeath.
            GameObject bolt = ObjectPool.instance.GetPooledObject(PoolObjectID.MELEE_BOLT);
			bolt.transform.position = PlayerController.instance.characterObject.transform.position;
			bolt.GetComponent<MeleeBoltScript>().SetTarget(PlayerController.instance.characterObject.transform.position, gScript.transform.position);
			gScript.KillEnemy(true, true);
            myTiming.RunCoroutineOnInstance(_DelayGhostDeath(gScript,bolt), Segment.Update);
            gScript.StopMovement();
            // Removed in this same call so the empty-list check below sees the kill at once.
            enemyList.Remove(gScript);
            if (enemyList.Count <= 0)
            {
                OpenEndNode(true);
                if (!TutorialManager.instance.ghostTutorialCompleted)
                {
                    TutorialManager.instance.UpdateTutorial();
                }
            }
        }

        
    }

    /// <summary>
    /// Returns the melee bolt to the pool after 0.2 seconds plus two frames; the two frame waits
    /// after pooling only delay the coroutine's end.
    /// </summary>
    IEnumerator<float> _DelayGhostDeath(EnemyScript gs, GameObject bolt)
    {
        yield return myTiming.WaitForSecondsOnInstance(.2f);
        yield return Timing.WaitForOneFrame;
        yield return Timing.WaitForOneFrame;
        ObjectPool.instance.PoolObject(bolt);
        yield return Timing.WaitForOneFrame;
        yield return Timing.WaitForOneFrame;
    }

    /// <summary>
    /// Pause and resume call the same toggle, so they only work in alternating pairs; a second
    /// pause in a row would set the ghosts moving again.
    /// </summary>
    public void PauseBoardActivity()
    {
        for (int i = 0; i < enemyList.Count; i++)
        {
            enemyList[i].TogglePauseMovement();
        }
    }

    public void ResumeBoardActivity()
    {
        for (int i = 0; i < enemyList.Count; i++)
        {
            enemyList[i].TogglePauseMovement();
        }
    }

    /// <summary>
    /// With the end already open, the hint draws the route on the path cells and sends the player
    /// back to the start with the glow. With the end locked, the hint removes the lock instead: on
    /// a ghost board every ghost is shot and the end opens, otherwise the key is picked up. UseHint
    /// gets true only for the route case.
    /// </summary>
    public void ActivateHint()
    {
        if (!endNodeCell.IsLocked())
        {
            ShowHintPath();
            LevelManager.instance.UseHint(true);
            PlayerController.instance.ClearPathForHint();
            SetPlayerPosition(true);

        }
        else
        {
            // Locked end: the hint is spent on the lock rather than on showing the route.
            LevelManager.instance.UseHint(false);
            if (enemyList.Count > 0)
            {
                SoundManager.instance.PlaySFX(AudioID.SHOCK_02);
                for (int i = 0; i < enemyList.Count; i++)
                {
                    LevelManager.instance.ghostKilled++;
                    GameObject bolt = ObjectPool.instance.GetPooledObject(PoolObjectID.RANGE_BOLT);
                    bolt.transform.position = PlayerController.instance.characterObject.transform.position;
                    // Angle of the vector from ghost to character, so the bolt is turned along the
                    // line between them before it flies to the ghost.
                    var diff = (PlayerController.instance.characterObject.transform.position) - enemyList[i].transform.position;
                    var rot_z = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
                    bolt.transform.rotation = Quaternion.AngleAxis(rot_z, Vector3.forward);
                    // Copied to a local because the callback runs after the tween, by which time
                    // enemyList has been cleared below and enemyList[i] no longer exists.
                    EnemyScript enemyObj = enemyList[i];
                    var s = DOTween.Sequence();
                    s.Append(bolt.transform.DOMove(enemyList[i].transform.position, TweenData.boltTweenDuration, false));
                    s.AppendCallback(() =>
                    {
                    enemyObj.KillEnemy(false, false);
                        ObjectPool.instance.PoolObject(bolt);
                    });
                    enemyList[i].StopMovement();
                }
                // Cleared at once, so FindAndKillGhost ignores these ghosts while the bolts are
                // still flying.
                enemyList.Clear();
                SoundManager.instance.PlaySFX(AudioID.STONE_BREAK);
                OpenEndNode(true);
            }
            else
            {
                PickUpKey();
            }
        }
    }

    /// <summary>
    /// Adds two ghosts that appear at spawnPos and then respawn onto random cells. They join
    /// enemyList, so a ghost kill opens the end only once these are gone as well.
    /// </summary>
    public void SpawnMoreGhost(Vector3 spawnPos)
    {
        int numberOfMoreGhost = 2;
        for (int i = 0; i < numberOfMoreGhost; i++)
        {
            int rRow = Random.Range(0, _myNodeArray.GetLength(0));
            int rCol = Random.Range(0, _myNodeArray.GetLength(1));
            NodeScript targetNode = _myNodeArray[rRow, rCol];

            // A target must be enabled with all four neighbours present and enabled, which rules
            // out the whole outer ring and cells beside holes; the search repeats until such a
            // cell is found.
            while (targetNode.mType == NodeTypes.DISABLED
                   || IsNodeDisabledOrNull(targetNode.upNode)
                   || IsNodeDisabledOrNull(targetNode.downNode)
                   || IsNodeDisabledOrNull(targetNode.leftNode)
                   || IsNodeDisabledOrNull(targetNode.rightNode))
            {
                rRow = Random.Range(0, _myNodeArray.GetLength(0));
                rCol = Random.Range(0, _myNodeArray.GetLength(1));
                targetNode = _myNodeArray[rRow, rCol];
            }

            GameObject ghostObj = ObjectPool.instance.GetPooledObject(
                    _myCurTileSet.ghostPrefab.GetComponent<PoolableItem>().mID);
            ghostObj.transform.position = spawnPos;
            ghostObj.transform.SetParent(this.transform);
            ghostObj.transform.localScale = Vector3.one * 0.8f;
            GhostScript ghostScript = ghostObj.GetComponent<GhostScript>();

            // Added before RespawnToNode so the ghost counts toward the lock even while it is
            // moving to its cell.
            enemyList.Add(ghostScript);
            ghostScript.RespawnToNode(targetNode);
        }

    }

    
    /// <summary>
    /// Sets a hint piece on every route cell after the start, from the side it was entered and the
    /// side it leaves. STRAIGHT is 0 for vertical, 90 for horizontal; TURN angles name the open
    /// sides: 0 right and down, 90 right and up, 180 left and up, 270 left and down. Example:
    /// entered from below and leaving right gives TURN 0. Each middle step also marks the next cell
    /// END: 0 above, 180 below, 270 right, 90 left.
    /// </summary>
    void ShowHintPath()
    {
        NodeScript prevNode, curNode, nextNode;

        prevNode = pickedPath[0];
        for (int i = 1; i < pickedPath.Count; i++)
        {
            curNode = pickedPath[i];
            // Last route cell: its exit is endNodeCell, which is not in pickedPath, and no END
            // mark is set.
            if (i + 1 >= pickedPath.Count)
            {
                if (curNode.upNode == endNodeCell)
                {
                    if (curNode.downNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.STRAIGHT, 0.0f);
                    }
                    else if (curNode.leftNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.TURN,180f);
                    }
                    else if (curNode.rightNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.TURN,90f);
                    }
                }
                else if (curNode.downNode == endNodeCell)
                {
                    if (curNode.upNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.STRAIGHT, 0.0f);
                    }
                    else if (curNode.leftNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.TURN, 270f);
                    }
                    else if (curNode.rightNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.TURN, 0f);
                    }
                }
                else if (curNode.rightNode == endNodeCell)
                {
                    if (curNode.upNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.TURN, 90f);
                    }
                    else if (curNode.leftNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.STRAIGHT, 90f);
                    }
                    else if (curNode.downNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.TURN, 0f);
                    }
                }
                else if (curNode.leftNode == endNodeCell)
                {
                    if (curNode.upNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.TURN, 180f);
                    }
                    else if (curNode.rightNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.STRAIGHT, 90f);
                    }
                    else if (curNode.downNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.TURN, 270f);
                    }
                }
            }
            else
            {
                // Middle cell: the exit is the following route cell, which the next iteration then
                // gives its own piece.
                nextNode = pickedPath[i + 1];

                if (curNode.upNode == nextNode)
                {
                    if (curNode.downNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.STRAIGHT, 0.0f);
                    }
                    else if (curNode.leftNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.TURN, 180f);
                    }
                    else if (curNode.rightNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.TURN, 90f);
                    }
                    // Next cell is above, so END gets 0; the other branches use 180 below, 270
                    // right and 90 left.
                    nextNode.SetHintPath(PathType.END, 0f);
                }
                else if (curNode.downNode == nextNode)
                {
                    if (curNode.upNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.STRAIGHT, 0.0f);
                    }
                    else if (curNode.leftNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.TURN, 270f);
                    }
                    else if (curNode.rightNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.TURN, 0f);
                    }
                    nextNode.SetHintPath(PathType.END, 180f);
                }
                else if (curNode.rightNode == nextNode)
                {
                    if (curNode.upNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.TURN, 90f);
                    }
                    else if (curNode.leftNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.STRAIGHT, 90f);
                    }
                    else if (curNode.downNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.TURN, 0f);
                    }
                    nextNode.SetHintPath(PathType.END, 270f);
                }
                else if (curNode.leftNode == nextNode)
                {
                    if (curNode.upNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.TURN, 180f);
                    }
                    else if (curNode.rightNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.STRAIGHT, 90f);
                    }
                    else if (curNode.downNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.TURN, 270f);
                    }
                    nextNode.SetHintPath(PathType.END, 90f);
                }
            }
            prevNode = curNode;
        }
    }
    
    /// <summary>
    /// Same piece selection as ShowHintPath but one cell per frame, so it must run as a coroutine
    /// and the hint appears gradually.
    /// </summary>
    private IEnumerator<float> _ShowHintPath()
    {
        NodeScript prevNode, curNode, nextNode;

        prevNode = pickedPath[0];
        for (int i = 1; i < pickedPath.Count; i++)
        {
            yield return Timing.WaitForOneFrame;
            curNode = pickedPath[i];
            if (i+1>=pickedPath.Count)
            {
                if (curNode.upNode == endNodeCell)
                {
                    if (curNode.downNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.STRAIGHT, 0.0f);
                    }
                    else if (curNode.leftNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.TURN, 180f);
                    }
                    else if (curNode.rightNode == prevNode)
                    {                           
                        curNode.SetHintPath(PathType.TURN, 90f);
                    }
                }
                else if (curNode.downNode == endNodeCell)
                {
                    if (curNode.upNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.STRAIGHT, 0.0f);
                    }
                    else if (curNode.leftNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.TURN, 270f);
                    }
                    else if (curNode.rightNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.TURN, 0f);
                    }
                }
                else if (curNode.rightNode == endNodeCell)
                {
                    if (curNode.upNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.TURN, 90f);
                    }
                    else if (curNode.leftNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.STRAIGHT, 90f);
                    }
                    else if (curNode.downNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.TURN, 0f);
                    }
                }
                else if (curNode.leftNode == endNodeCell)
                {
                    if (curNode.upNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.TURN, 180f);
                    }
                    else if (curNode.rightNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.STRAIGHT, 90f);
                    }
                    else if (curNode.downNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.TURN, 270f);
                    }
                }
            }
            else
            {
                nextNode = pickedPath[i + 1];

                if (curNode.upNode == nextNode)
                {
                    if(curNode.downNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.STRAIGHT,0.0f);
                    }
                    else if(curNode.leftNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.TURN, 180f);
                    }
                    else if(curNode.rightNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.TURN, 90f);
                    }
                    nextNode.SetHintPath(PathType.END, 0f);
                }               
                else if (curNode.downNode == nextNode)
                {
                    if (curNode.upNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.STRAIGHT, 0.0f);
                    }
                    else if (curNode.leftNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.TURN, 270f);
                    }
                    else if (curNode.rightNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.TURN, 0f);
                    }
                    nextNode.SetHintPath(PathType.END, 180f);
                }
                else if (curNode.rightNode == nextNode)
                {
                    if (curNode.upNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.TURN, 90f);
                    }
                    else if (curNode.leftNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.STRAIGHT, 90f);
                    }
                    else if (curNode.downNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.TURN, 0f);
                    }
                    nextNode.SetHintPath(PathType.END, 270f);
                }
                else if (curNode.leftNode == nextNode)
                {
                    if (curNode.upNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.TURN, 180f);
                    }
                    else if (curNode.rightNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.STRAIGHT, 90f);
                    }
                    else if (curNode.downNode == prevNode)
                    {
                        curNode.SetHintPath(PathType.TURN, 270f);
                    }
                    nextNode.SetHintPath(PathType.END, 90f);
                }
            }
            prevNode = curNode;
        }
    }

    /// <summary>
    /// Fixed nine-step routes, one per start column 0 to 6, for early levels; any other index
    /// leaves only the start cell in pickedPath. Every step must stay on the grid: a step off the
    /// edge leaves curNode null and the next step throws. Example for index 1 from (0, 1): up,
    /// right, right, up, up, up, left, left, up ends at (5, 1), under the end at (6, 1) on a 7x7
    /// grid. These routes never step down.
    /// </summary>
    private void PlotEasyPath(int index, bool paint = true, BoardPathType boardType = BoardPathType.FIVE_BY_FIVE,BoardObstacleType obType = BoardObstacleType.NONE)
    {
        NodeScript curNode = startNodeCell;
        pickedPath.Add(curNode);
        if (index == 0)
        {
            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);
        }
        else if (index == 1)
        {
            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);
        }
        else if (index == 2)
        {
            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);
        }
        else if (index == 3)
        {
            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);
        }
        else if (index == 4)
        {
            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);
        }
        else if (index == 5)
        {
            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);
        }
        else if (index == 6)
        {

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);
        }

        // Bonus and extra-time setups pass false so their cells keep the single tile type they
        // were given.
        if (paint)
        {
            PaintPath();
        }

        HandleAfterPathBoardReform(boardType);
        HandleObstacleSpawn(obType);
        startNodeCell.SetFirstNode();
        SetBridgePos();
    }

    /// <summary>
    /// Longer fixed routes for the same seven start columns, used from level 20 and by the bonus
    /// and extra-time boards; indices 0 to 4 take 15 steps and 5 and 6 take nine, giving 16 or 10
    /// cells. Example for index 0 from (0, 0): up, right, down, right, then up three, right two, up
    /// two and left four, ending at (5, 0) under the end at (6, 0). Unlike the easy set these may
    /// step down.
    /// </summary>
    private void PlotPath(int index, bool paint = true, BoardPathType boardType = BoardPathType.FIVE_BY_FIVE, BoardObstacleType obType = BoardObstacleType.NONE)
    {
        NodeScript curNode = startNodeCell;
        pickedPath.Add(curNode);
        if (index == 0)
        {
            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.downNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);
        }
        else if (index == 1)
        {
            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);
        }
        else if (index == 2)
        {
            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.downNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.downNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);
        }
        else if (index == 3)
        {
            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.downNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);
        }
        else if (index == 4)
        {
            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);
        }
        else if (index == 5)
        {
            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);
        }
        else if (index == 6)
        {

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);
        }

        if (paint)
        {
            PaintPath();
        }

        // The default FIVE_BY_FIVE matches no reshape branch and the default NONE places no
        // obstacle, so the bonus callers that omit them leave the grid and obstacles unchanged
        // here.
        HandleAfterPathBoardReform(boardType);
        HandleObstacleSpawn(obType);
        startNodeCell.SetFirstNode();
        SetBridgePos();
    }

    /// <summary>
    /// Tutorial board setup: after two frames every cell is typed by cycling through the tile set
    /// from tutorialStartNodeCounter in row order, so the board looks the same each time instead of
    /// random. Border cells are then disabled and PlotTutorialPath lays the scripted route and sets
    /// isReady.
    /// </summary>
    public IEnumerator<float> _GenerateTutorialPath(float size, int startIndex, int tutorialNumber)
    {
        int nodeSquare = NodePreData.nodeSquareCount;

        isReady = false;
        yield return Timing.WaitForOneFrame;
        yield return Timing.WaitForOneFrame;
        enemyList.Clear();
        pickedPath.Clear();
        roadOptions.Clear();
        // Advances once per cell and wraps to 0 at the set's count; with 4 entries and a start of
        // 2, the cells read 2, 3, 0, 1, 2 and so on.
        int nodeCounter = tutorialStartNodeCounter;
        for (int i = 0; i < nodeSquare; i++)
        {
            for (int j = 0; j < nodeSquare; j++)
            {
                NodeScript myNodeScript = _myNodeArray[i, j];
                myNodeScript.ResetPos();
                myNodeScript.SetNodeType(_myCurTileSet.GetNodeInfo(nodeCounter));
                myNodeScript.Reset();
                nodeCounter++;
                if (nodeCounter>=_myCurTileSet.GetTileSetMaxCount())
                {
                    nodeCounter = 0;
                }
            }
        }

        DisableBoarderNodes();
        startNodeCell = _myNodeArray[0, startIndex];
        keyNodeCell = null;

        PlotTutorialPath(tutorialNumber);
    }

    /// <summary>
    /// Scripted routes for tutorials 0 to 3, each climbing five rows and ending at a hard-coded
    /// top-row cell of a 7x7 grid. The end is next to the last route cell only for a matching start
    /// column: tutorial 0 needs column 3 (last cell (5, 5) under (6, 5)), tutorial 1 column 5,
    /// tutorials 2 and 3 column 3. Tutorials 0 and 1 also flag their cells as markers and register
    /// them with TutorialManager. No grid reshaping or obstacles are applied.
    /// </summary>
    public void PlotTutorialPath(int indexTut)
    {
        NodeScript curNode = startNodeCell;
        pickedPath.Add(curNode);

        if (indexTut == 0)
        {
            curNode = curNode.upNode;
            pickedPath.Add(curNode);
            curNode.isTutorialMarker = true;
            TutorialManager.instance.firstTutorialNodes.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);
            curNode.isTutorialMarker = true;
            TutorialManager.instance.firstTutorialNodes.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);
            curNode.isTutorialMarker = true;
            TutorialManager.instance.firstTutorialNodes.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);
            curNode.isTutorialMarker = true;
            TutorialManager.instance.firstTutorialNodes.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);
            curNode.isTutorialMarker = true;
            TutorialManager.instance.firstTutorialNodes.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);
            curNode.isTutorialMarker = true;
            TutorialManager.instance.firstTutorialNodes.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);
            curNode.isTutorialMarker = true;
            TutorialManager.instance.firstTutorialNodes.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);
            curNode.isTutorialMarker = true;
            TutorialManager.instance.firstTutorialNodes.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            // Fixed end cell; the last route cell is (5, startIndex + 2), so it sits under this
            // end only when startIndex is 3.
            endNodeCell = _myNodeArray[6, 5];
            endNodeCell.SetEndNode(false);
            endNodeCell.isTutorialMarker = true;
            TutorialManager.instance.firstTutorialNodes.Add(endNodeCell);
        }
        else if(indexTut == 1)
        {
            curNode = curNode.upNode;
            pickedPath.Add(curNode);
            curNode.isTutorialMarker = true;
            TutorialManager.instance.secondTutorialNodes.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);
            curNode.isTutorialMarker = true;
            TutorialManager.instance.secondTutorialNodes.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);
            curNode.isTutorialMarker = true;
            TutorialManager.instance.secondTutorialNodes.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);
            curNode.isTutorialMarker = true;
            TutorialManager.instance.secondTutorialNodes.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);
            curNode.isTutorialMarker = true;
            TutorialManager.instance.secondTutorialNodes.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);
            curNode.isTutorialMarker = true;
            TutorialManager.instance.secondTutorialNodes.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);
            curNode.isTutorialMarker = true;
            TutorialManager.instance.secondTutorialNodes.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);
            curNode.isTutorialMarker = true;
            TutorialManager.instance.secondTutorialNodes.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            endNodeCell = _myNodeArray[6, 3];
            endNodeCell.SetEndNode(false);
            endNodeCell.isTutorialMarker = true;
            TutorialManager.instance.secondTutorialNodes.Add(endNodeCell);
        }
        else if (indexTut == 2)
        {
            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            curNode = curNode.rightNode;
            pickedPath.Add(curNode);

            endNodeCell = _myNodeArray[6, 3];
            endNodeCell.SetEndNode(false);
        }
        else if (indexTut == 3)
        {
            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.leftNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            curNode = curNode.upNode;
            pickedPath.Add(curNode);

            endNodeCell = _myNodeArray[6, 2];
            endNodeCell.SetEndNode(false);
        }

        SetBridgePos();
        PaintPath();
        startNodeCell.SetFirstNode();
        // Stored so the next random board starts in this column, as _GeneratePath also does.
        NodeManager.instance.endColNumber = endNodeCell.mCol_Index;
        isReady = true;
    }
    
    /// <summary>
    /// Puts the bottom bridge 1.245 units below the start cell and the top bridge 1.08 units above
    /// the end cell, both at depth 5; both cells must already be set.
    /// </summary>
    private void SetBridgePos()
    {
        Vector3 startNodePos = startNodeCell.transform.position;
        startNodePos.z = 5f;
        startNodePos.y = startNodePos.y - 1.245f;
        bottomBridgeObject.transform.position = startNodePos;

        Vector3 endNodePos = endNodeCell.transform.position;
        endNodePos.z = 5f;
        endNodePos.y = endNodePos.y + 1.08f;
        topBridgeObject.transform.position = endNodePos;
    }

    /// <summary>
    /// These sprite getters read the current tile set, so they follow whichever set the last board
    /// setup assigned.
    /// </summary>
    public Sprite GetEndSprite()
    {
        return _myCurTileSet.endSprite;
    }

    public Sprite GetKeyLockedSprite()
    {
        return _myCurTileSet.keyLockedSprite;
    }

    public Sprite GetGhostLockedSprite()
    {
        return _myCurTileSet.ghostLockedSprite;
    }

    public Sprite GetStartSprite()
    {
        return _myCurTileSet.startSprite;
    }

    /// <summary>
    /// Returns every cell to its layout position using the seven-wide tile size and the same
    /// 0.04-per-row depth steps as CreateTiles, then destroys all ghosts. Shaking is killed first
    /// so no running shake tween keeps moving the cells after they are placed.
    /// </summary>
    public void ClearBoard()
    {
        StopNodeShaking();
        float delta = 0.0f;
        float size = NodePreData.tileSizeForSeven;
        for (int row = 0; row < _myNodeArray.GetLength(0); row++)
        {
            delta += 0.04f;
            for (int col = 0; col < _myNodeArray.GetLength(1); col++)
            {
                Vector3 tilePosition = transform.position;
                tilePosition.x = transform.position.x + col*size;
                tilePosition.y = transform.position.y + row*size;
                tilePosition.z = transform.position.z + delta;
                _myNodeArray[row, col].transform.position = tilePosition;
            }
        }

        // clear ghosts
        for (int i = 0; i < enemyList.Count; i++)
        {
            Destroy(enemyList[i].gameObject);
        }
        enemyList.Clear();
       
    }

    /// <summary>
    /// Defers Destroy by one frame when run on the Timing instance.
    /// </summary>
    IEnumerator<float> DestroyLater(GameObject obj)
    {
        yield return Timing.WaitForOneFrame;
        Destroy(obj);
    }

    /// <summary>
    /// Reshapes the grid around the finished route; route cells, the start and the end are never
    /// disabled here. FIVE_BY_FIVE_EXPAND disables the rest of the outer ring, SEVEN_BY_SEVEN_HOLE
    /// punches a few random holes, and FREE_EXPAND disables every cell off the route and then
    /// retypes its side neighbours. Any other type changes nothing.
    /// </summary>
    private void HandleAfterPathBoardReform(BoardPathType boardType)
    {
        NodeScript node;
        if (boardType == BoardPathType.FIVE_BY_FIVE_EXPAND)
        {
            for (int i = 0; i < _boarderNodes.Count; i++)
            {
                node = _boarderNodes[i];
                if (!pickedPath.Contains(node) && node!=endNodeCell && node!=startNodeCell)
                {
                    node.DisableNode(false);
                }
            }
        }
        else if (boardType == BoardPathType.SEVEN_BY_SEVEN_HOLE)
        {
            //total node 49
            int nodeSquareW = NodePreData.nodeSquareCount;
            int nodeSquareH = NodePreData.nodeSquareCount;

            // Random.Range(2, 5) gives 2 to 4, and the loop runs while the count is >= 0, so 3 to
            // 5 cells are disabled; 2 gives three. A cell already disabled can be picked again and
            // still counts, and the 50-try cap ends the loop if eligible cells keep missing.
            int numberOfNode2Disable = Random.Range(2, 5);
            int exitCounter = 50;
            while (numberOfNode2Disable >= 0)
            {
                exitCounter--;
                int rW = Random.Range(0, nodeSquareW);
                int rH = Random.Range(0, nodeSquareH);
                node = _myNodeArray[rW, rH];
                if (!pickedPath.Contains(node) && node != endNodeCell && node != startNodeCell)
                {
                    numberOfNode2Disable--;
                    node.DisableNode(false);
                }

                if (exitCounter <= 0)
                {
                    break;
                }
            }

        }
        else if (boardType == BoardPathType.FREE_EXPAND)
        {

            for (int i = 0; i < _myNodeArray.GetLength(0); i++)
            {
                for (int j = 0; j < _myNodeArray.GetLength(1); j++)
                {
                    node = _myNodeArray[i, j];
                    // Everything except the route and its two ends is disabled first.
                    if (!pickedPath.Contains(node) && node != endNodeCell && node != startNodeCell)
                    {
                        node.DisableNode(false);
                    }
                }
            }

            // Only left and right neighbours of route cells get a random type again; cells above
            // and below keep the state set by the loop above, and the end cell is skipped.
            for (int i = 0; i < pickedPath.Count; i++)
            {
                if (pickedPath[i].leftNode!=null && !pickedPath.Contains(pickedPath[i].leftNode) && !pickedPath[i].leftNode.IsEndNode())
                {
                    pickedPath[i].leftNode.SetNodeType(_myCurTileSet.GetRandomNode());
                }
                if (pickedPath[i].rightNode != null && !pickedPath.Contains(pickedPath[i].rightNode) && !pickedPath[i].rightNode.IsEndNode())
                {
                    pickedPath[i].rightNode.SetNodeType(_myCurTileSet.GetRandomNode());
                }
            }

        }
    }

    /// <summary>
    /// KEY grows a key branch and GHOST spawns ghosts on the route; any other type adds nothing.
    /// </summary>
    private void HandleObstacleSpawn(BoardObstacleType obType)
    {
        if (obType == BoardObstacleType.KEY)
        {
            SetUpBoardWithKey();
        }
        else if (obType == BoardObstacleType.GHOST)
        {
            SetUpBoardWithGhost();
        }
    }

    /// <summary>
    /// Extra-time bonus board on the DIAMOND set: any walk is killed, every cell gets entry 1, and
    /// PlotPath lays an unpainted route. The seventh route cell gets the timer, the grid is
    /// reshaped by bType, and coins are scattered on random cells.
    /// </summary>
    public void SetUpBoardForExtraTimer(int startIndex, BoardPathType bType)
    {
        int maxSquare = NodePreData.nodeSquareCount;
        myTiming.KillCoroutinesOnInstance(levelGenerationRoutine);
        isReady = true;
        enemyList.Clear();
        pickedPath.Clear();
        roadOptions.Clear();

        _myCurTileSet = NodeManager.instance.GetTileSet(TileSetType.DIAMOND);

        for (int row = 0; row < maxSquare; row++)
        {
            for (int col = 0; col < maxSquare; col++)
            {
                NodeScript myNodeScript = _myNodeArray[row, col];
                myNodeScript.ResetPos();
                myNodeScript.Reset();
                myNodeScript.SetNodeType(NodeManager.instance.GetTileSet(TileSetType.DIAMOND).GetNodeInfo(1));
            }
        }

        startNodeCell = _myNodeArray[0, startIndex];
        endNodeCell = _myNodeArray[maxSquare - 1, startIndex];
        endNodeCell.SetEndNode(false);
        keyNodeCell = null;

        PlotPath(startIndex, false);
        //set ExtraTimerNode
        NodeScript tNode = pickedPath[6];
        // Index 6 exists for every PlotPath route of start columns 0 to 6, whose lists hold 10 or
        // 16 cells.
        tNode.SetAsExtraTimerNode(15);                          //Extra time for bonus stage
        HandleAfterPathBoardReform(bType);

        //Spawn some gold coins randomly
        int goldCount = Random.Range(NodeManager.instance.minBonusGold, NodeManager.instance.maxBonusGold);
        // Random.Range with ints excludes maxBonusGold, so goldCount runs from minBonusGold to
        // maxBonusGold - 1; the loop stops after that many coins or 200 tries.
        int exitCount = 200;
        while (true)
        {
            exitCount--;
            int rRow = Random.Range(0, _myNodeArray.GetLength(0));
            int rCol = Random.Range(0, _myNodeArray.GetLength(1));
            NodeScript node = _myNodeArray[rRow, rCol];

            // A coin cell must not report interactable, must not be the start or end, and must be
            // enabled with four enabled neighbours, which excludes the outer ring and cells beside
            // holes.
            if (!node.IsInteractable() &&
                node != startNodeCell &&
                node != endNodeCell &&
                node.mType != NodeTypes.DISABLED &&
                !IsNodeDisabledOrNull(node.upNode) &&
                !IsNodeDisabledOrNull(node.leftNode) &&
                !IsNodeDisabledOrNull(node.rightNode) &&
                !IsNodeDisabledOrNull(node.downNode))
            {
                goldCount--;
                node.SetAsCoinNode();
            }

            if (goldCount <= 0 || exitCount <= 0)
            {
                break;
            }
        }
    }

    //Key manupulation
    private void SetUpBoardWithKey()
    {
        // Grows a side branch from the seventh route cell and puts the key at its tip. Each step
        // takes a random cell from GetPossibleNeighbours given the branch so far. numberOfPath is
        // 4 to 7 and is decremented before each step, so up to that many steps are taken, with a
        // 100-iteration cap.
        NodeScript keyNode = pickedPath[6];
        List<NodeScript> lstNS = new List<NodeScript>();
        keyPaths.Clear();
        keyPaths.Add(keyNode);
        int exitCounter = 100;

        int numberOfPath = Random.Range(4, 8);
        while (true)
        {
            exitCounter--;
            numberOfPath--;
            lstNS.Clear();
            lstNS.AddRange(keyNode.GetPossibleNeighbours(keyPaths));
            if (lstNS.Count > 0)
            {
                keyNode = lstNS[Random.Range(0, lstNS.Count)];
                keyPaths.Add(keyNode);
            }
            else
            {
                // Dead end beside the start cell: the branch is dropped and the key goes on the
                // first route cell from index 5 on that is not next to the start; any other dead
                // end keeps the key where the branch stopped.
                if (keyNode.isNextToStart(startNodeCell))
                {
                    keyPaths.Clear();
                    int newKeyNodeCounter = 5;
                    keyNode = pickedPath[newKeyNodeCounter];
                    while (keyNode.isNextToStart(startNodeCell))
                    {
                        newKeyNodeCounter++;
                        keyNode = pickedPath[newKeyNodeCounter];
                    }
                }
                break;
            }

            if (exitCounter <= 0 || numberOfPath <= 0)
            {
                break;
            }
        }

        // Index 0 is the route cell the branch grows from, so painting starts at 1 with the same
        // three-per-entry pattern as PaintPath; after a reset keyPaths is empty and nothing is
        // painted.
        if (keyPaths.Count > 0)
        {
            int curTileSetCount = Random.Range(0, _myCurTileSet.GetTileSetMaxCount());
            int equalCount = 0;
            for (int i = 1; i < keyPaths.Count; i++)
            {
                keyPaths[i].SetNodeType(_myCurTileSet.GetNodeInfo(curTileSetCount));
                equalCount++;
                if (equalCount % 3 == 0)
                {
                    curTileSetCount++;
                    if (curTileSetCount >= _myCurTileSet.GetTileSetMaxCount())
                    {
                        curTileSetCount = 0;
                    }
                }
            }
        }
        keyNode.SetAsKeyNode();
        keyNodeCell = keyNode;
        // While the key tutorial is pending, the arrow is moved onto the key cell and set on an
        // endless jump loop; DOKill first stops a jump left from an earlier board. It stays hidden
        // until ShowKeyArrow.
        if (!TutorialManager.instance.keyTutorialCompleted)
        {
            keyNodeArrow.SetActive(false);
            keyNodeArrow.transform.DOKill();
            keyNodeArrow.transform.position = keyNodeCell.transform.position;
            keyNodeArrow.transform.DOLocalJump(keyNodeArrow.transform.localPosition, 0.3f, 1, 0.6f, false).SetEase(Ease.InBack).
                SetLoops(int.MaxValue);
            TutorialManager.instance.AppendTutorial(TutorialType.KEY);
            keyNodeCell.isTutorialMarker = true;
        }
    }

    //Ghost manipulation
    private void SetUpBoardWithGhost()
    {
        // Decides how many big and small ghosts to spawn, then places them on route cells. When
        // big ghosts are allowed, a random weight budget is spent: above the big weight a coin
        // flip buys a big or small ghost, above only the small weight a small one. Example with
        // budget 10, big 4, small 2: big leaves 6, a small leaves 4, which is not above 4, so a
        // small leaves 2 and spending stops. Otherwise 1 or 2 small ghosts, or one when
        // ghostAppearedBefore is false.
        int bigGhostCount = 0;
        int smallGhostCount = 0;
        if (NodeManager.instance.canSpawnBigGhost)
        {
            int weightage = Random.Range(NodeManager.instance.gameData.minGhostWeightage, NodeManager.instance.gameData.maxGhostWeightage);
            while (weightage > 0)
            {
                if (weightage > NodeManager.instance.gameData.bigGhostWeightage)
                {
                    if (Random.value > 0.5f)
                    {
                        bigGhostCount++;
                        weightage -= NodeManager.instance.gameData.bigGhostWeightage;
                    }
                    else
                    {
                        smallGhostCount++;
                        weightage -= NodeManager.instance.gameData.smallGhostWeightage;
                    }
                }
                else if (weightage > NodeManager.instance.gameData.smallGhostWeightage)
                {
                    smallGhostCount++;
                    weightage -= NodeManager.instance.gameData.smallGhostWeightage;
                }
                else
                {
                    break;
                }
            }
        }
        else if (NodeManager.instance.ghostAppearedBefore)
        {
            smallGhostCount = Random.Range(1, 3);
        }
        else
        {
            smallGhostCount = 1;
        }

        for (int i = 0; i < bigGhostCount; i++)
        {
            // Ghosts use route cells from index 3 on, retried until the cell is at row 3 or
            // higher, at least three rows above the start; several ghosts may pick the same cell.
            int rIndex = Random.Range(3, pickedPath.Count);
            NodeScript ghostNode = pickedPath[rIndex];
            while (ghostNode.mRow_Index < 3)
            {
                rIndex = Random.Range(3, pickedPath.Count);
                ghostNode = pickedPath[rIndex];
            }

            GameObject gObj = ObjectPool.instance.GetPooledObject(
                _myCurTileSet.bigGhostPrefab.GetComponent<PoolableItem>().mID);
            gObj.transform.position = ghostNode.transform.position;
            gObj.transform.SetParent(transform);
            BigGhostScript gScript = gObj.GetComponent<BigGhostScript>();
            enemyList.Add(gScript);
            gScript.SpawnAtNode(ghostNode);
        }

        for (int i = 0; i < smallGhostCount; i++)
        {
            int rIndex = Random.Range(3, pickedPath.Count);
            NodeScript ghostNode = pickedPath[rIndex];
            while (ghostNode.mRow_Index < 3)
            {
                rIndex = Random.Range(3, pickedPath.Count);
                ghostNode = pickedPath[rIndex];
            }

            GameObject gObj = ObjectPool.instance.GetPooledObject(
                _myCurTileSet.ghostPrefab.GetComponent<PoolableItem>().mID);
            gObj.transform.position = ghostNode.transform.position;
            gObj.transform.SetParent(transform);
            GhostScript gScript = gObj.GetComponent<GhostScript>();
            enemyList.Add(gScript);
            gScript.SpawnAtNode(ghostNode);
        }

        if (!TutorialManager.instance.ghostTutorialCompleted)
        {
            TutorialManager.instance.AppendTutorial(TutorialType.GHOST);
        }
    }

    /// <summary>
    /// Treasure bonus board: as in SetUpBoardForExtraTimer, all cells take DIAMOND entry 1 and
    /// PlotPath lays an unpainted route. Here the fifth route cell can hold the big treasure and
    /// only SEVEN_BY_SEVEN_HOLE reshapes the grid, with the same 3-to-5 hole rule as
    /// HandleAfterPathBoardReform. Coins are then scattered under the same conditions and the same
    /// 200-try cap.
    /// </summary>
    public void SetUpBoardForBonusStage(int startIndex, BoardPathType bType, bool isBigBonus)
    {
        int maxSquare = NodePreData.nodeSquareCount;
        myTiming.KillCoroutinesOnInstance(levelGenerationRoutine);
        isReady = true;
        enemyList.Clear();
        pickedPath.Clear();
        roadOptions.Clear();

        _myCurTileSet = NodeManager.instance.GetTileSet(TileSetType.DIAMOND);
        NodeScript node;
        for (int row = 0; row < maxSquare; row++)
        {
            for (int col = 0; col < maxSquare; col++)
            {
                node = _myNodeArray[row, col];
                node.ResetPos();
                node.Reset();
                node.SetNodeType(_myCurTileSet.GetNodeInfo(1));
            }
        }

        startNodeCell = _myNodeArray[0, startIndex];
        endNodeCell = _myNodeArray[maxSquare - 1, startIndex];
        endNodeCell.SetEndNode(false);
        keyNodeCell = null;

        PlotPath(startIndex, false);

        if (isBigBonus)
        {
            // Index 4 exists for every PlotPath route of columns 0 to 6.
            pickedPath[4].SetAsBigTressureNode();
        }
        if (bType == BoardPathType.SEVEN_BY_SEVEN_HOLE)
        {
            //total node 49
            int nodeSquareW = NodePreData.nodeSquareCount;
            int nodeSquareH = NodePreData.nodeSquareCount;

            int numberOfNode2Disable = Random.Range(2, 5);
            int exitCounter = 50;
            while (numberOfNode2Disable >= 0)
            {
                exitCounter--;
                int rW = Random.Range(0, nodeSquareW);
                int rH = Random.Range(0, nodeSquareH);
                node = _myNodeArray[rW, rH];
                if (!pickedPath.Contains(node) && node != endNodeCell && node != startNodeCell)
                {
                    numberOfNode2Disable--;
                    node.DisableNode(false);
                }

                if (exitCounter <= 0)
                {
                    break;
                }
            }

        }
        //Spawn some gold coins randomly
        int goldCount = Random.Range(NodeManager.instance.minBonusGold, NodeManager.instance.maxBonusGold);
        int exitCount = 200;
        while (true)
        {
            exitCount--;
            int rRow = Random.Range(0, _myNodeArray.GetLength(0));
            int rCol = Random.Range(0, _myNodeArray.GetLength(1));
            node = _myNodeArray[rRow, rCol];

            if (!node.IsInteractable() &&
                node != startNodeCell &&
                node != endNodeCell &&
                node.mType != NodeTypes.DISABLED &&
                !IsNodeDisabledOrNull(node.upNode) &&
                !IsNodeDisabledOrNull(node.leftNode) &&
                !IsNodeDisabledOrNull(node.rightNode) &&
                !IsNodeDisabledOrNull(node.downNode))
            {
                goldCount--;
                node.SetAsCoinNode();
            }

            if (goldCount <= 0 || exitCount <= 0)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Tries coinAmount times to put a coin beside the route. Each try picks a random route cell
    /// after the start and checks its up, down, left and right neighbours in that order; the first
    /// that is present, not interactable, off the route, not the end, enabled and outside keyPaths
    /// becomes a coin. A try with no such neighbour places nothing, so fewer coins can result.
    /// </summary>
    private void SpawnCoins(int coinAmount)
    {
        int index;
        NodeScript node, newNode;
        for (int i = 0; i < coinAmount; i++)
        {
            index = Random.Range(1, pickedPath.Count);
            node = pickedPath[index];
            newNode = node.upNode;
            if (newNode != null
                && !newNode.IsInteractable()
                && !pickedPath.Contains(newNode)
                && !newNode.IsEndNode()
                && newNode.mType != NodeTypes.DISABLED & !keyPaths.Contains(newNode))
            {
                // Takes the route cell's type first, so the coin cell matches the route beside it.
                newNode.SetNodeType(node);
                newNode.SetAsCoinNode();
                continue;
            }

            newNode = node.downNode;
            if (newNode != null
                && !newNode.IsInteractable()
                && !pickedPath.Contains(newNode)
                && !newNode.IsEndNode()
                && newNode.mType != NodeTypes.DISABLED && !keyPaths.Contains(newNode))
            {
                newNode.SetNodeType(node);
                newNode.SetAsCoinNode();
                continue;
            }

            newNode = node.leftNode;
            if (newNode != null
                && !newNode.IsInteractable()
                && !pickedPath.Contains(newNode)
                && !newNode.IsEndNode()
                && newNode.mType != NodeTypes.DISABLED && !keyPaths.Contains(newNode))
            {
                newNode.SetNodeType(node);
                newNode.SetAsCoinNode();
                continue;
            }

            newNode = node.rightNode;
            if (newNode != null
                && !newNode.IsInteractable()
                && !pickedPath.Contains(newNode)
                && !newNode.IsEndNode()
                && newNode.mType != NodeTypes.DISABLED && !keyPaths.Contains(newNode))
            {
                newNode.SetNodeType(node);
                newNode.SetAsCoinNode();
                continue;
            }

        }
    }

    /// <summary>
    /// Each cell shakes by 0.012 units in 10-second loops repeated Int32.MaxValue times, so the
    /// shake lasts until StopNodeShaking or ClearBoard kills it.
    /// </summary>
    public void ShakeNodes()
    {
        for (int i = 0; i < _myNodeArray.GetLength(0); i++)
        {
            for (int j = 0; j < _myNodeArray.GetLength(1); j++)
            {
                _myNodeArray[i,j].transform.DOShakePosition(10, 0.012f, 50, 90f, false, false).SetLoops(Int32.MaxValue);
            }
        }
    }

    /// <summary>
    /// DOKill(true) completes each cell's tweens as it kills them.
    /// </summary>
    public void StopNodeShaking()
    {
        for (int i = 0; i < _myNodeArray.GetLength(0); i++)
        {
            for (int j = 0; j < _myNodeArray.GetLength(1); j++)
            {
                _myNodeArray[i, j].transform.DOKill(true);
            }
        }
    }

    /// <summary>
    /// Disables every outer-ring cell collected in CreateTiles; callers run it before laying their
    /// route.
    /// </summary>
    private void DisableBoarderNodes()
    {
        for (int i = 0; i < _boarderNodes.Count; i++)
        {
            _boarderNodes[i].DisableNode(false);
        }
    }

    public void ShowKeyArrow()
    {
        keyNodeArrow.SetActive(true);
    }

    public TileSetType GetTileType()
    {
        return _myCurTileSet.tileSetName;
    }

    public void DisableBridges()
    {
        topBridgeObject.SetActive(false);
        bottomBridgeObject.SetActive(false);
    }

    public void ShowBridges()
    {
        topBridgeObject.SetActive(true);
        bottomBridgeObject.SetActive(true);
    }

    /// <summary>
    /// x is the row and y the column; anything outside 0 to 6 returns null, so the bounds assume a
    /// 7x7 grid.
    /// </summary>
    public NodeScript GetNodeUnderPointer(int x ,int y)
    {
        if (x<0 || x>6 || y<0 || y>6)
        {
            return null;
        }
        return _myNodeArray[x, y];
    }

    public void MoveToStart()
    {
        PlayerController.instance.DropPlayerToStart(startNodeCell);
    }

    /// <summary>
    /// Re-skins the board with a random tile set: Random.Range(0, 5) yields set types 0 to 4, and
    /// each enabled non-end cell keeps its mType index but takes that set's entry.
    /// </summary>
    public void RandomColor()
    {
        NodeScript node;
        TileSet randomSet = NodeManager.instance.GetTileSet((TileSetType)Random.Range(0, 5));
        for (int i = 0; i < NodePreData.nodeSquareCount; i++)
        {
            for (int j = 0; j < NodePreData.nodeSquareCount; j++)
            {
                node = _myNodeArray[i, j];
                if (node.mType != NodeTypes.DISABLED &&
                    node.mType != NodeTypes.END)
                {
                    node.SetNodeType(randomSet.GetNodeInfo((int)node.mType));
                }
            }
        }
    }

    /// <summary>
    /// Maps the same mType indices back onto the current set, undoing RandomColor; disabled and end
    /// cells are left untouched in both.
    /// </summary>
    public void RevertToOriginal()
    {
        NodeScript node;
        for (int i = 0; i < NodePreData.nodeSquareCount; i++)
        {
            for (int j = 0; j < NodePreData.nodeSquareCount; j++)
            {
                node = _myNodeArray[i, j];
                if (node.mType != NodeTypes.DISABLED &&
                    node.mType != NodeTypes.END)
                {
                    node.SetNodeType(_myCurTileSet.GetNodeInfo((int)node.mType));
                }
            }
        }
    }

    /// <summary>
    /// Treats a missing neighbour like a disabled one, so placement checks reject border cells and
    /// cells beside holes alike.
    /// </summary>
    private bool IsNodeDisabledOrNull(NodeScript ns)
    {
        return ns == null || ns.mType == NodeTypes.DISABLED;
    }
}
