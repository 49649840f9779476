// Stand-in for the Unity engine's coroutine and Invoke scheduler (Unity engine, not served by any registry):
// resumes coroutines at the right phase of the frame, and calls Invoke/InvokeRepeating methods when due.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal enum CoroutineWait
    {
        NextFrame,
        EndOfFrame,
        FixedUpdate,
        Coroutine
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (owner.m_Destroyed || (object)owner.m_GameObject == null || !owner.m_GameObject.m_ActiveInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!", owner);
                return null;
            }
            Coroutine co = new Coroutine(owner, routine, methodName);
            owner.m_Coroutines.Add(co);
            s_All.Add(co);
            Advance(co);
            return co;
        }

        private static bool OwnerAlive(Coroutine co)
        {
            MonoBehaviour owner = co.m_Owner;
            return !owner.m_Destroyed && owner.m_GameObject.m_ActiveInHierarchy;
        }

        // Runs the coroutine until its next yield (or its end).
        internal static void Advance(Coroutine co)
        {
            while (co.m_Stack.Count > 0)
            {
                if (co.m_Done)
                    return;
                IEnumerator top = co.m_Stack[co.m_Stack.Count - 1];
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, co.m_Owner);
                    Finish(co);
                    return;
                }
                if (co.m_Done)
                    return;
                if (!moved)
                {
                    co.m_Stack.RemoveAt(co.m_Stack.Count - 1);
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    co.m_Stack.Add(nested);
                    continue;
                }
                SetWait(co, yielded);
                return;
            }
            Finish(co);
        }

        private static void SetWait(Coroutine co, object yielded)
        {
            int frame = Time.s_FrameCount;
            co.m_WaitTarget = null;
            co.m_WakeTime = double.NegativeInfinity;
            co.m_Wait = CoroutineWait.NextFrame;
            // Every wait except end of frame is held until the next frame. A coroutine that yields
            // WaitForFixedUpdate is therefore resumed by at most one fixed step per frame, and
            // never in the frame where it yielded. Unity resumes it after the next fixed step, and
            // one frame can run several.
            co.m_ResumeFrame = frame + 1;
            if (yielded is WaitForSeconds wait)
                co.m_WakeTime = Time.s_Time + wait.m_Seconds;
            else if (yielded is WaitForEndOfFrame)
            {
                co.m_Wait = CoroutineWait.EndOfFrame;
                co.m_ResumeFrame = Engine.s_InFrame && !Engine.s_PastEndOfFrame ? frame : frame + 1;
            }
            else if (yielded is WaitForFixedUpdate)
                co.m_Wait = CoroutineWait.FixedUpdate;
            else if (yielded is Coroutine other)
            {
                if (!other.m_Done && !ReferenceEquals(other, co))
                {
                    co.m_Wait = CoroutineWait.Coroutine;
                    co.m_WaitTarget = other;
                    // Here any number of coroutines can wait on the same coroutine. Unity allows
                    // only one and logs "Another coroutine is already waiting for this coroutine!"
                    // for any further one.
                    if (other.m_Waiters == null)
                        other.m_Waiters = new List<Coroutine>();
                    other.m_Waiters.Add(co);
                }
            }
            else if (yielded is AsyncOperation)
                co.m_WaitTarget = yielded;
        }

        // Resumes every coroutine that waits for this phase of the frame and is due.
        internal static void Resume(CoroutineWait phase)
        {
            Coroutine[] snapshot = s_All.ToArray();
            int frame = Time.s_FrameCount;
            foreach (Coroutine co in snapshot)
            {
                if (co.m_Done || co.m_Wait != phase || frame < co.m_ResumeFrame)
                    continue;
                if (Time.s_Time + 1e-6 < co.m_WakeTime)
                    continue;
                if (co.m_WaitTarget is AsyncOperation op && !op.isDone)
                    continue;
                if (!OwnerAlive(co))
                {
                    Finish(co);
                    continue;
                }
                Advance(co);
            }
            s_All.RemoveAll(c => c.m_Done);
        }

        private static void MarkDone(Coroutine co)
        {
            co.m_Done = true;
            co.m_Stack.Clear();
            if (co.m_WaitTarget is Coroutine target && target.m_Waiters != null)
                target.m_Waiters.Remove(co);
            co.m_WaitTarget = null;
        }

        // Coroutines that waited for this one go on.
        private static void WakeWaiters(Coroutine co)
        {
            List<Coroutine> waiters = co.m_Waiters;
            co.m_Waiters = null;
            if (waiters == null)
                return;
            foreach (Coroutine w in waiters)
            {
                if (w.m_Done || !ReferenceEquals(w.m_WaitTarget, co))
                    continue;
                w.m_WaitTarget = null;
                if (OwnerAlive(w))
                    Advance(w);
                else
                    Finish(w);
            }
        }

        internal static void Finish(Coroutine co)
        {
            if (co.m_Done)
                return;
            MarkDone(co);
            co.m_Owner.m_Coroutines.Remove(co);
            WakeWaiters(co);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            if (owner.m_Coroutines.Count == 0)
                return;
            Coroutine[] list = owner.m_Coroutines.ToArray();
            owner.m_Coroutines.Clear();
            foreach (Coroutine co in list)
                if (!co.m_Done)
                    MarkDone(co);
            foreach (Coroutine co in list)
                WakeWaiters(co);
        }

        internal static void Clear()
        {
            foreach (Coroutine co in s_All)
                MarkDone(co);
            s_All.Clear();
        }
    }

    internal static class Invokes
    {
        private sealed class Entry
        {
            public MonoBehaviour Target;
            public string Method;
            public double Due;
            public float Rate;
            public long Order;
            public bool Cancelled;
        }

        private static readonly List<Entry> s_Entries = new List<Entry>();
        private static long s_Order;

        internal static void Add(MonoBehaviour target, string method, float time, float repeatRate)
        {
            s_Entries.Add(new Entry
            {
                Target = target,
                Method = method,
                Due = Time.s_Time + Math.Max(0f, time),
                Rate = repeatRate,
                Order = ++s_Order
            });
        }

        internal static void Cancel(MonoBehaviour target, string method)
        {
            foreach (Entry e in s_Entries)
                if (ReferenceEquals(e.Target, target) && (method == null || e.Method == method))
                    e.Cancelled = true;
        }

        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            foreach (Entry e in s_Entries)
                if (!e.Cancelled && ReferenceEquals(e.Target, target) && (method == null || e.Method == method))
                    return true;
            return false;
        }

        // Calls each due method once this frame, earliest first.
        internal static void Run()
        {
            List<Entry> due = s_Entries.FindAll(e => !e.Cancelled && e.Due <= Time.s_Time + 1e-6);
            due.Sort((a, b) => a.Due != b.Due ? a.Due.CompareTo(b.Due) : a.Order.CompareTo(b.Order));
            foreach (Entry e in due)
            {
                if (e.Cancelled)
                    continue;
                if (e.Target.m_Destroyed)
                {
                    e.Cancelled = true;
                    continue;
                }
                if (e.Rate >= 0f)
                    e.Due = Math.Max(e.Due + e.Rate, Time.s_Time + (e.Rate > 0f ? 0.0 : 1e-5));
                else
                    e.Cancelled = true;
                MethodInfo m = ScriptInfo.FindMethod(e.Target.GetType(), e.Method, 0);
                if (m == null)
                    Debug.LogError("Trying to Invoke method: " + e.Target.GetType().Name + "." + e.Method + " couldn't be called.");
                else
                    Engine.Call(e.Target, m);
            }
            s_Entries.RemoveAll(e => e.Cancelled);
        }

        internal static void Clear()
        {
            s_Entries.Clear();
        }
    }
}
