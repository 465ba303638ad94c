// Stand-in for Unity's coroutine and Invoke scheduler (the engine cannot be had here): yield instructions and their runner.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done, stopped, failed;
        internal object wait;
        internal int resumeFrame;
        internal float resumeTime;
        internal List<Coroutine> waiters;
    }

    internal static class Coroutines
    {
        sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public MethodInfo method;
            public float due, period;
            public bool cancelled;
        }

        static readonly List<Coroutine> s_All = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (owner.m_Destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            s_All.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
                c.failed = true;
            }
            if (c.stopped)
            {
                return;
            }
            if (!more)
            {
                Finish(c);
                return;
            }
            object y = c.routine.Current;
            c.wait = y;
            c.resumeFrame = Time.frameCount + 1;
            if (y is WaitForSeconds w)
            {
                c.resumeTime = Time.time + w.seconds;
            }
            else if (y is Coroutine n && !n.done)
            {
                if (n.waiters == null)
                {
                    n.waiters = new List<Coroutine>();
                }
                n.waiters.Add(c);
            }
        }

        // A coroutine that waits on another resumes as soon as that one ends normally (not when it is stopped or throws).
        static void Finish(Coroutine c)
        {
            c.done = true;
            s_All.Remove(c);
            if (c.waiters != null && !c.failed)
            {
                foreach (Coroutine p in c.waiters)
                {
                    if (!p.stopped && !p.done && p.wait == c)
                    {
                        Step(p);
                    }
                }
            }
        }

        static bool Ready(Coroutine c)
        {
            if (c.stopped || c.done || Time.frameCount < c.resumeFrame || c.wait is WaitForEndOfFrame)
            {
                return false;
            }
            if (c.wait is WaitForSeconds)
            {
                return Time.time >= c.resumeTime;
            }
            if (c.wait is WWW www)
            {
                return www.isDone;
            }
            if (c.wait is Coroutine n)
            {
                return n.done && (n.waiters == null || !n.waiters.Contains(c));
            }
            return true;
        }

        internal static void RunFrame(bool endOfFrame)
        {
            foreach (Coroutine c in s_All.ToArray())
            {
                if (endOfFrame ? (c.wait is WaitForEndOfFrame && !c.stopped && !c.done) : Ready(c))
                {
                    Step(c);
                }
            }
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in s_All.ToArray())
            {
                if (c.owner == (object)owner && match(c))
                {
                    c.stopped = true;
                    s_All.Remove(c);
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float period)
        {
            MethodInfo m = EngineHost.FindMethod(owner.GetType(), methodName, 0);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            s_Invokes.Add(new InvokeEntry { owner = owner, method = m, due = Time.time + time, period = period });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string methodName)
        {
            foreach (InvokeEntry e in s_Invokes)
            {
                if (e.owner == (object)owner && (methodName == null || e.method.Name == methodName))
                {
                    e.cancelled = true;
                }
            }
            s_Invokes.RemoveAll(e => e.cancelled);
        }

        internal static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (e.cancelled || e.due > Time.time)
                {
                    continue;
                }
                if (e.period > 0f)
                {
                    e.due = Math.Max(e.due + e.period, Time.time);
                }
                else
                {
                    e.cancelled = true;
                }
                if (!e.owner.m_Destroyed)
                {
                    EngineHost.Call(e.owner, e.method);
                }
            }
            s_Invokes.RemoveAll(e => e.cancelled || e.owner.m_Destroyed);
        }
    }
}
