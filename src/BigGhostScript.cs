/*
 * Walks a large ghost across a grid of NodeScript cells one neighbour per step, sweeping left or
 * right and turning back at the ends of a row. MoveEnemy picks the next cell and tweens to it, and
 * it is also that tween's completion callback, so each finished step starts the next. A history of
 * entered cells keeps the ghost off cells it has already visited until no other move remains.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using MovementEffects;

public class BigGhostScript : EnemyScript {

    /// <summary>
    /// Starts false, so the ghost first heads right; it flips only when the neighbour ahead on that
    /// side is missing or DISABLED.
    /// </summary>
    bool _movingLeft;

    /// <summary>
    /// Cells entered since the last reset; any candidate already in it is skipped.
    /// </summary>
    List<NodeScript> _traveledNodes = new List<NodeScript>();

    protected override void MoveEnemy()
    {
        canBeAttacked = true;
        transform.DOComplete();

        List<NodeScript> possibleNodes = new List<NodeScript>();

        //Check If it's at the extremities and has to redirect
        if ((curNode.rightNode == null || curNode.rightNode.mType == NodeTypes.DISABLED) && _movingLeft == false) _movingLeft = true;
        else if ((curNode.leftNode == null || curNode.leftNode.mType == NodeTypes.DISABLED) && _movingLeft == true) _movingLeft = false;


        //First Try To Find The New Node Not In The Direction We Are Going To First
        if (_movingLeft)
        {
            // Up and down go in once and the forward cell three times. So with up and left open,
            // the list is [up, left, left, left] and left wins 3 of 4 draws.
            if (curNode.upNode != null && curNode.upNode.mType != NodeTypes.DISABLED && !_traveledNodes.Contains(curNode.upNode)) possibleNodes.Add(curNode.upNode);
            if (curNode.downNode != null && curNode.downNode.mType != NodeTypes.DISABLED && !_traveledNodes.Contains(curNode.downNode)) possibleNodes.Add(curNode.downNode);
            if (curNode.leftNode != null && curNode.leftNode.mType != NodeTypes.DISABLED && !_traveledNodes.Contains(curNode.leftNode)) { possibleNodes.Add(curNode.leftNode); possibleNodes.Add(curNode.leftNode); possibleNodes.Add(curNode.leftNode); }
        }
        else
        {
            if (curNode.upNode != null && curNode.upNode.mType != NodeTypes.DISABLED && !_traveledNodes.Contains(curNode.upNode)) possibleNodes.Add(curNode.upNode);
            if (curNode.downNode != null && curNode.downNode.mType != NodeTypes.DISABLED && !_traveledNodes.Contains(curNode.downNode)) possibleNodes.Add(curNode.downNode);
            if (curNode.rightNode != null && curNode.rightNode.mType != NodeTypes.DISABLED && !_traveledNodes.Contains(curNode.rightNode)) { possibleNodes.Add(curNode.rightNode); possibleNodes.Add(curNode.rightNode); possibleNodes.Add(curNode.rightNode); }
        }

        // Stuck: the history is reset to hold only the current cell. The heading check and the
        // search then run again with all neighbours eligible.
        if (possibleNodes.Count <= 0)
        {
            _traveledNodes.Clear();
            _traveledNodes.Add(curNode);

            //Check If it's at the extremities and has to redirect
            if ((curNode.rightNode == null || curNode.rightNode.mType == NodeTypes.DISABLED) && _movingLeft == false) _movingLeft = true;
            else if ((curNode.leftNode == null || curNode.leftNode.mType == NodeTypes.DISABLED) && _movingLeft == true) _movingLeft = false;


            //First Try To Find The New Node Not In The Direction We Are Going To First
            if (_movingLeft)
            {
                if (curNode.upNode != null && curNode.upNode.mType != NodeTypes.DISABLED && !_traveledNodes.Contains(curNode.upNode)) possibleNodes.Add(curNode.upNode);
                if (curNode.downNode != null && curNode.downNode.mType != NodeTypes.DISABLED && !_traveledNodes.Contains(curNode.downNode)) possibleNodes.Add(curNode.downNode);
                if (curNode.leftNode != null && curNode.leftNode.mType != NodeTypes.DISABLED && !_traveledNodes.Contains(curNode.leftNode)) { possibleNodes.Add(curNode.leftNode); possibleNodes.Add(curNode.leftNode); possibleNodes.Add(curNode.leftNode); }
            }
            else
            {
                if (curNode.upNode != null && curNode.upNode.mType != NodeTypes.DISABLED && !_traveledNodes.Contains(curNode.upNode)) possibleNodes.Add(curNode.upNode);
                if (curNode.downNode != null && curNode.downNode.mType != NodeTypes.DISABLED && !_traveledNodes.Contains(curNode.downNode)) possibleNodes.Add(curNode.downNode);
                if (curNode.rightNode != null && curNode.rightNode.mType != NodeTypes.DISABLED && !_traveledNodes.Contains(curNode.rightNode)) { possibleNodes.Add(curNode.rightNode); possibleNodes.Add(curNode.rightNode); possibleNodes.Add(curNode.rightNode); }
            }
        }

        // The int overload of Random.Range excludes the upper bound, so every entry is equally
        // likely.
        int randIndex = UnityEngine.Random.Range(0, possibleNodes.Count);

        NodeScript newNode = possibleNodes[randIndex];

        _traveledNodes.Add(newNode);

        // Reads curNode's neighbours, so this must run before curNode is moved on below.
        if (curNode.upNode == newNode)
            PlayAnimation(Direction.UP);
        else if (curNode.downNode == newNode)
            PlayAnimation(Direction.DOWN);
        else if (curNode.leftNode == newNode)
            PlayAnimation(Direction.LEFT);
        else if (curNode.rightNode == newNode)
            PlayAnimation(Direction.RIGHT);

        // The completion callback calls MoveEnemy again, which keeps the ghost walking at one step
        // per ghostTweenDuration.
        transform.DOMove(newNode.transform.position, TweenData.ghostTweenDuration).SetEase(Ease.Linear).OnComplete(MoveEnemy);

        // Set as soon as the tween starts, so the next call reads the neighbours of the cell just
        // reached.
        curNode = newNode;
    }

    public override void KillEnemy(bool haveSound, bool canDivide)
    {
        if (haveSound)
            SoundManager.instance.PlaySFX(AudioID.SPIRIT_DIE_02);

        // Asks NodeManager to spawn more ghosts at this spot before the death animation runs.
        if (canDivide)
            NodeManager.instance.SpawnMoreGhost(transform.position);

        Timing.RunCoroutine(PlayDeathAnimation());
    }
}
