// Stand-in for DOTween: the DOTween entry point and the tween manager. The manager steps every
// top-level tween once a frame on Engine.LateTick (a tween made during a frame first moves on the
// next update), kills those whose target was destroyed, auto-kills completed ones, and drops
// everything when the engine is reset. A tween that throws is logged and killed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence(null);
        }

        /// <summary>Kills the top-level tweens of this target, completing them first if asked.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            List<Tween> found = TweenManager.ByTarget(targetOrId);
            foreach (Tween t in found)
            {
                if (complete)
                {
                    t.Complete();
                }
                t.Kill();
            }
            return found.Count;
        }
    }

    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            Engine.LateTick += Update;
            Engine.Cleared += KillAll;
        }

        internal static void Add(Tween t)
        {
            tweens.Add(t);
        }

        /// <summary>Live top-level tweens whose target is this very object.</summary>
        internal static List<Tween> ByTarget(object target)
        {
            List<Tween> found = new List<Tween>();
            if (target == null)
            {
                return found;
            }
            foreach (Tween t in tweens)
            {
                if (!t.killed && !t.sequenced && ReferenceEquals(t.target, target))
                {
                    found.Add(t);
                }
            }
            return found;
        }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed || t.sequenced)
                {
                    continue;
                }
                if (t.TargetGone)
                {
                    t.Kill();
                    continue;
                }
                if (!t.playing)
                {
                    continue;
                }
                try
                {
                    t.elapsed += dt;
                    t.GotoTime(t.elapsed, true);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    t.Kill();
                }
                if (t.complete)
                {
                    t.Kill();
                }
            }
            tweens.RemoveAll(delegate(Tween t) { return t.killed || t.sequenced; });
        }

        static void KillAll()
        {
            foreach (Tween t in tweens)
            {
                t.Kill();
            }
            tweens.Clear();
        }
    }
}
