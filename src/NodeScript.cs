/*
 * Runs one tile of a grid board. It tracks the tile's role (start, end, locked end, key, coin or
 * disabled) and its four grid neighbours, and animates the tile sprite and its shadow with DOTween
 * as the tile is raised into the player's path or dropped out of it. Raising tints the tile white,
 * moves it up by NodePreData.nodeMoveValue and then, through SetOrderAndFade, sets z to 10 and
 * shows the shadow; dropping, clearing and resetting return it to z 20, the dark highlight color
 * and a faded shadow. Neighbour queries read and fill the NodeController's pickedPath and
 * roadOptions lists, and collectables parented under myNode are collected through
 * InteractWithNode. SetAsMyNode must run before any method that uses myNodeController.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using MovementEffects;

public class NodeScript : MonoBehaviour
{
    /// <summary>
    /// Role flags. SetFirstNode, SetEndNode, SetAsKeyNode and SetAsCoinNode set them, and Reset
    /// clears them all together; the key and coin flags are also cleared when their collectable is
    /// picked up.
    /// </summary>
    bool _isEndNode = false, _isStartNode = false, _isKeyNode = false, _isCoinNode = false;
    public GameObject myNode;
    [HideInInspector]
    public SpriteRenderer _spriteRend;
    public SpriteRenderer shadowSprite;
    /// <summary>
    /// The collectable sitting on this tile, or null. SetAsCoinNode does nothing while one is
    /// present, and InteractWithNode and Reset release it.
    /// </summary>
    CollectableBase collectableObj;
    [HideInInspector]
    public NodeScript leftNode, rightNode, upNode, downNode;
    public PathScript myPath, hintPath;
    public GameObject keyObjPrefab, timerObjPrefab, coinObjPrefab, bigTressurePrefab;
    public Sprite disabledSprite;
    public NodeTypes mType;
    [HideInInspector]
    public NodeController myNodeController;
    [HideInInspector]
    public int mCol_Index, mRow_Index;
    [SerializeField]
    private Color _darkHighlightColor;
    /// <summary>
    /// Set only when SetEndNode applies a key or ghost lock; OpenNode and Reset clear it.
    /// </summary>
    bool _isLocked = false;
    [HideInInspector]
    public bool isTutorialMarker;
    /// <summary>
    /// True while the tile is shown raised; FadeNodeOut and FadeNodeIn leave raised tiles
    /// untouched.
    /// </summary>
    bool _nodeIsRaised = false;
    /// <summary>
    /// Keeps the picked-up key after collectableObj is released, so that OpenEndNode can still
    /// reach it when the key's flight tween completes.
    /// </summary>
    CollectableBase keyObject;

    public Color clearColor;
    public GameObject tintObj;

    private void Awake()
    {
        _spriteRend = myNode.GetComponent<SpriteRenderer>();
        tintObj.SetActive(false);
    }

    /// <summary>
    /// Lowers a path tile: it stops running tweens, sets z to 20 and tweens the tile down by
    /// nodeMoveValue while the shadow fades out and the color darkens.
    /// </summary>
    public void DropAndDecolor()
    {
        _spriteRend.DOKill();
        _nodeIsRaised = false;
        myNode.transform.DOKill();
        // Snapping to the rest position first makes every drop start from the same point, so
        // repeated calls do not stack their offsets.
        myNode.transform.localPosition = Vector3.zero;

        Vector3 pos = myNode.transform.localPosition;
        pos.z = 20;
        myNode.transform.localPosition = pos;
        myNode.transform.DOMove(myNode.transform.position + Vector3.down * NodePreData.nodeMoveValue, NodePreData.nodeTweenDuration);
        myPath.SetPath(PathType.NULL, 0);
        shadowSprite.DOFade(0, NodePreData.nodeTweenDuration);
        _spriteRend.DOColor(_darkHighlightColor, NodePreData.nodeTweenDuration);
    }

    /// <summary>
    /// Raises the tile by nodeMoveValue and tints it white. With shadowed true, the z change and
    /// the shadow fade start at once; otherwise they wait for the move to finish. DOComplete first
    /// jumps any running move to its end, so the new move starts from that finished position.
    /// </summary>
    public void UpAndRecolor(bool shadowed = false)
    {
        _spriteRend.DOKill();
        _nodeIsRaised = true;
        myNode.transform.DOComplete();
        _spriteRend.DOColor(Color.white, NodePreData.nodeTweenDuration);
        if (shadowed)
        {
            SetOrderAndFade();
            myNode.transform.DOMove(myNode.transform.position + Vector3.up * NodePreData.nodeMoveValue, NodePreData.nodeTweenDuration);
        }
        else
            myNode.transform.DOMove(myNode.transform.position + Vector3.up * NodePreData.nodeMoveValue, NodePreData.nodeTweenDuration).OnComplete(SetOrderAndFade);
    }

    /// <summary>
    /// Puts the tile at z 10, the raised depth (lowered tiles use 20), and fades its shadow in.
    /// </summary>
    void SetOrderAndFade()
    {
        Vector3 pos = myNode.transform.localPosition;
        pos.z = 10;
        myNode.transform.localPosition = pos;
        shadowSprite.DOFade(1, NodePreData.nodeTweenDuration);
    }

    /// <summary>
    /// Compares by reference against all four neighbours, so a null argument returns true whenever
    /// any neighbour is null.
    /// </summary>
    public bool IsConnected(NodeScript node)
    {
        if (node == leftNode || node == rightNode || node == upNode || node == downNode)
            return true;
        return false;
    }

    /// <summary>
    /// POINT only turns on the path's point marker and leaves the path sprite as it was; every
    /// other type goes to PathScript.SetPath.
    /// </summary>
    public void SetPath(PathType type, float angle)
    {
        if (type == PathType.POINT)
        {
            myPath.SetPoint();
        }
        else
            myPath.SetPath(type, angle);
    }

    /// <summary>
    /// Makes this tile the end tile. The position is raised at once with no tween, while the color
    /// and shadow still tween, and the type becomes END. A lock applies only when locked is true
    /// and lockedKey or lockedGhost is also set, with the key lock checked first; locked on its own
    /// leaves the plain end sprite and an unlocked tile.
    /// </summary>
    public void SetEndNode(bool locked = false, bool lockedKey = false, bool lockedGhost = false)
    {
        _spriteRend.DOKill();
        _nodeIsRaised = true;
        _spriteRend.sprite = myNodeController.GetEndSprite();
        _isEndNode = true;

        myNode.transform.DOComplete();
        myNode.transform.position += Vector3.up * NodePreData.nodeMoveValue;
        _spriteRend.DOColor(Color.white, NodePreData.nodeTweenDuration);
        SetOrderAndFade();

        mType = NodeTypes.END;

        if (locked)
        {
            if (lockedKey)
            {
                _spriteRend.sprite = myNodeController.GetKeyLockedSprite();
                _isLocked = true;
            }
            else if (lockedGhost)
            {
                _spriteRend.sprite = myNodeController.GetGhostLockedSprite();
                _isLocked = true;
            }
        }
    }

    public void SetHintPath(PathType type, float angle)
    {
        hintPath.SetPath(type, angle);
    }

    /// <summary>
    /// Applies the same instant raise as SetEndNode, but with the start sprite and no change of
    /// mType.
    /// </summary>
    public void SetFirstNode()
    {
        _spriteRend.DOKill();
        _nodeIsRaised = true;
        _spriteRend.sprite = myNodeController.GetStartSprite();
        _isStartNode = true;

        myNode.transform.DOComplete();
        myNode.transform.position += Vector3.up * NodePreData.nodeMoveValue;
        _spriteRend.DOColor(Color.white, NodePreData.nodeTweenDuration);
        SetOrderAndFade();
    }

    /// <summary>
    /// Instantiates the key under the tile at this object's world x and y, at z 8, and marks the
    /// tile as a key node.
    /// </summary>
    public void SetAsKeyNode()
    {
        GameObject obj = Instantiate(keyObjPrefab);
        collectableObj = obj.GetComponent<CollectableBase>();
        obj.transform.SetParent(myNode.transform);
        Vector3 pos = transform.position;
        pos.z = 8;
        obj.transform.position = pos;
        obj.transform.localScale = Vector3.one;
        _isKeyNode = true;
    }

    /// <summary>
    /// Counts the neighbours that are enabled and not in comparisonList, checking down, up, left,
    /// right in that order, and appends each counted one to myNodeController.roadOptions. For
    /// example, with down null, up in comparisonList and left and right enabled, it returns 2 and
    /// appends left, then right.
    /// </summary>
    public int GetNeighbourCount(List<NodeScript> comparisonList)
    {
        int count = 0;
        if (downNode != null && !comparisonList.Contains(downNode) && downNode.mType != NodeTypes.DISABLED)
        {
            count++;
            myNodeController.roadOptions.Add(downNode);
        }

        if (upNode != null && !comparisonList.Contains(upNode) && upNode.mType != NodeTypes.DISABLED)
        {
            count++;
            myNodeController.roadOptions.Add(upNode);
        }

        if (leftNode != null && !comparisonList.Contains(leftNode) && leftNode.mType != NodeTypes.DISABLED)
        {
            count++;
            myNodeController.roadOptions.Add(leftNode);
        }

        if (rightNode != null && !comparisonList.Contains(rightNode) && rightNode.mType != NodeTypes.DISABLED)
        {
            count++;
            myNodeController.roadOptions.Add(rightNode);
        }

        return count;
    }

    public void SetNodeType(NodeInfo info)
    {
        _spriteRend.sprite = info.mSprite;
        mType = info.mType;
    }

    /// <summary>
    /// Copies only the sprite and the type from another tile; role flags, the lock and any
    /// collectable are not copied.
    /// </summary>
    public void SetNodeType(NodeScript node)
    {
        _spriteRend.sprite = node._spriteRend.sprite;
        mType = node.mType;
    }

    public void SetAsMyNode(NodeController cont)
    {
        myNodeController = cont;
    }

    public bool IsStartNode()
    {
        return _isStartNode;
    }

    public bool IsEndNode()
    {
        return _isEndNode;
    }

    public bool IsLocked()
    {
        return _isLocked;
    }

    /// <summary>
    /// Returns the tile to its idle state. It destroys any collectable, stops tweens, clears every
    /// role flag and both paths, and places the tile at z 20, nodeMoveValue below the rest
    /// position. Colors are set at once rather than tweened.
    /// </summary>
    public void Reset()
    {
        if (collectableObj != null)
        {
            collectableObj.DestroyObject();
            collectableObj = null;
        }

        myNode.transform.DOKill();
        _spriteRend.DOKill();
        _nodeIsRaised = false;
        _isEndNode = false;
        _isStartNode = false;
        _isLocked = false;
        _isKeyNode = false;
        _isCoinNode = false;
        isTutorialMarker = false;
        myNode.transform.localPosition = Vector3.zero;
        myPath.SetPath(PathType.NULL, 0);

        hintPath.SetPath(PathType.NULL, 0);


        Vector3 pos = myNode.transform.localPosition;
        pos.z = 20;
        myNode.transform.localPosition = pos;

        myNode.transform.position = myNode.transform.position + Vector3.down * NodePreData.nodeMoveValue;
        _spriteRend.color = _darkHighlightColor;
        shadowSprite.color = clearColor;
    }

    /// <summary>
    /// Takes the tile out of the drawn path without moving it. Disabled tiles and end tiles are
    /// skipped; the color snaps dark and only the shadow fade is tweened.
    /// </summary>
    public void ClearNode()
    {
        if (mType == NodeTypes.DISABLED || _isEndNode) return;
        
        _spriteRend.DOKill();
        _nodeIsRaised = false;
        myPath.SetPath(PathType.NULL, 0);
        hintPath.SetPath(PathType.NULL, 0);

        Vector3 pos = myNode.transform.localPosition;
        pos.z = 20;
        myNode.transform.localPosition = pos;

        _spriteRend.color = _darkHighlightColor;
        shadowSprite.DOFade(0, NodePreData.nodeTweenDuration);
    }

    /// <summary>
    /// Moves the tile down by nodeBoardGap over 0.4 s; RaiseNode is its mirror.
    /// </summary>
    public void DropNode()
    {
        myNode.transform.DOComplete();
        myNode.transform.DOMove(myNode.transform.position + Vector3.down * NodePreData.nodeBoardGap, 0.4f);
    }

    /// <summary>
    /// Drops this tile, then after 0.1 s drops each existing neighbour through DropNode, so the
    /// effect spreads only one step.
    /// </summary>
    IEnumerator<float> _DropNodeRoutine()
    {
        myNode.transform.DOComplete();
        myNode.transform.DOMove(myNode.transform.position + Vector3.down * NodePreData.nodeBoardGap, 0.4f);
        yield return Timing.WaitForSeconds(0.1f);
        if (upNode != null)
            upNode.DropNode();
        if (downNode != null)
            downNode.DropNode();
        if (leftNode != null)
            leftNode.DropNode();
        if (rightNode != null)
            rightNode.DropNode();
    }

    public void RaiseNode()
    {
        myNode.transform.DOComplete();
        myNode.transform.DOMove(myNode.transform.position + Vector3.up * NodePreData.nodeBoardGap, 0.4f);
    }

    /// <summary>
    /// Runs when the key's flight to the end tile completes.
    /// </summary>
    void OpenEndNode()
    {
        keyObject.OnPickUpEnd();
        myNodeController.OpenEndNode(false);
    }

    /// <summary>
    /// Unlocks the end tile by clearing the lock flag and restoring the plain end sprite.
    /// </summary>
    public void OpenNode()
    {
        _isLocked = false;
        _spriteRend.sprite = myNodeController.GetEndSprite();
    }

    public void ResetPos()
    {
        myNode.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Works like DropAndDecolor, but keeps the current x and y instead of snapping to rest, moves
    /// down at once rather than tweening, and also clears the hint path.
    /// </summary>
    public void ResetNodeForRevive()
    {
        _spriteRend.DOKill();
        myNode.transform.DOComplete();
        _nodeIsRaised = false;
        Vector3 pos = myNode.transform.localPosition;
        pos.z = 20;
        myNode.transform.localPosition = pos;
        myNode.transform.position = myNode.transform.position + Vector3.down * NodePreData.nodeMoveValue;
        myPath.SetPath(PathType.NULL, 0);
        myPath.SetPath(PathType.NULL, 0);
        hintPath.SetPath(PathType.NULL, 0);
        shadowSprite.DOFade(0, NodePreData.nodeTweenDuration);
        _spriteRend.DOColor(_darkHighlightColor, NodePreData.nodeTweenDuration);
    }

    /// <summary>
    /// The DISABLED type keeps this tile out of GetNeighbourCount and GetPossibleNeighbours and
    /// makes ClearNode skip it.
    /// </summary>
    public void DisableNode(bool withSprite = false)
    {
        mType = NodeTypes.DISABLED;
        if (withSprite)
            _spriteRend.sprite = disabledSprite;
        else
            _spriteRend.sprite = null;
    }

    /// <summary>
    /// Takes a coin from the shared pool instead of instantiating one, restarts its animation and
    /// places it at z 7.
    /// </summary>
    public void SetAsCoinNode()
    {
        if (collectableObj != null)
            return;
        GameObject obj = ObjectPool.instance.GetPooledObject(PoolObjectID.COIN);
        collectableObj = obj.GetComponent<CollectableBase>();
        obj.transform.SetParent(myNode.transform);
        obj.transform.localScale = Vector3.one;
        obj.GetComponent<CoinScript>().RestartAnimation();
        Vector3 pos = transform.position;
        pos.z = 7;
        obj.transform.position = pos;
        _isCoinNode = true;
    }

    /// <summary>
    /// Requires collectableObj to be set, which IsInteractable reports, because every branch ends
    /// by calling NormalPickUp on it and then releasing it. Key tiles also hide the controller's
    /// key arrow.
    /// </summary>
    public void InteractWithNode()
    {
        if (_isKeyNode)
        {
            myNodeController.keyNodeArrow.SetActive(false);
            PickUpKey();
        }
        else if (_isCoinNode)
        {
            PickUpCoin();
        }
        collectableObj.NormalPickUp();
        collectableObj = null;
    }

    public bool IsInteractable()
    {
        if (collectableObj != null)
            return true;
        return false;
    }

    /// <summary>
    /// Copies the collectable into keyObject because InteractWithNode nulls collectableObj right
    /// after this. It then counts the key, plays its sound and tweens it to the end tile, where
    /// OpenEndNode runs on completion.
    /// </summary>
    void PickUpKey()
    {
        keyObject = collectableObj;
        LevelManager.instance.keysPickedUp++;
        _isKeyNode = false;
        SoundManager.instance.PlaySFX(AudioID.KEY_PICKUP_FLY_01);
        keyObject.NormalPickUp();
        keyObject.transform.DOMove(myNodeController.GetEndNodePos(), TweenData.keyTweenDuration).OnComplete(OpenEndNode);
    }

    public void PickUpCoin()
    {
        CharacterManager.instance.ActivatePowerUp(CharacterPowerTrigger.COIN_PICKUP);
        _isCoinNode = false;
        SoundManager.instance.PlaySFX(AudioID.PICK_UP_GOLD);
    }

    /// <summary>
    /// Returns a new list of neighbours, in down, up, left, right order, that are enabled, are
    /// neither start nor end tiles, and appear in neither pickedPath nor comparedList. Unlike
    /// GetNeighbourCount, it leaves roadOptions unchanged.
    /// </summary>
    public List<NodeScript> GetPossibleNeighbours(List<NodeScript> comparedList)
    {
        List<NodeScript> possibilities = new List<NodeScript>();
        if (downNode != null && !myNodeController.pickedPath.Contains(downNode) && downNode.mType != NodeTypes.DISABLED
            && !comparedList.Contains(downNode) && !downNode.IsEndNode() && !downNode.IsStartNode()
            )
        {
            possibilities.Add(downNode);
        }

        if (upNode != null && !myNodeController.pickedPath.Contains(upNode) && upNode.mType != NodeTypes.DISABLED
            && !comparedList.Contains(upNode) && !upNode.IsEndNode() && !upNode.IsStartNode()
            )
        {
            possibilities.Add(upNode);
        }

        if (leftNode != null && !myNodeController.pickedPath.Contains(leftNode) && leftNode.mType != NodeTypes.DISABLED
            && !comparedList.Contains(leftNode) && !leftNode.IsEndNode() && !leftNode.IsStartNode()
            )
        {
            possibilities.Add(leftNode);
        }

        if (rightNode != null && !myNodeController.pickedPath.Contains(rightNode) && rightNode.mType != NodeTypes.DISABLED
            && !comparedList.Contains(rightNode) && !rightNode.IsEndNode() && !rightNode.IsStartNode()
            )
        {
            possibilities.Add(rightNode);
        }

        return possibilities;
    }

    /// <summary>
    /// Fades the sprite alpha over 2 s. A raised tile only has its running sprite tweens stopped.
    /// </summary>
    public void FadeNodeOut()
    {
        _spriteRend.DOKill();
        if (_nodeIsRaised) return;
        _spriteRend.DOFade(0, 2);
    }

    public void FadeNodeIn()
    {
        _spriteRend.DOKill();
        if (_nodeIsRaised) return;
        _spriteRend.DOFade(1, 2);
    }

    /// <summary>
    /// The prefab's CollectableBase must be an ExtraTimerScript, or the cast throws; value is
    /// passed on to SetTimerWith.
    /// </summary>
    public void SetAsExtraTimerNode(int value)
    {
        GameObject obj = Instantiate(timerObjPrefab);
        collectableObj = obj.GetComponent<CollectableBase>();
        ((ExtraTimerScript)collectableObj).SetTimerWith(value);
        obj.transform.SetParent(myNode.transform);
        Vector3 pos = transform.position;
        pos.z = 8;
        obj.transform.position = pos;
        obj.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Places the treasure 0.2 units above the tile's centre, at z 8.
    /// </summary>
    public void SetAsBigTressureNode()
    {
        GameObject obj = Instantiate(bigTressurePrefab);
        collectableObj = obj.GetComponent<CollectableBase>();
        obj.transform.SetParent(myNode.transform);
        Vector3 pos = transform.position;
        pos.z = 8;
        pos.y += 0.2f;
        obj.transform.position = pos;
        obj.transform.localScale = Vector3.one;
    }

    public bool isNextToStart(NodeScript startNode)
    {
        if (upNode == startNode || downNode == startNode || leftNode == startNode || rightNode == startNode)
            return true;
        return false;
    }

    /// <summary>
    /// Shows the tint overlay for 0.1 s as a brief error flash, timed by the Timing coroutine
    /// below.
    /// </summary>
    public void ShowErrorNode()
    {
        tintObj.SetActive(true);
        Timing.RunCoroutine(DelayOff());
    }

    IEnumerator<float> DelayOff()
    {
        yield return Timing.WaitForSeconds(0.1f);
        tintObj.SetActive(false);
    }
}
