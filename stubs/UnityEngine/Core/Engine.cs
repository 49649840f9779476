// Stand-in for the Unity engine's native side (Unity engine, not served by any registry): finds the script
// methods by name, runs the lifecycle (Awake/OnEnable/Start/Update/OnGUI/OnDisable/OnDestroy), destroys objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    // The lifecycle methods a script type declares, found by name like Unity does (any visibility, base classes too).
    internal sealed class ScriptInfo
    {
        private static readonly Dictionary<Type, ScriptInfo> s_Cache = new Dictionary<Type, ScriptInfo>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

        public readonly MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnGUI, OnDisable, OnDestroy;
        public readonly bool HasLoop;

        private ScriptInfo(Type type)
        {
            Awake = FindMethod(type, "Awake", 0);
            OnEnable = FindMethod(type, "OnEnable", 0);
            Start = FindMethod(type, "Start", 0);
            Update = FindMethod(type, "Update", 0);
            LateUpdate = FindMethod(type, "LateUpdate", 0);
            FixedUpdate = FindMethod(type, "FixedUpdate", 0);
            OnGUI = typeof(MonoBehaviour).IsAssignableFrom(type) ? FindMethod(type, "OnGUI", 0) : null;
            OnDisable = FindMethod(type, "OnDisable", 0);
            OnDestroy = FindMethod(type, "OnDestroy", 0);
            HasLoop = Update != null || LateUpdate != null || FixedUpdate != null || OnGUI != null;
        }

        public static ScriptInfo Get(Type type)
        {
            lock (s_Cache)
            {
                ScriptInfo info;
                if (!s_Cache.TryGetValue(type, out info))
                {
                    info = new ScriptInfo(type);
                    s_Cache[type] = info;
                }
                return info;
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            lock (s_Methods)
            {
                MethodInfo found;
                if (s_Methods.TryGetValue((type, name, parameterCount), out found))
                    return found;
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; t != null && found == null && t != typeof(object); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(flags))
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameterCount)
                        {
                            found = m;
                            break;
                        }
                s_Methods[(type, name, parameterCount)] = found;
                return found;
            }
        }
    }

    internal static class Engine
    {
        internal static readonly List<Component> s_Scripted = new List<Component>();
        internal static readonly List<Component> s_PendingStart = new List<Component>();
        internal static readonly List<ScriptableObject> s_ScriptableObjects = new List<ScriptableObject>();
        private static readonly List<KeyValuePair<Object, double>> s_PendingDestroy = new List<KeyValuePair<Object, double>>();
        internal static bool s_InFrame;
        internal static bool s_PastEndOfFrame;

        // Calls a script method; an exception is logged and the loop goes on, as in Unity.
        internal static object Call(Object target, MethodInfo method, params object[] args)
        {
            try
            {
                return method.Invoke(target, args != null && args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
                return null;
            }
        }

        // ---- components ----

        internal static void Register(Component c)
        {
            c.m_Script = ScriptInfo.Get(c.GetType());
            if (c.m_Script.HasLoop)
                s_Scripted.Add(c);
        }

        internal static void OnComponentAdded(Component c)
        {
            Register(c);
            if (c.m_GameObject.m_ActiveInHierarchy)
                UpdateEnabledState(c);
        }

        // Brings a component's Awake/OnEnable/OnDisable calls in line with its GameObject and enabled state.
        internal static void UpdateEnabledState(Component c)
        {
            GameObject go = c.m_GameObject;
            if (c.m_Destroyed || (object)go == null || go.m_Destroyed || go.m_BeingDestroyed)
                return;
            ScriptInfo s = c.m_Script ?? (c.m_Script = ScriptInfo.Get(c.GetType()));
            if (go.m_ActiveInHierarchy && !c.m_Awoken)
            {
                c.m_Awoken = true;
                if (s.Awake != null)
                    Call(c, s.Awake);
                if (c.m_Destroyed || go.m_BeingDestroyed)
                    return;
            }
            bool want = go.m_ActiveInHierarchy && c.IsEnabledSelf;
            if (want && !c.m_EnabledCalled)
            {
                c.m_EnabledCalled = true;
                if (s.OnEnable != null)
                    Call(c, s.OnEnable);
                if (!c.m_Started && !c.m_StartQueued)
                {
                    if (s.Start == null)
                        c.m_Started = true;
                    else
                    {
                        c.m_StartQueued = true;
                        s_PendingStart.Add(c);
                    }
                }
            }
            else if (!want && c.m_EnabledCalled)
            {
                c.m_EnabledCalled = false;
                if (s.OnDisable != null)
                    Call(c, s.OnDisable);
            }
        }

        // Recomputes activeInHierarchy for a GameObject and its children, calling Awake/OnEnable/OnDisable.
        internal static void RefreshActive(GameObject go, bool parentActive)
        {
            if (go.m_Destroyed || go.m_BeingDestroyed)
                return;
            bool now = go.m_ActiveSelf && parentActive;
            if (now == go.m_ActiveInHierarchy)
                return;
            go.m_ActiveInHierarchy = now;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!now && c is MonoBehaviour mb)
                    Coroutines.StopAll(mb);
                UpdateEnabledState(c);
            }
            Transform t = go.m_Transform;
            foreach (Transform child in t.m_Children.ToArray())
                if (ReferenceEquals(child.m_Parent, t))
                    RefreshActive(child.m_GameObject, go.m_ActiveInHierarchy);
        }

        // ---- the frame's phases ----

        internal static void RunPendingStarts()
        {
            for (int i = 0; i < s_PendingStart.Count; i++)
            {
                Component c = s_PendingStart[i];
                c.m_StartQueued = false;
                if (c.m_Destroyed || c.m_Started || !c.m_EnabledCalled)
                    continue;
                c.m_Started = true;
                object result = Call(c, c.m_Script.Start);
                if (result is IEnumerator routine && c is MonoBehaviour mb && !mb.m_Destroyed)
                    mb.StartCoroutine(routine);
            }
            s_PendingStart.Clear();
        }

        internal enum Loop { Update, LateUpdate, FixedUpdate, OnGUI }

        internal static void RunLoop(Loop loop)
        {
            Component[] snapshot = s_Scripted.ToArray();
            foreach (Component c in snapshot)
            {
                if (c.m_Destroyed || !c.m_Started || !c.m_EnabledCalled)
                    continue;
                MethodInfo m = loop == Loop.Update ? c.m_Script.Update : loop == Loop.LateUpdate ? c.m_Script.LateUpdate : loop == Loop.OnGUI ? c.m_Script.OnGUI : c.m_Script.FixedUpdate;
                if (m != null)
                    Call(c, m);
            }
        }

        internal static void Compact()
        {
            s_Scripted.RemoveAll(c => c.m_Destroyed);
            s_ScriptableObjects.RemoveAll(s => s.m_Destroyed);
        }

        // ---- destroying ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            double due = delay > 0f ? Time.s_Time + delay : double.NegativeInfinity;
            s_PendingDestroy.Add(new KeyValuePair<Object, double>(obj, due));
        }

        internal static void ProcessDestroys()
        {
            for (int pass = 0; pass < 100 && s_PendingDestroy.Count > 0; pass++)
            {
                List<Object> due = new List<Object>();
                for (int i = s_PendingDestroy.Count - 1; i >= 0; i--)
                    if (s_PendingDestroy[i].Value <= Time.s_Time + 1e-6)
                    {
                        due.Insert(0, s_PendingDestroy[i].Key);
                        s_PendingDestroy.RemoveAt(i);
                    }
                if (due.Count == 0)
                    break;
                foreach (Object obj in due)
                    DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
                return;
            if (obj is GameObject go)
                DestroyGameObject(go);
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c)
                DestroyComponent(c);
            else if (obj is ScriptableObject so)
            {
                ScriptInfo s = ScriptInfo.Get(so.GetType());
                so.m_Destroyed = true;
                if (so.m_EnabledCalled && s.OnDisable != null)
                    Call(so, s.OnDisable);
                so.m_EnabledCalled = false;
                if (s.OnDestroy != null)
                    Call(so, s.OnDestroy);
            }
            else
                obj.m_Destroyed = true;
        }

        private static void CollectTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.m_Transform.m_Children)
                CollectTree(child.m_GameObject, list);
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go.m_BeingDestroyed)
                return;
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject g in tree)
                g.m_BeingDestroyed = true;
            foreach (GameObject g in tree)
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                        Coroutines.StopAll(mb);
                    if (c.m_EnabledCalled)
                    {
                        c.m_EnabledCalled = false;
                        if (c.m_Script.OnDisable != null)
                            Call(c, c.m_Script.OnDisable);
                    }
                }
            foreach (GameObject g in tree)
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (c.m_Awoken && c.m_Script != null && c.m_Script.OnDestroy != null)
                        Call(c, c.m_Script.OnDestroy);
                    if (c is MonoBehaviour mb)
                    {
                        Coroutines.StopAll(mb);
                        Invokes.Cancel(mb, null);
                    }
                }
            Transform t = go.m_Transform;
            if ((object)t.m_Parent != null)
                t.m_Parent.m_Children.Remove(t);
            else
                SceneManager.RemoveRoot(go);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_Components)
                    c.m_Destroyed = true;
                g.m_Destroyed = true;
                g.m_ActiveInHierarchy = false;
            }
        }

        private static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null)
                Coroutines.StopAll(mb);
            if (c.m_EnabledCalled)
            {
                c.m_EnabledCalled = false;
                if (c.m_Script != null && c.m_Script.OnDisable != null)
                    Call(c, c.m_Script.OnDisable);
            }
            if (c.m_Awoken && c.m_Script != null && c.m_Script.OnDestroy != null)
                Call(c, c.m_Script.OnDestroy);
            if ((object)mb != null)
            {
                Coroutines.StopAll(mb);
                Invokes.Cancel(mb, null);
            }
            c.m_Destroyed = true;
            if ((object)c.m_GameObject != null)
                c.m_GameObject.m_Components.Remove(c);
        }

        // Destroys everything at once (Player.Reset).
        internal static void DestroyAll()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                List<GameObject> roots = SceneManager.AllRoots();
                if (roots.Count == 0)
                    break;
                foreach (GameObject root in roots)
                    if (!root.m_Destroyed)
                        DestroyNow(root);
            }
            foreach (ScriptableObject so in s_ScriptableObjects.ToArray())
                DestroyNow(so);
            s_Scripted.Clear();
            s_PendingStart.Clear();
            s_PendingDestroy.Clear();
            s_ScriptableObjects.Clear();
        }

        // ---- finding ----

        // Every GameObject of the loaded scenes (and DontDestroyOnLoad), depth first, in hierarchy order.
        internal static List<GameObject> AllGameObjects(bool includeInactive)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in SceneManager.AllRoots())
                Collect(root, includeInactive, list);
            return list;
        }

        private static void Collect(GameObject go, bool includeInactive, List<GameObject> list)
        {
            if (go.m_Destroyed || (!includeInactive && !go.m_ActiveInHierarchy))
                return;
            list.Add(go);
            foreach (Transform child in go.m_Transform.m_Children)
                Collect(child.m_GameObject, includeInactive, list);
        }

        internal static List<Object> FindObjects(Type type, bool firstOnly)
        {
            List<Object> found = new List<Object>();
            if (type == null)
                return found;
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type.IsInterface)
            {
                foreach (GameObject go in AllGameObjects(false))
                {
                    if (type.IsInstanceOfType(go))
                        found.Add(go);
                    foreach (Component c in go.m_Components)
                        if (!c.m_Destroyed && type.IsInstanceOfType(c))
                            found.Add(c);
                    if (firstOnly && found.Count > 0)
                        return found;
                }
            }
            if (type == typeof(Object) || typeof(ScriptableObject).IsAssignableFrom(type) || type.IsInterface)
                foreach (ScriptableObject so in s_ScriptableObjects)
                    if (!so.m_Destroyed && type.IsInstanceOfType(so))
                        found.Add(so);
            return found;
        }
    }
}
