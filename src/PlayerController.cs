using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using MovementEffects;

/// <summary>
/// The player's hand and feet on the board: a drag that starts on the player's tile traces a path
/// over neighbouring tiles, and lifting the finger walks the character along it, picking up what
/// lies on each tile, meeting ghosts and clearing the level at an open exit.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public static PlayerController instance;

    public GameObject characterObject;
    [HideInInspector]
    public bool playerInControl;

    const float stepDuration = 0.1f;
    const string walkRoutine = "PlayerWalk";

    CharControllerScript _charController;
    NodeScript _curNode;
    /// <summary>Tiles traced and not yet walked, in order.</summary>
    List<NodeScript> _chosenNodes = new List<NodeScript>();
    NodeScript _pointedNode;
    bool _dragging, _walking;
    int _tilesTravelled;

    void Awake()
    {
        instance = this;
        _charController = characterObject.GetComponent<CharControllerScript>();
    }

    void OnDestroy()
    {
        instance = null;
    }

    void Update()
    {
        if (!playerInControl || _curNode == null || LevelManager.instance.gameState != GameState.PLAYING)
        {
            return;
        }
        MeetGhosts();
        // Standing on an exit that was still locked on arrival (the key in flight, ghosts left)
        // clears the level as soon as it opens.
        if (!_walking && _curNode.IsEndNode() && !_curNode.myNodeController.IsEndNodeLocked())
        {
            ClearLevel();
            return;
        }
        if (_walking || TutorialManager.instance.isTutorialBlocking)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0) && NodeUnderPointer() == _curNode)
        {
            // A drag cut short (play paused or a tutorial shown before the finger lifted) leaves
            // its tiles traced; a new drag starts afresh.
            ClearPathForHint();
            _dragging = true;
            _pointedNode = _curNode;
            _curNode.SetPath(PathType.POINT, 0f);
        }
        else if (_dragging && Input.GetMouseButton(0))
        {
            NodeScript node = NodeUnderPointer();
            if (node != null && node != _pointedNode)
            {
                _pointedNode = node;
                TraceTo(node);
            }
        }
        else if (_dragging && Input.GetMouseButtonUp(0))
        {
            _dragging = false;
            if (_chosenNodes.Count > 0)
            {
                Timing.RunCoroutine(_WalkPath(), walkRoutine);
            }
            else
            {
                _curNode.SetPath(PathType.NULL, 0f);
            }
        }
    }

    /// <summary>The tile of the board in play under the pointer, from the board's grid layout.</summary>
    NodeScript NodeUnderPointer()
    {
        Vector3 world = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector3 origin = _curNode.myNodeController.transform.position;
        float size = NodePreData.tileSizeForSeven;
        return NodeManager.instance.GetNodeUnderPointer(Mathf.RoundToInt((world.y - origin.y) / size),
                                                        Mathf.RoundToInt((world.x - origin.x) / size));
    }

    /// <summary>
    /// Adds a tile that joins the end of the traced path: a neighbour, not disabled, not traced
    /// yet, nothing past an exit, and while a guided step of the basic tutorial runs, the next tile
    /// of the board's guided path, as TutorialManager counts its marked tiles only in order (the
    /// exit, left out of pickedPath, joins its last tile only). Any other tile flashes as an error.
    /// </summary>
    void TraceTo(NodeScript node)
    {
        NodeScript last = _chosenNodes.Count > 0 ? _chosenNodes[_chosenNodes.Count - 1] : _curNode;
        if (node == _curNode || _chosenNodes.Contains(node))
        {
            return;
        }
        TutorialType step = TutorialManager.instance.GetCurrentTutorial();
        List<NodeScript> guided = _curNode.myNodeController.pickedPath;
        bool offGuide = (step == TutorialType.BASIC_1 || step == TutorialType.BASIC_2)
                        && !node.IsEndNode() && guided.IndexOf(node) != guided.IndexOf(last) + 1;
        if (!last.IsConnected(node) || node.mType == NodeTypes.DISABLED || (last != _curNode && last.IsEndNode())
            || offGuide)
        {
            SoundManager.instance.PlaySFX(AudioID.MISS_MOVE);
            node.ShowErrorNode();
            return;
        }
        if (_chosenNodes.Count > 0)
        {
            NodeScript prev = _chosenNodes.Count > 1 ? _chosenNodes[_chosenNodes.Count - 2] : _curNode;
            float a = Side(last, prev), b = Side(last, node);
            if (Mathf.Abs(a - b) == 180f)
            {
                last.SetPath(PathType.STRAIGHT, Mathf.Min(a, b));
            }
            else
            {
                // The turn piece at 0 degrees joins the right and down sides; each quarter turn
                // moves both sides on by one.
                last.SetPath(PathType.TURN, (((a + 90f) % 360f == b ? a : b) + 180f) % 360f);
            }
        }
        _chosenNodes.Add(node);
        if (!node.IsEndNode())
        {
            node.UpAndRecolor();
        }
        node.SetPath(PathType.END, Side(last, node));
    }

    /// <summary>Angle of the side of a tile a neighbour lies on: up 0, left 90, down 180, right 270.</summary>
    static float Side(NodeScript from, NodeScript to)
    {
        return to == from.upNode ? 0f : to == from.leftNode ? 90f : to == from.downNode ? 180f : 270f;
    }

    IEnumerator<float> _WalkPath()
    {
        _walking = true;
        // The timer held after the tutorial's timer step starts with the player's first move.
        LevelManager.instance.runTimer = true;
        while (_chosenNodes.Count > 0)
        {
            while (LevelManager.instance.gameState != GameState.PLAYING)
            {
                yield return 0f;
            }
            NodeScript next = _chosenNodes[0];
            _chosenNodes.RemoveAt(0);
            _charController.ReAllign(next, _curNode);
            characterObject.transform.DOMove(PlaceOn(next), stepDuration).SetEase(Ease.Linear);
            yield return Timing.WaitForSeconds(stepDuration);
            StepOnto(next);
        }
        _walking = false;
    }

    void StepOnto(NodeScript node)
    {
        Leave(_curNode);
        _curNode = node;
        characterObject.transform.DOKill();
        characterObject.transform.position = PlaceOn(node);
        LevelManager.instance.tilesPassed++;
        _tilesTravelled++;
        SoundManager.instance.PlaySFX(AudioID.STEP_NORMAL_1);
        if (node.IsInteractable())
        {
            node.InteractWithNode();
        }
        if (node.isTutorialMarker)
        {
            TutorialManager.instance.UpdateTutorialAbout(node);
        }
        if (node.IsEndNode() && !node.myNodeController.IsEndNodeLocked())
        {
            ClearLevel();
        }
    }

    /// <summary>A tile the character walks off drops back; start and exit keep their look.</summary>
    void Leave(NodeScript node)
    {
        if (node.IsStartNode() || node.IsEndNode())
        {
            node.SetPath(PathType.NULL, 0f);
        }
        else
        {
            node.DropAndDecolor();
        }
    }

    /// <summary>Every ghost on the player's tile or next to it is struck.</summary>
    void MeetGhosts()
    {
        Transform board = _curNode.myNodeController.transform;
        for (int i = 0; i < board.childCount; i++)
        {
            EnemyScript ghost = board.GetChild(i).GetComponent<EnemyScript>();
            if (ghost != null && ghost.gameObject.activeSelf && ghost.canBeAttacked
                && (ghost.curNode == _curNode || _curNode.IsConnected(ghost.curNode)))
            {
                NodeManager.instance.KillGhost(ghost);
            }
        }
    }

    /// <summary>
    /// The level is scored, then the boards swap; the character rides down to the next board's
    /// start, which sits in the exit's column, and NodeManager hands control back when it lands.
    /// </summary>
    void ClearLevel()
    {
        playerInControl = false;
        SoundManager.instance.PlaySFX(AudioID.PASS_LEVEL_01);
        // A tutorial step still running when its board is cleared moves on: the basic tutorial's
        // first board has three guided paths, and its fourth message hands over to BASIC_2.
        if (TutorialManager.instance.runningTutorial)
        {
            TutorialManager.instance.UpdateTutorial();
        }
        LevelManager.instance.ClearedCurrentLevel();
        int column = _curNode.mCol_Index;
        Leave(_curNode);
        _curNode = null;
        _chosenNodes.Clear();
        _dragging = false;
        NodeManager.instance.ChangeBoard();
        NodeScript nextStart = NodeManager.instance.GetNodeUnderPointer(0, column);
        characterObject.transform.DOMove(PlaceOn(nextStart) + Vector3.down * NodePreData.nodeBoardGap,
                                         NodePreData.nodeBoardTweenDuration);
    }

    Vector3 PlaceOn(NodeScript node)
    {
        Vector3 pos = node.transform.position;
        pos.z = characterObject.transform.position.z;
        return pos;
    }

    void StopWalking()
    {
        Timing.KillCoroutines(walkRoutine);
        characterObject.transform.DOKill();
        _walking = false;
        _dragging = false;
    }

    /// <summary>
    /// Puts the player on a board's start tile: after a board change, a revive, or a hint
    /// (showGlow: the glow at the start covers the jump back, and plays from NodeController).
    /// </summary>
    public void SetFirstNode(NodeScript start, bool showGlow = true)
    {
        StopWalking();
        if (_curNode != null && _curNode != start)
        {
            Leave(_curNode);
        }
        _curNode = start;
        _tilesTravelled = 0;
        characterObject.transform.DOComplete();
        characterObject.transform.position = PlaceOn(start);
        _charController.LookForward();
    }

    /// <summary>The character walks onto the first board's start before the game begins.</summary>
    public void GoToStartingPosition(NodeScript start)
    {
        _curNode = start;
        _charController.LookForward();
        characterObject.transform.DOMove(PlaceOn(start), 0.5f);
    }

    /// <summary>Lifts the character off the board while a fragment character skips levels.</summary>
    public void LiftPlayer()
    {
        playerInControl = false;
        characterObject.transform.DOMove(characterObject.transform.position + Vector3.up, 1f);
    }

    /// <summary>Drops the lifted character onto the start after the skip; play begins on landing.</summary>
    public void DropPlayerToStart(NodeScript start)
    {
        SetFirstNode(start, false);
        characterObject.transform.position = PlaceOn(start) + Vector3.up;
        characterObject.transform.DOMove(PlaceOn(start), 0.3f).OnComplete(() =>
        {
            playerInControl = true;
            LevelManager.instance.gameState = GameState.PLAYING;
        });
    }

    public void PlayDeathAnimation()
    {
        StopWalking();
        _charController.PlayDeath();
    }

    public void ResetChosenNodes()
    {
        StopWalking();
        _chosenNodes.Clear();
    }

    public void RevivePlayer(NodeScript start)
    {
        _charController.ResetPos();
        _charController.LookForward();
        _curNode = start;
        characterObject.transform.position = PlaceOn(start);
    }

    /// <summary>Drops the traced tiles, so the hint's route is shown from the start.</summary>
    public void ClearPathForHint()
    {
        StopWalking();
        for (int i = 0; i < _chosenNodes.Count; i++)
        {
            Leave(_chosenNodes[i]);
        }
        _chosenNodes.Clear();
    }

    /// <summary>Scores the tiles travelled on this board at the given points per tile.</summary>
    public void TravelPathToScore(float pointsPerTile)
    {
        LevelManager.instance.curScore += Mathf.RoundToInt(pointsPerTile * _tilesTravelled);
    }
}
