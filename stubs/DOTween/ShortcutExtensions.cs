// Stand-in for DOTween: the shortcuts that make tweens on Unity objects (Transform, Camera,
// RectTransform, Image, SpriteRenderer), each with its object as target, and the control of the
// top-level tweens of a target (DOKill, DOComplete, DOTogglePause). Start values are read when a
// tween starts playing. Snapping and shake randomness are ignored.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// These three act only on tweens whose target is this very component. DOTween's Kill,
        /// Complete and TogglePause also act on tweens whose id is the given object.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            int count = 0;
            foreach (Tween t in TweenManager.ByTarget(target))
            {
                t.Complete(withCallbacks);
                count++;
            }
            return count;
        }

        public static int DOTogglePause(this Component target)
        {
            int count = 0;
            foreach (Tween t in TweenManager.ByTarget(target))
            {
                t.playing = !t.playing;
                count++;
            }
            return count;
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(target, duration, delegate { start = target.position; },
                delegate(float e) { target.position = Values.Lerp(start, endValue, e); });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float start = 0f;
            return new Tweener(target, duration, delegate { start = target.localPosition.y; }, delegate(float e)
            {
                Vector3 p = target.localPosition;
                p.y = Values.Lerp(start, endValue, e);
                target.localPosition = p;
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(target, duration, delegate { start = target.localScale; },
                delegate(float e) { target.localScale = Values.Lerp(start, endValue, e); });
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration, delegate { start = target.localScale.x; }, delegate(float e)
            {
                Vector3 s = target.localScale;
                s.x = Values.Lerp(start, endValue, e);
                target.localScale = s;
            });
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration, delegate { start = target.localScale.y; }, delegate(float e)
            {
                Vector3 s = target.localScale;
                s.y = Values.Lerp(start, endValue, e);
                target.localScale = s;
            });
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = Vector3.zero, end = endValue;
            return new Tweener(target, duration,
                delegate { start = target.eulerAngles; end = Values.RotateTo(start, endValue, mode); },
                delegate(float e) { target.rotation = Quaternion.Euler(Values.Lerp(start, end, e)); });
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = Vector3.zero, end = endValue;
            return new Tweener(target, duration,
                delegate { start = target.localEulerAngles; end = Values.RotateTo(start, endValue, mode); },
                delegate(float e) { target.localRotation = Quaternion.Euler(Values.Lerp(start, end, e)); });
        }

        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Values.Jump(target, delegate { return target.position; }, delegate(Vector3 v) { target.position = v; },
                endValue, jumpPower, numJumps, duration);
        }

        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Values.Jump(target, delegate { return target.localPosition; }, delegate(Vector3 v) { target.localPosition = v; },
                endValue, jumpPower, numJumps, duration);
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(target, duration, delegate { start = target.localScale; },
                delegate(float e) { target.localScale = start + punch * Values.Punch(e, vibrato, elasticity); });
        }

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(target, duration, delegate { start = target.localEulerAngles; },
                delegate(float e) { target.localRotation = Quaternion.Euler(start + punch * Values.Punch(e, vibrato, elasticity)); });
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10,
                                              float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            return Values.Shake(target, delegate { return target.localPosition; }, delegate(Vector3 v) { target.localPosition = v; },
                duration, strength, vibrato, fadeOut);
        }

        public static Tweener DOShakePosition(this Camera target, float duration, float strength = 3, int vibrato = 10,
                                              float randomness = 90, bool fadeOut = true)
        {
            return Values.Shake(target, delegate { return target.transform.localPosition; },
                delegate(Vector3 v) { target.transform.localPosition = v; }, duration, strength, vibrato, fadeOut);
        }
    }

    public static class ShortcutExtensions43
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration, delegate { start = target.color.a; },
                delegate(float e) { target.color.a = Values.Lerp(start, endValue, e); });
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            Color start = Color.white;
            return new Tweener(target, duration, delegate { start = target.color; },
                delegate(float e) { target.color = Values.Lerp(start, endValue, e); });
        }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(target, duration, delegate { start = target.anchoredPosition; },
                delegate(float e) { target.anchoredPosition = Values.Lerp(start, endValue, e); });
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            float start = 0f;
            return new Tweener(target, duration, delegate { start = target.anchoredPosition.x; }, delegate(float e)
            {
                Vector2 p = target.anchoredPosition;
                p.x = Values.Lerp(start, endValue, e);
                target.anchoredPosition = p;
            });
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            float start = 0f;
            return new Tweener(target, duration, delegate { start = target.anchoredPosition.y; }, delegate(float e)
            {
                Vector2 p = target.anchoredPosition;
                p.y = Values.Lerp(start, endValue, e);
                target.anchoredPosition = p;
            });
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(target, duration, delegate { start = target.sizeDelta; },
                delegate(float e) { target.sizeDelta = Values.Lerp(start, endValue, e); });
        }

        public static Sequence DOJumpAnchorPos(this RectTransform target, Vector2 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Values.Jump(target, delegate { return target.anchoredPosition; },
                delegate(Vector3 v) { target.anchoredPosition = v; }, endValue, jumpPower, numJumps, duration);
        }

        public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, float strength = 100, int vibrato = 10,
                                               float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            return Values.Shake(target, delegate { return target.anchoredPosition; },
                delegate(Vector3 v) { target.anchoredPosition = v; }, duration, strength, vibrato, fadeOut);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration, delegate { start = target.color.a; },
                delegate(float e) { target.color.a = Values.Lerp(start, endValue, e); });
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            Color start = Color.white;
            return new Tweener(target, duration, delegate { start = target.color; },
                delegate(float e) { target.color = Values.Lerp(start, endValue, e); });
        }
    }

    /// <summary>Interpolation and the curves of jump, punch and shake.</summary>
    internal static class Values
    {
        /// <summary>Unclamped, so Back eases overshoot; exactly b at 1.</summary>
        internal static float Lerp(float a, float b, float t)
        {
            return t == 1f ? b : a + (b - a) * t;
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
        }

        internal static Color Lerp(Color a, Color b, float t)
        {
            return new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t));
        }

        /// <summary>Fast mode turns each axis the shortest way, at most half a turn.</summary>
        internal static Vector3 RotateTo(Vector3 start, Vector3 end, RotateMode mode)
        {
            // Any mode other than Fast takes the end angles as absolute and lerps straight to
            // them. In DOTween, WorldAxisAdd and LocalAxisAdd instead add the given rotation to
            // the current one, about world or local axes.
            if (mode != RotateMode.Fast)
            {
                return end;
            }
            return new Vector3(start.x + Shortest(end.x - start.x), start.y + Shortest(end.y - start.y),
                               start.z + Shortest(end.z - start.z));
        }

        static float Shortest(float delta)
        {
            float d = delta - 360f * (float)Math.Floor((delta + 180f) / 360f);
            return d;
        }

        /// <summary>A decaying wave that ends at 0; the swings back are scaled by elasticity.</summary>
        internal static float Punch(float t, int vibrato, float elasticity)
        {
            if (t >= 1f || t <= 0f)
            {
                return 0f;
            }
            // vibrato here counts half-waves over the whole tween whatever its length, and
            // elasticity is used as given. DOTween scales the number of oscillations by duration,
            // as vibrato times duration with at least two, and clamps elasticity to 0..1.
            float w = (float)Math.Sin(t * Math.Max(vibrato, 1) * Math.PI) * (1f - t);
            return w < 0f ? w * elasticity : w;
        }

        /// <summary>Moves to end linearly plus numJumps parabolic hops of jumpPower height.</summary>
        internal static Sequence Jump(Component target, Func<Vector3> get, Action<Vector3> set, Vector3 end,
                                      float power, int numJumps, float duration)
        {
            Vector3 start = Vector3.zero;
            int n = Math.Max(numJumps, 1);
            Tweener move = new Tweener(target, duration, delegate { start = get(); }, delegate(float e)
            {
                float f = e >= 1f ? 0f : e * n - (float)Math.Floor(e * n);
                set(Lerp(start, end, e) + Vector3.up * (power * 4f * f * (1f - f)));
            });
            move.ease = Ease.Linear;
            Sequence s = new Sequence(target);
            s.Add(0, move, null);
            return s;
        }

        /// <summary>Jumps to a new random offset vibrato times over a loop; back to start at the end.</summary>
        internal static Tweener Shake(Component target, Func<Vector3> get, Action<Vector3> set, float duration,
                                      float strength, int vibrato, bool fadeOut)
        {
            Vector3 start = Vector3.zero, offset = Vector3.zero;
            int segment = -1;
            Tweener t = new Tweener(target, duration, delegate { start = get(); }, delegate(float e)
            {
                if (e >= 1f)
                {
                    segment = -1;
                    set(start);
                    return;
                }
                // vibrato here is the number of random offsets over the whole tween, so a 0.5
                // second shake with vibrato 10 makes 10 jumps. DOTween uses vibrato times
                // duration, at least two, which gives about 5.
                int now = (int)(e * Math.Max(vibrato, 1));
                if (now != segment)
                {
                    segment = now;
                    float angle = UnityEngine.Random.Range(0f, 2f * Mathf.PI);
                    float size = strength * (fadeOut ? 1f - e : 1f);
                    offset = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f) * size;
                }
                set(start + offset);
            });
            t.ease = Ease.Linear;
            return t;
        }
    }
}
