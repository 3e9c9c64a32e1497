/*
 * Moves a ghost across the node grid in horizontal sweeps: each step picks a random open
 * neighbour, favouring the current sideways direction, tweens to it and chains the next step from
 * the tween's completion. A history of visited nodes keeps it from doubling back until it is
 * stuck, when the history is reset. Killing it plays the shared death frames and pools it;
 * RespawnToNode instead flies it to a node with frame animations and then hands off to
 * FadeInAndMove to restart the walk.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using MovementEffects;

public class GhostScript : EnemyScript
{
    public List<Sprite> ghostMovingSpriteList = new List<Sprite>();
    public List<Sprite> respawnSpriteList = new List<Sprite>();

    /// <summary>
    /// Starts false, so a newly created ghost first sweeps right.
    /// </summary>
    bool _movingLeft = false;

    /// <summary>
    /// Nodes chosen since the last reset; grows by one per step and is cleared only when no
    /// candidate remains.
    /// </summary>
    List<NodeScript> _traveledNodes = new List<NodeScript>();

    protected override void MoveEnemy()
    {
		// Set on every step, so the ghost is attackable from its first move on.
		canBeAttacked = true;
        // Snaps any unfinished move to its end so the new tween starts from a whole node.
        transform.DOComplete();

        List<NodeScript> availableNodes = new List<NodeScript>();

        // Direction flips only when the node ahead is missing or disabled, not when it was merely
        // visited.
        if ((curNode.rightNode == null || curNode.rightNode.mType == NodeTypes.DISABLED) && !_movingLeft)
        {
            _movingLeft = true;
        }
        else if ((curNode.leftNode == null || curNode.leftNode.mType == NodeTypes.DISABLED) && _movingLeft)
        {
            _movingLeft = false;
        }

        if (_movingLeft)
        {
            if (curNode.upNode != null && curNode.upNode.mType != NodeTypes.DISABLED)
            {
                if (!_traveledNodes.Contains(curNode.upNode))
                    availableNodes.Add(curNode.upNode);
            }

            if (curNode.downNode != null && curNode.downNode.mType != NodeTypes.DISABLED)
            {
                if (!_traveledNodes.Contains(curNode.downNode))
                    availableNodes.Add(curNode.downNode);
            }

            if (curNode.leftNode != null && curNode.leftNode.mType != NodeTypes.DISABLED)
            {
                if (!_traveledNodes.Contains(curNode.leftNode))
                {
                    // Adding the forward node three times weights it: with up, down and left all
                    // open and unvisited the list holds five entries, so left wins 3 in 5 and up
                    // or down 1 in 5 each. The node behind is never a candidate.
                    availableNodes.Add(curNode.leftNode);
                    availableNodes.Add(curNode.leftNode);
                    availableNodes.Add(curNode.leftNode);
                }
            }
        }
        else
        {
            if (curNode.upNode != null && curNode.upNode.mType != NodeTypes.DISABLED)
            {
                if (!_traveledNodes.Contains(curNode.upNode))
                    availableNodes.Add(curNode.upNode);
            }

            if (curNode.downNode != null && curNode.downNode.mType != NodeTypes.DISABLED)
            {
                if (!_traveledNodes.Contains(curNode.downNode))
                    availableNodes.Add(curNode.downNode);
            }

            if (curNode.rightNode != null && curNode.rightNode.mType != NodeTypes.DISABLED)
            {
                if (!_traveledNodes.Contains(curNode.rightNode))
                {
                    availableNodes.Add(curNode.rightNode);
                    availableNodes.Add(curNode.rightNode);
                    availableNodes.Add(curNode.rightNode);
                }
            }
        }

        // When every candidate was visited, the history is reset to just the current node and the
        // same selection runs again, which lets the ghost revisit nodes.
        if (availableNodes.Count <= 0)
        {
            _traveledNodes.Clear();
            _traveledNodes.Add(curNode);

            if ((curNode.rightNode == null || curNode.rightNode.mType == NodeTypes.DISABLED) && !_movingLeft)
            {
                _movingLeft = true;
            }
            else if ((curNode.leftNode == null || curNode.leftNode.mType == NodeTypes.DISABLED) && _movingLeft)
            {
                _movingLeft = false;
            }

            if (_movingLeft)
            {
                if (curNode.upNode != null && curNode.upNode.mType != NodeTypes.DISABLED)
                {
                    if (!_traveledNodes.Contains(curNode.upNode))
                        availableNodes.Add(curNode.upNode);
                }

                if (curNode.downNode != null && curNode.downNode.mType != NodeTypes.DISABLED)
                {
                    if (!_traveledNodes.Contains(curNode.downNode))
                        availableNodes.Add(curNode.downNode);
                }

                if (curNode.leftNode != null && curNode.leftNode.mType != NodeTypes.DISABLED)
                {
                    if (!_traveledNodes.Contains(curNode.leftNode))
                    {
                        availableNodes.Add(curNode.leftNode);
                        availableNodes.Add(curNode.leftNode);
                        availableNodes.Add(curNode.leftNode);
                    }
                }
            }
            else
            {
                if (curNode.upNode != null && curNode.upNode.mType != NodeTypes.DISABLED)
                {
                    if (!_traveledNodes.Contains(curNode.upNode))
                        availableNodes.Add(curNode.upNode);
                }

                if (curNode.downNode != null && curNode.downNode.mType != NodeTypes.DISABLED)
                {
                    if (!_traveledNodes.Contains(curNode.downNode))
                        availableNodes.Add(curNode.downNode);
                }

                if (curNode.rightNode != null && curNode.rightNode.mType != NodeTypes.DISABLED)
                {
                    if (!_traveledNodes.Contains(curNode.rightNode))
                    {
                        availableNodes.Add(curNode.rightNode);
                        availableNodes.Add(curNode.rightNode);
                        availableNodes.Add(curNode.rightNode);
                    }
                }
            }
        }

        // The int Random.Range excludes its upper bound, so a non-empty list always yields a valid
        // index.
        int randomNumber = Random.Range(0, availableNodes.Count);

        var newNode = availableNodes[randomNumber];

        _traveledNodes.Add(newNode);

        // Facing comes from whichever neighbour link matches the chosen node.
        if (curNode.upNode == newNode)
        {
            PlayAnimation(Direction.UP);
        }
        else if (curNode.downNode == newNode)
        {
            PlayAnimation(Direction.DOWN);
        }
        else if (curNode.leftNode == newNode)
        {
            PlayAnimation(Direction.LEFT);
        }
        else if (curNode.rightNode == newNode)
        {
            PlayAnimation(Direction.RIGHT);
        }

        // OnComplete calls MoveEnemy again, so the ghost keeps walking until its tweens are killed
        // or paused.
        transform.DOMove(newNode.transform.position, TweenData.ghostTweenDuration).SetEase(Ease.Linear).OnComplete(MoveEnemy);

        // curNode changes after the tween starts, so during the move it already names the
        // destination.
        curNode = newNode;
    }

    /// <summary>
    /// canDivide is not used here; the death coroutine ends by pooling the object.
    /// </summary>
    public override void KillEnemy(bool haveSound, bool canDivide)
    {
        if (haveSound)
        {
            SoundManager.instance.PlaySFX(AudioID.SPIRIT_DIE_02);
        }
        Timing.RunCoroutine(PlayDeathAnimation());
    }

    public void RespawnToNode(NodeScript node)
    {
        // Completing the fade at once makes the ghost fully opaque before it flies.
        _spriteRenderer.DOFade(1f, 0.1f);
        _spriteRenderer.DOComplete();

        Timing.RunCoroutine(MoveToNodeAndAppear(node));
    }

    IEnumerator<float> MoveToNodeAndAppear(NodeScript node)
    {
        curNode = node;

        // The fly lasts ghostRespawnFlyDuration per moving frame, while the frames themselves
        // change every 0.05 s, so six frames run for 0.3 s.
        transform.DOMove(curNode.transform.position, TweenData.ghostRespawnFlyDuration * ghostMovingSpriteList.Count);

        for (int i = 0; i < ghostMovingSpriteList.Count; i++)
        {
            yield return Timing.WaitForSeconds(0.05f);
            _spriteRenderer.sprite = ghostMovingSpriteList[i];
        }

        for (int i = 0; i < respawnSpriteList.Count; i++)
        {
            yield return Timing.WaitForSeconds(0.05f);

            _spriteRenderer.sprite = respawnSpriteList[i];
        }

        // The sprite is already opaque, so this mainly starts the walk, first waiting for the
        // tutorial if it is blocking.
        FadeInAndMove();
    }
}
