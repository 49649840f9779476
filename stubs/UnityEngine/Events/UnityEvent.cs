// Stand-in for UnityEngine.Events.UnityEventBase, UnityEvent and UnityEvent<T0> (Unity engine, not served by
// any registry): the calls set in a prefab ("m_PersistentCalls": [{"m_Target": path, "m_MethodName": name}], with
// "m_Mode" 3, 5 or 6 and "m_Arguments" {"m_IntArgument", "m_StringArgument", "m_BoolArgument"} for a set argument),
// then the runtime listeners in the order they were added. Listeners added while the event is being invoked
// are called from the next Invoke, as in Unity.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        [Serializable]
        internal class PersistentCall
        {
            public Object m_Target;
            public string m_MethodName;
            public int m_Mode;
            public ArgumentCache m_Arguments = new ArgumentCache();
        }

        [Serializable]
        internal class ArgumentCache
        {
            public int m_IntArgument;
            public string m_StringArgument;
            public bool m_BoolArgument;
        }

        private readonly List<Delegate> m_Listeners = new List<Delegate>();

        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        // Each persistent call: the target's public method of that name (taking the event's argument or none);
        // a GameObject target means its first component that has one.
        internal void InvokePersistent(params object[] args)
        {
            object[] eventArgs = args;
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                // Unity's PersistentListenerMode: Int 3, String 5, Bool 6 call with the argument set in the prefab.
                args = call.m_Mode == 3 ? new object[] { call.m_Arguments.m_IntArgument }
                    : call.m_Mode == 5 ? new object[] { call.m_Arguments.m_StringArgument }
                    : call.m_Mode == 6 ? new object[] { call.m_Arguments.m_BoolArgument } : eventArgs;
                Object target = call.m_Target;
                if (!target)
                    continue;
                Component[] candidates = target is GameObject go ? go.GetComponents<Component>() : new[] { (Component)target };
                foreach (Component c in candidates)
                {
                    MethodInfo m = c.GetType().GetMethod(call.m_MethodName, BindingFlags.Public | BindingFlags.Instance, null, Array.ConvertAll(args, a => a?.GetType() ?? typeof(object)), null)
                        ?? c.GetType().GetMethod(call.m_MethodName, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
                    if (m == null)
                        continue;
                    m.Invoke(c, m.GetParameters().Length == 0 ? null : args);
                    break;
                }
            }
        }

        public void RemoveAllListeners()
        {
            m_Listeners.Clear();
        }

        internal void AddDelegate(Delegate listener)
        {
            if (listener != null)
                m_Listeners.Add(listener);
        }

        internal void RemoveDelegate(Delegate listener)
        {
            m_Listeners.Remove(listener);
        }

        internal Delegate[] Snapshot()
        {
            return m_Listeners.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveDelegate(call);
        }

        public void Invoke()
        {
            InvokePersistent();
            foreach (Delegate d in Snapshot())
                ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddDelegate(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (Delegate d in Snapshot())
                ((UnityAction<T0>)d)(arg0);
        }
    }
}
