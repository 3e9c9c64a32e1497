/*
 * Shared tween helpers that jump a UI element in world or anchored space, optionally running a
 * callback at the end, and that space elements evenly around x = 0.
 */
using DG.Tweening;
using System;
using UnityEngine;

public static class UIHelper
{
    public static float durationModifier = 0.8f;

    public static void JumpUIButton(Transform tForm)
    {
        // Completing first makes the jump start from the rest position instead of mid-jump.
        tForm.DOComplete();
        tForm.DOJump(tForm.transform.position,TweenData.uiJumpForce, 1, TweenData.uiJumpDuration);
    }

    public static void JumpUIButtonWithComplete(Transform tForm, Action fCallback)
    {
        tForm.DOComplete();
        tForm.DOJump(tForm.transform.position, TweenData.uiJumpForce, 1, TweenData.uiJumpDuration).OnComplete(() => { fCallback.Invoke(); });
    }

    public static void JumpUIButton(RectTransform tForm)
    {
        tForm.DOComplete();
        tForm.DOJumpAnchorPos(tForm.anchoredPosition, 60, 1, 0.2f);
    }

    public static void JumpUIButtonWithComplete(RectTransform tForm, Action fCallback)
    {
        tForm.DOComplete();
        tForm.DOJumpAnchorPos(tForm.anchoredPosition, 60, 1, 0.2f).OnComplete(() => { fCallback.Invoke(); });
    }

    /// <summary>
    /// Centres the first visibleCount entries on x = 0 with xGap spacing, also setting their y and
    /// z to 0; later entries keep their positions.
    /// </summary>
    public static void AlignSpritesHorizontally(RectTransform[] transforms, int visibleCount, float xGap)
    {
        // Integer halving plus the even-count half-gap centres the row: with gap 100, three items
        // land at -100, 0 and 100, and four at -150, -50, 50 and 150.
        float startPoint = (visibleCount / 2) * -xGap;
        Vector3 localPosition = Vector3.zero;

        float oddEvenFactor = 0;

        if(visibleCount %2 == 0)
        {
            //divide by 2
            oddEvenFactor = xGap * 0.5f;
        }
        for (int i = 0; i < transforms.Length; i++)
        {
            if(i < visibleCount)
            {
                localPosition.x = startPoint + (xGap*i) + oddEvenFactor;
                transforms[i].localPosition = localPosition;
            }
        }
    }
}
