// Stand-in for DOTween: the tween types. A Tween has a clock (delay, then loops of one duration);
// a Tweener sets one value along an ease; a Sequence places tweens and callbacks on a timeline of
// its own, which its ease warps.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>Unset (the default of a field) falls back to OutQuad, as do unknown values.</summary>
    public enum Ease
    {
        Unset,
        Linear,
        OutSine,
        OutQuad,
        InOutCubic,
        InExpo,
        OutExpo,
        InBack,
        OutBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    /// <summary>Fast turns the shortest way; FastBeyond360 goes to the given angles as they are.</summary>
    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }

    public abstract class Tween
    {
        internal const double Eps = 1e-5;

        internal object target;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease;
        internal float overshoot = 1.70158f;
        internal TweenCallback onComplete;

        internal bool killed;
        internal bool playing = true;
        internal bool sequenced;    // owned by a Sequence: only its parent moves it
        internal bool started;      // start values captured
        internal bool complete;
        internal int loopIndex;     // loops finished so far
        internal double loopPos;    // time within the current loop
        internal double elapsed;    // clock of a top-level tween, delay included

        internal Tween(object target, Ease ease)
        {
            this.target = target;
            this.ease = ease;
            TweenManager.Add(this);
        }

        /// <summary>-1 and int.MaxValue loop forever.</summary>
        internal bool Infinite
        {
            get { return loops < 0 || loops == int.MaxValue; }
        }

        internal abstract double Duration { get; }

        internal double FullDuration
        {
            get { return delay + Duration * (Infinite ? 1 : loops); }
        }

        /// <summary>True once the target is a destroyed Unity object.</summary>
        internal bool TargetGone
        {
            get
            {
                UnityEngine.Object o = target as UnityEngine.Object;
                return !ReferenceEquals(o, null) && o == null;
            }
        }

        internal void EnsureStarted()
        {
            if (!started)
            {
                started = true;
                Startup();
            }
        }

        /// <summary>Goes to a time on this tween's own clock (delay included) and renders there.</summary>
        internal void GotoTime(double time, bool callbacks)
        {
            double active = time - delay;
            if (active < -Eps && !started)
            {
                return;
            }
            EnsureStarted();
            active = Math.Max(active, 0);
            double d = Duration;
            double n = d > 0 ? Math.Floor((active + Eps) / d) : double.MaxValue;
            if (!Infinite && n >= loops)
            {
                Advance(loops - 1, d, true, callbacks);
            }
            else if (d <= 0)
            {
                Advance(0, 0, false, callbacks);
            }
            else
            {
                int loop = n > int.MaxValue - 1 ? int.MaxValue - 1 : (int)n;
                Advance(loop, Math.Max(0, active - n * d), false, callbacks);
            }
        }

        /// <summary>Fraction of the current loop, mirrored on the way back of a yoyo.</summary>
        internal double LoopFraction(int loop, double pos)
        {
            double d = Duration;
            double f = d > 0 ? Math.Min(Math.Max(pos / d, 0), 1) : 1;
            return loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - f : f;
        }

        internal void Finish(bool finished, bool callbacks)
        {
            if (finished && !complete)
            {
                complete = true;
                if (callbacks)
                {
                    Fire(onComplete);
                }
            }
            else if (!finished)
            {
                complete = false;
            }
        }

        internal virtual void Startup()
        {
        }

        internal abstract void Advance(int loop, double pos, bool finished, bool callbacks);

        /// <summary>Back to the start values of its first loop, without callbacks.</summary>
        internal abstract void Rewind();

        internal virtual void Kill()
        {
            killed = true;
            playing = false;
        }

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }

        internal static float Evaluate(Ease ease, float t, float s)
        {
            if (t <= 0f)
            {
                return 0f;
            }
            if (t >= 1f)
            {
                return 1f;
            }
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutCubic:
                    return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(2f - 2f * t, 3) / 2f;
                case Ease.InExpo:
                    return (float)Math.Pow(2, 10f * t - 10f);
                case Ease.OutExpo:
                    return 1f - (float)Math.Pow(2, -10f * t);
                case Ease.InBack:
                    return (s + 1f) * t * t * t - s * t * t;
                case Ease.OutBack:
                    float u = t - 1f;
                    return 1f + (s + 1f) * u * u * u + s * u * u;
                default:
                    return t * (2f - t);
            }
        }
    }

    /// <summary>Sets one value: startup captures the start, apply sets the value at an eased fraction.</summary>
    public class Tweener : Tween
    {
        readonly float duration;
        readonly Action startup;
        readonly Action<float> apply;

        internal Tweener(object target, float duration, Action startup, Action<float> apply)
            : base(target, Ease.OutQuad)
        {
            this.duration = Math.Max(duration, 0f);
            this.startup = startup;
            this.apply = apply;
        }

        internal override double Duration
        {
            get { return duration; }
        }

        internal override void Startup()
        {
            if (!TargetGone)
            {
                startup();
            }
        }

        internal override void Advance(int loop, double pos, bool finished, bool callbacks)
        {
            loopIndex = loop;
            loopPos = pos;
            Render();
            Finish(finished, callbacks);
        }

        internal override void Rewind()
        {
            if (started)
            {
                loopIndex = 0;
                loopPos = 0;
                complete = false;
                Render();
            }
        }

        void Render()
        {
            if (TargetGone)
            {
                return;
            }
            float e = Evaluate(ease, (float)LoopFraction(loopIndex, loopPos), overshoot);
            if (loopType == LoopType.Incremental)
            {
                e += loopIndex;
            }
            apply(e);
        }
    }

    /// <summary>
    /// Items sit on a timeline sorted by start time. Moving from the last rendered (eased) position
    /// to the next renders each tween whose span was crossed, in time order (in reverse order when
    /// going back), and fires each callback crossed. Restart loops rewind the children first.
    /// Sequences are Linear unless SetEase is called; Incremental loops act as Restart.
    /// </summary>
    public class Sequence : Tween
    {
        struct Item
        {
            public double time;
            public Tween tween;
            public TweenCallback callback;
        }

        readonly List<Item> items = new List<Item>();
        double lastStart;           // where Join puts a tween
        double lastEased = -1;      // timeline position last rendered; -1 is before the start
        int moves;                  // bumped by every move, so a callback that moves us ends the older move

        internal Sequence(object target) : base(target, Ease.Linear)
        {
        }

        internal override double Duration
        {
            get
            {
                double d = 0;
                foreach (Item it in items)
                {
                    d = Math.Max(d, it.time + (it.tween != null ? it.tween.FullDuration : 0));
                }
                return d;
            }
        }

        /// <summary>Places an item; an insert (not an append or join) leaves where Join goes.</summary>
        internal void Add(double time, Tween tween, TweenCallback callback, bool insert = false)
        {
            if (tween != null)
            {
                if (tween.killed || tween.sequenced || tween == this)
                {
                    return;
                }
                tween.sequenced = true;
                if (tween.Infinite)
                {
                    tween.loops = 1;
                }
            }
            int i = items.Count;
            while (i > 0 && items[i - 1].time > time)
            {
                i--;
            }
            Item item = new Item();
            item.time = time;
            item.tween = tween;
            item.callback = callback;
            items.Insert(i, item);
            if (!insert)
            {
                lastStart = time;
            }
        }

        internal double LastStart
        {
            get { return lastStart; }
        }

        internal override void Advance(int loop, double pos, bool finished, bool callbacks)
        {
            if (loop < loopIndex)
            {
                Rewind();
            }
            int move = ++moves;
            while (loopIndex < loop)
            {
                if (!RenderTo(Eased(loopIndex, Duration), callbacks, move))
                {
                    return;
                }
                loopIndex++;
                if (loopType != LoopType.Yoyo)
                {
                    RewindItems();
                    lastEased = -1;
                }
            }
            loopPos = pos;
            if (RenderTo(Eased(loop, pos), callbacks, move))
            {
                Finish(finished, callbacks);
            }
        }

        double Eased(int loop, double pos)
        {
            double f = LoopFraction(loop, pos);
            return Duration * Math.Min(Math.Max(Evaluate(ease, (float)f, overshoot), 0f), 1f);
        }

        bool RenderTo(double to, bool callbacks, int move)
        {
            double from = lastEased;
            bool forward = to >= from;
            Item[] list = items.ToArray();
            for (int k = 0; k < list.Length; k++)
            {
                Item it = list[forward ? k : list.Length - 1 - k];
                if (it.tween != null)
                {
                    double end = it.time + it.tween.FullDuration;
                    bool crossed = forward ? to >= it.time && from <= end
                                           : it.tween.started && from >= it.time && to <= end;
                    if (crossed)
                    {
                        it.tween.GotoTime(Math.Max(0, Math.Min(to, end) - it.time), callbacks);
                    }
                }
                else if (callbacks && (forward ? it.time > from && it.time <= to : it.time >= to && it.time < from))
                {
                    Fire(it.callback);
                }
                if (killed || moves != move)
                {
                    return false;
                }
            }
            lastEased = to;
            return true;
        }

        void RewindItems()
        {
            for (int k = items.Count - 1; k >= 0; k--)
            {
                if (items[k].tween != null)
                {
                    items[k].tween.Rewind();
                }
            }
        }

        internal override void Rewind()
        {
            if (started)
            {
                moves++;
                RewindItems();
                loopIndex = 0;
                loopPos = 0;
                lastEased = -1;
                complete = false;
            }
        }

        internal override void Kill()
        {
            base.Kill();
            foreach (Item it in items)
            {
                if (it.tween != null)
                {
                    it.tween.Kill();
                }
            }
        }
    }
}
