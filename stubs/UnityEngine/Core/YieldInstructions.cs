// Stand-in for UnityEngine's coroutine and yield types (Unity engine, not served by any registry):
// Coroutine, YieldInstruction, CustomYieldInstruction, WaitForSeconds(Realtime), WaitForEndOfFrame,
// WaitForFixedUpdate, WaitUntil, WaitWhile, AsyncOperation. The player loop resumes them.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal readonly string m_MethodName;
        internal readonly List<IEnumerator> m_Stack = new List<IEnumerator>();
        internal List<Coroutine> m_Waiters;
        internal CoroutineWait m_Wait;
        internal object m_WaitTarget;
        internal int m_ResumeFrame;
        internal double m_WakeTime;
        internal int m_LastPass;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner;
            m_Root = routine;
            m_MethodName = methodName;
            m_Stack.Add(routine);
        }

        internal void Stop()
        {
            Coroutines.Finish(this);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private double m_WaitUntil = -1;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0)
                    m_WaitUntil = Time.s_Unscaled + waitTime;
                // Unlike Unity, which keeps waiting while the clock reads anything below the
                // deadline, this ends the wait once the clock is within 1e-6 of it. A wait of 2
                // begun at 10 therefore already ends at a reading of 11.9999995 rather than at 12.
                if (Time.s_Unscaled + 1e-6 < m_WaitUntil)
                    return true;
                m_WaitUntil = -1;
                return false;
            }
        }

        public override void Reset() { m_WaitUntil = -1; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }

        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }

        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        private bool m_IsDone;
        private float m_Progress;
        private Action<AsyncOperation> m_Completed;

        public virtual bool isDone { get { return m_IsDone; } }

        public virtual float progress { get { return m_IsDone ? 1f : m_Progress; } }

        public bool allowSceneActivation { get; set; } = true;

        public int priority { get; set; }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_IsDone)
                    value(this);
                else
                    m_Completed += value;
            }
            remove { m_Completed -= value; }
        }

        internal void SetProgress(float value) { m_Progress = value; }

        // Marks the operation done and calls the completed handlers once.
        internal void Complete()
        {
            if (m_IsDone)
                return;
            m_IsDone = true;
            m_Progress = 1f;
            Action<AsyncOperation> handlers = m_Completed;
            m_Completed = null;
            if (handlers != null)
            {
                try { handlers(this); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
