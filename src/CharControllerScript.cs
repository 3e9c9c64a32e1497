/*
 * Animates the player sprite. Walk frames for each facing and the death frames are copied from
 * CharacterManager, and the current set is cycled by one tagged coroutine on this object's own MEC
 * Timing. ReAllign turns the character from the node it leaves toward the node it heads for. Each
 * switch kills the running coroutine before starting the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using MovementEffects;

public class CharControllerScript : MonoBehaviour {

    public SpriteRenderer _renderer;

    List<Sprite> leftViewSpriteList = new List<Sprite>();
    List<Sprite> rightViewSpriteList = new List<Sprite>();
    List<Sprite> downViewSpriteList = new List<Sprite>();
    List<Sprite> upViewSpriteList = new List<Sprite>();
    List<Sprite> deathSpriteList = new List<Sprite>();

    /// <summary>
    /// TOTAL at start, so the first PlayAnimation(UP) from Start is not skipped as a repeat.
    /// </summary>
    Direction _curDirection = Direction.TOTAL;

    Timing myTiming;

    private void Awake()
    {
        myTiming = gameObject.AddComponent<Timing>();

        leftViewSpriteList.AddRange(CharacterManager.instance.GetLeftViewSpriteList());
        rightViewSpriteList.AddRange(CharacterManager.instance.GetRightViewSpriteList());
        downViewSpriteList.AddRange(CharacterManager.instance.GetMainCharSpriteList());
        upViewSpriteList.AddRange(CharacterManager.instance.GetUpViewSpriteList());

        deathSpriteList.AddRange(CharacterManager.instance.GetMainCharDeathSpriteList());
    }

    private void Start()
    {
        PlayAnimation(Direction.UP);
    }

    void PlayAnimation(Direction dir)
    {
        // A repeated facing returns early, so the running loop keeps its frame instead of
        // restarting at frame 0.
        if (_curDirection == dir)
            return;

        _curDirection = dir;

        myTiming.KillCoroutinesOnInstance("SpriteRoutine");
        myTiming.RunCoroutineOnInstance(_PlaySpriteAnimation(dir), "SpriteRoutine");
    }

    IEnumerator<float> _PlaySpriteAnimation(Direction dir)
    {
        List<Sprite> spriteToUse = new List<Sprite>();
        switch (dir)
        {
            case Direction.DOWN: spriteToUse = downViewSpriteList; break;
            case Direction.LEFT: spriteToUse = leftViewSpriteList; break;
            case Direction.RIGHT: spriteToUse = rightViewSpriteList; break;
            case Direction.UP: spriteToUse = upViewSpriteList; break;
            default: spriteToUse = downViewSpriteList; break;
        }

        int count = 0;
        int maxCount = spriteToUse.Count;

        // Runs until the next switch kills it and wraps to frame 0 after the last frame; 4 frames
        // at 0.08 s each cycle every 0.32 s.
        while (true)
        {
            _renderer.sprite = spriteToUse[count];

            count += 1;

            if (count >= maxCount)
                count = 0;

            yield return myTiming.WaitForSecondsOnInstance(0.08f);
        }
    }

    public void ReAllign(NodeScript headedTo, NodeScript fromNode)
    {
        // If headedTo is not a neighbour of fromNode, the facing stays as it was.
        if (fromNode.downNode == headedTo)
            PlayAnimation(Direction.DOWN);
        else if (fromNode.rightNode == headedTo)
            PlayAnimation(Direction.RIGHT);
        else if (fromNode.leftNode == headedTo)
            PlayAnimation(Direction.LEFT);
        else if (fromNode.upNode == headedTo)
            PlayAnimation(Direction.UP);
    }

    public void LookForward()
    {
        PlayAnimation(Direction.UP);
    }

    public void PlayDeath()
    {
        // With DEATH set, any later walking direction counts as a change and restarts its frames.
        _curDirection = Direction.DEATH;

        myTiming.KillCoroutinesOnInstance("SpriteRoutine");
        myTiming.RunCoroutineOnInstance(_PlayDeathSpriteAnimation(), "SpriteRoutine");
    }

    public void ResetPos()
    {
        // Completing first ends the death drop, so that tween cannot move the renderer after the
        // reset.
        _renderer.transform.DOComplete();

        Vector3 startPos = Vector3.zero;
        startPos.y = 0.4f;

        _renderer.transform.localPosition = startPos;
    }

    /// <summary>
    /// Needs four death frames. It holds 0.4 s, then 0.08 s on each of the next two, then plays the
    /// sound, shows the last frame and drops to local y -15 over 0.5 s. It does not loop, so the
    /// last frame stays.
    /// </summary>
    IEnumerator<float> _PlayDeathSpriteAnimation()
    {
        _renderer.sprite = deathSpriteList[0];
        yield return myTiming.WaitForSecondsOnInstance(0.4f);
        _renderer.sprite = deathSpriteList[1];
        yield return myTiming.WaitForSecondsOnInstance(0.08f);
        _renderer.sprite = deathSpriteList[2];
        yield return myTiming.WaitForSecondsOnInstance(0.08f);

        SoundManager.instance.PlaySFX(AudioID.GAME_OVER_01);

        _renderer.sprite = deathSpriteList[3];
        _renderer.transform.DOLocalMoveY(-15, 0.5f);
    }
}
