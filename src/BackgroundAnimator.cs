/*
 * Loads the base background sprite on start and, two frames later, gives thirteen rock transforms
 * endless yoyo tweens. Each rock drifts a small fixed offset left or right from where it stands at
 * that moment, then back, with its own base duration scaled by durationModifier, so the rocks move
 * out of step. Every tween uses the one easing type set on the component.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using MovementEffects;

public class BackgroundAnimator : MonoBehaviour
{
    public Transform leftRock_1;
    public Transform leftRock_2;
    public Transform leftRock_3;
    public Transform leftRock_4;
    public Transform leftRock_5;
    public Transform leftRock_6;
    public Transform leftRock_7;

    public Transform rightRock_1;
    public Transform rightRock_2;
    public Transform rightRock_4;
    public Transform rightRock_5;
    public Transform rightRock_6;
    public Transform rightRock_7;

    public SpriteRenderer m_BgSpriteRenderer;

    public Ease easeType;
    /// <summary>
    /// Multiplies every base duration, so larger values slow all rocks evenly; for example, 1.5
    /// turns leftRock_1's 6.1 seconds into 9.15 seconds for each one-way pass.
    /// </summary>
    public float durationModifier;

    // Use this for initialization
    void Start()
    {
        // The coroutine's first statement is a yield, so the sprite below is assigned in this same
        // Start call, before any rock tween starts.
        Timing.RunCoroutine(DelayBackGroundMove());

        m_BgSpriteRenderer.sprite = Resources.Load<Sprite>("Background/bg_base");
    }

    IEnumerator<float> DelayBackGroundMove()
    {
        // Rock positions are read only after these two single-frame waits, so any change to a
        // rock's position during those frames becomes its tween's start point.
        yield return Timing.WaitForOneFrame;

        yield return Timing.WaitForOneFrame;

        // The target is the current position plus the offset, and SetLoops(-1, Yoyo) plays to it
        // and back forever; here leftRock_1 swings one unit left over 6.1 × durationModifier
        // seconds each way.
        leftRock_1.DOMove(leftRock_1.transform.position + Vector3.left, 6.1f * durationModifier).SetLoops(-1, LoopType.Yoyo).SetEase(easeType);
        leftRock_2.DOMove(leftRock_2.transform.position + Vector3.right * 0.5f, 7.3f * durationModifier).SetLoops(-1, LoopType.Yoyo).SetEase(easeType);
        leftRock_3.DOMove(leftRock_3.transform.position + Vector3.right * 0.5f, 7.2f * durationModifier).SetLoops(-1, LoopType.Yoyo).SetEase(easeType);
        leftRock_4.DOMove(leftRock_4.transform.position + Vector3.left * 0.4f, 8.1f * durationModifier).SetLoops(-1, LoopType.Yoyo).SetEase(easeType);
        leftRock_5.DOMove(leftRock_5.transform.position + Vector3.right * 0.2f, 8f * durationModifier).SetLoops(-1, LoopType.Yoyo).SetEase(easeType);
        leftRock_6.DOMove(leftRock_6.transform.position + Vector3.right * 0.1f, 9f * durationModifier).SetLoops(-1, LoopType.Yoyo).SetEase(easeType);
        leftRock_7.DOMove(leftRock_7.transform.position + Vector3.left * 0.1f, 9.1f * durationModifier).SetLoops(-1, LoopType.Yoyo).SetEase(easeType);

        rightRock_1.DOMove(rightRock_1.transform.position + Vector3.left * 0.8f, 6.2f * durationModifier).SetLoops(-1, LoopType.Yoyo).SetEase(easeType);
        rightRock_2.DOMove(rightRock_2.transform.position + Vector3.left * 0.7f, 7.1f * durationModifier).SetLoops(-1, LoopType.Yoyo).SetEase(easeType);
        rightRock_4.DOMove(rightRock_4.transform.position + Vector3.right * 0.4f, 7.3f * durationModifier).SetLoops(-1, LoopType.Yoyo).SetEase(easeType);
        rightRock_5.DOMove(rightRock_5.transform.position + Vector3.left * 0.4f, 8.2f * durationModifier).SetLoops(-1, LoopType.Yoyo).SetEase(easeType);
        rightRock_6.DOMove(rightRock_6.transform.position + Vector3.right * 0.3f, 9.1f * durationModifier).SetLoops(-1, LoopType.Yoyo).SetEase(easeType);
        rightRock_7.DOMove(rightRock_7.transform.position + Vector3.left * 0.2f, 9f * durationModifier).SetLoops(-1, LoopType.Yoyo).SetEase(easeType);

    }

}
