// Stand-in for DOTween: the settings (ease, loops, target, delay, OnComplete), the sequence builders
// (Append, Join, AppendCallback, InsertCallback) and the controls (Complete, Pause, Restart,
// PlayForward). Like DOTween, a null or killed tween is ignored.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null)
            {
                t.ease = ease;
            }
            return t;
        }

        /// <summary>The overshoot applies to the Back eases.</summary>
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            if (t != null)
            {
                t.ease = ease;
                t.overshoot = overshoot;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onComplete = action;
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            return SetLoops(t, loops, LoopType.Restart);
        }

        /// <summary>-1 (any negative) and int.MaxValue loop forever; 0 plays once.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null)
            {
                t.loops = loops < 0 ? -1 : (loops == 0 ? 1 : loops);
                t.loopType = loopType;
            }
            return t;
        }

        /// <summary>The target that DOTween.Kill and DOKill find the tween by.</summary>
        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t != null)
            {
                t.target = target;
            }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null)
            {
                t.delay = delay;
            }
            return t;
        }

        /// <summary>Adds the tween at the end; it then runs only as part of this sequence.</summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null && t != null)
            {
                s.Add(s.Duration, t, null);
            }
            return s;
        }

        /// <summary>Adds the tween at the start time of the item appended or joined last.</summary>
        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s != null && t != null)
            {
                s.Add(s.LastStart, t, null);
            }
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null && callback != null)
            {
                s.Add(s.Duration, null, callback);
            }
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            if (s != null && callback != null)
            {
                s.Add(atPosition, null, callback, true);
            }
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static void Complete(this Tween t)
        {
            Complete(t, false);
        }

        /// <summary>
        /// Jumps to the end and kills the tween. OnComplete always runs; withCallbacks also runs the
        /// sequence's own callbacks and nested tweens' OnComplete not yet reached, once each. An
        /// infinite loop stops at the end of its current loop, without callbacks.
        /// </summary>
        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (t == null || t.killed || t.sequenced)
            {
                return;
            }
            if (t.Infinite)
            {
                t.EnsureStarted();
                t.Advance(t.loopIndex, t.Duration, false, false);
                t.Kill();
                return;
            }
            bool wasComplete = t.complete;
            t.elapsed = t.FullDuration;
            t.GotoTime(t.elapsed, withCallbacks);
            if (!withCallbacks && !wasComplete && !t.killed)
            {
                Tween.Fire(t.onComplete);
            }
            t.Kill();
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null)
            {
                t.playing = false;
            }
            return t;
        }

        /// <summary>Back to the start values and playing from the beginning.</summary>
        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1)
        {
            if (t == null || t.killed || t.sequenced)
            {
                return;
            }
            if (changeDelayTo >= 0)
            {
                t.delay = changeDelayTo;
            }
            t.Rewind();
            t.elapsed = includeDelay ? 0 : t.delay;
            t.playing = true;
        }

        public static void PlayForward(this Tween t)
        {
            if (t != null && !t.killed)
            {
                t.playing = true;
            }
        }
    }
}
