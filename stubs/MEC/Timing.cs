// Stand-in for More Effective Coroutines 1.x (MovementEffects): IEnumerator<float> coroutines run
// by a Timing component from its own Update, so they pause while its object is inactive and die
// with it. A coroutine yields the local time at which it wants to run again (WaitForSeconds), or
// any value already reached (0, WaitForOneFrame) for the next frame. The enumerator is the handle.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
    /// <summary>Where MEC runs a coroutine; here every segment runs in Update.</summary>
    public enum Segment
    {
        Update, FixedUpdate, LateUpdate, SlowUpdate
    }

    public class Timing : MonoBehaviour
    {
        /// <summary>Yielded to run again on the next frame.</summary>
        public const float WaitForOneFrame = float.NegativeInfinity;

        // Absorbs float rounding, so that WaitForSeconds(1) resumes on the 60th frame, not the 61st.
        const double Tolerance = 0.001;

        static Timing instance;
        static Timing made;
        static Timing running;
        static readonly List<Timing> hosts = new List<Timing>();

        readonly List<Routine> routines = new List<Routine>();
        double localTime;
        bool listed;

        sealed class Routine
        {
            public IEnumerator<float> Body;
            public string Tag;
            public double ResumeAt;
            public int LastFrame;
            public bool Dead;
        }

        static Timing()
        {
            Engine.Cleared += Forget;
        }

        /// <summary>
        /// The instance the static calls use. When it is unset or destroyed, the one made here
        /// before is used if it still lives; otherwise a new one is made on a kept object.
        /// </summary>
        public static Timing Instance
        {
            get
            {
                Timing current = Current;
                if (current == null)
                {
                    GameObject host = new GameObject("Movement Effects");
                    DontDestroyOnLoad(host);
                    made = host.AddComponent<Timing>();
                    current = made;
                }
                instance = current;
                return current;
            }
            set { instance = value; }
        }

        static Timing Current
        {
            get
            {
                if (instance != null)
                {
                    return instance;
                }
                return made != null ? made : null;
            }
        }

        static void Forget()
        {
            instance = null;
            made = null;
            running = null;
            hosts.Clear();
        }

        public static IEnumerator<float> RunCoroutine(IEnumerator<float> coroutine)
        {
            return Instance.RunCoroutineOnInstance(coroutine, Segment.Update, null);
        }

        public static IEnumerator<float> RunCoroutine(IEnumerator<float> coroutine, string tag)
        {
            return Instance.RunCoroutineOnInstance(coroutine, Segment.Update, tag);
        }

        public IEnumerator<float> RunCoroutineOnInstance(IEnumerator<float> coroutine, string tag)
        {
            return RunCoroutineOnInstance(coroutine, Segment.Update, tag);
        }

        public IEnumerator<float> RunCoroutineOnInstance(IEnumerator<float> coroutine, Segment timing)
        {
            return RunCoroutineOnInstance(coroutine, timing, null);
        }

        /// <summary>Runs the first step at once; the next steps run from the next frame on.</summary>
        public IEnumerator<float> RunCoroutineOnInstance(IEnumerator<float> coroutine, Segment timing, string tag)
        {
            if (coroutine == null)
            {
                return null;
            }
            if (!listed)
            {
                listed = true;
                hosts.Add(this);
            }
            Routine routine = new Routine { Body = coroutine, Tag = tag };
            routines.Add(routine);
            Step(routine);
            return coroutine;
        }

        public static int KillCoroutines(string tag)
        {
            Timing current = Current;
            return current == null ? 0 : current.KillCoroutinesOnInstance(tag);
        }

        /// <summary>Kills the coroutine with this handle on whichever live instance runs it.</summary>
        public static int KillCoroutines(IEnumerator<float> coroutine)
        {
            if (coroutine == null)
            {
                return 0;
            }
            hosts.RemoveAll(t => t == null);
            int killed = 0;
            foreach (Timing host in hosts.ToArray())
            {
                killed += host.Kill(r => r.Body == coroutine);
            }
            return killed;
        }

        public int KillCoroutinesOnInstance(string tag)
        {
            return tag == null ? 0 : Kill(r => r.Tag == tag);
        }

        public void KillAllCoroutinesOnInstance()
        {
            Kill(r => true);
        }

        /// <summary>
        /// The local time waitTime seconds from now, on the instance whose coroutine is running
        /// this call, or on Instance outside a coroutine.
        /// </summary>
        public static float WaitForSeconds(float waitTime)
        {
            Timing clock = running != null ? running : Instance;
            return clock.WaitForSecondsOnInstance(waitTime);
        }

        public float WaitForSecondsOnInstance(float waitTime)
        {
            return (float)(localTime + waitTime);
        }

        int Kill(Predicate<Routine> match)
        {
            int killed = 0;
            foreach (Routine routine in routines)
            {
                if (!routine.Dead && match(routine))
                {
                    routine.Dead = true;
                    killed++;
                }
            }
            routines.RemoveAll(r => r.Dead);
            return killed;
        }

        void Step(Routine routine)
        {
            Timing outer = running;
            running = this;
            bool alive;
            try
            {
                alive = routine.Body.MoveNext();
            }
            catch (Exception e)
            {
                alive = false;
                Debug.LogException(e);
            }
            finally
            {
                running = outer;
            }
            routine.LastFrame = Time.frameCount;
            if (!alive || routine.Dead)
            {
                routine.Dead = true;
                routines.Remove(routine);
                return;
            }
            float next = routine.Body.Current;
            routine.ResumeAt = float.IsNaN(next) ? double.NegativeInfinity : next;
        }

        private void Update()
        {
            localTime += Time.deltaTime;
            int frame = Time.frameCount;
            foreach (Routine routine in routines.ToArray())
            {
                if (!routine.Dead && routine.LastFrame != frame && localTime + Tolerance >= routine.ResumeAt)
                {
                    Step(routine);
                }
            }
        }
    }
}
