// Stand-in for UnityEngine.GameObject (Unity engine, not served by any registry): holds components and a
// Transform, can be switched on and off (calling OnEnable/OnDisable), and can be found by name or tag.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_ActiveInHierarchy;
        internal bool m_BeingDestroyed;
        internal SceneData m_Scene;
        private string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            Init(name, null);
        }

        public GameObject(string name, params Type[] components)
        {
            Init(name, components);
        }

        // A bare object for the cloner: no transform, not in any scene yet.
        internal GameObject(string name, bool bare)
        {
            this.name = name;
        }

        private void Init(string name, Type[] components)
        {
            this.name = name;
            bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
            AttachTransform(rect ? new RectTransform() : new Transform());
            m_ActiveInHierarchy = true;
            SceneManager.AddRoot(this, null);
            if (components != null)
                foreach (Type type in components)
                    if (type != typeof(Transform) && type != typeof(RectTransform))
                        AddComponent(type);
        }

        internal void AttachTransform(Transform t)
        {
            t.m_GameObject = this;
            m_Transform = t;
            m_Components.Insert(0, t);
        }

        public Transform transform { get { return m_Transform; } }

        public GameObject gameObject { get { return this; } }

        /// <summary>
        /// Any int is stored here, unlike Unity, which accepts only layers 0 to 31 and logs an
        /// error for any other value.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get { return m_Tag; }
            // Any string is accepted and null or empty becomes "Untagged", unlike Unity, which
            // rejects a tag that is not defined in the project's tag list.
            set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        /// <summary>
        /// A plain string comparison, so an undefined tag just gives false, where Unity logs an
        /// error for it.
        /// </summary>
        public bool CompareTag(string tag) { return m_Tag == tag; }

        public Scene scene
        {
            get
            {
                GameObject root = m_Transform != null ? m_Transform.root.gameObject : this;
                return new Scene(root.m_Scene);
            }
        }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy { get { return m_ActiveInHierarchy; } }

        public void SetActive(bool value)
        {
            // Called on a destroyed GameObject this does nothing, while Unity throws a
            // MissingReferenceException.
            if (m_ActiveSelf == value || m_Destroyed)
                return;
            m_ActiveSelf = value;
            Transform parent = m_Transform.m_Parent;
            Engine.RefreshActive(this, (object)parent == null || parent.m_GameObject.m_ActiveInHierarchy);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            // Unity throws MissingReferenceException here rather than InvalidOperationException.
            if (m_Destroyed)
                throw new InvalidOperationException("The GameObject has been destroyed.");
            if (componentType == typeof(Transform))
                return m_Transform;
            if (componentType == typeof(RectTransform))
                return m_Transform as RectTransform ?? ReplaceWithRectTransform();
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent: cannot add a component of type " + componentType + " to " + name);
                return null;
            }
            // No DisallowMultipleComponent check is made, so a second component of the same type
            // is added, whereas Unity refuses it and returns null.
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (needed != null && !needed.IsAbstract && GetComponent(needed) == null)
                        AddComponent(needed);
            Component component;
            try
            {
                component = (Component)Activator.CreateInstance(componentType, true);
                if (!SerializedFields.IsEngineType(componentType))
                    SerializedFields.FillDefaults(component);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            component.m_GameObject = this;
            m_Components.Add(component);
            Engine.OnComponentAdded(component);
            return component;
        }

        private RectTransform ReplaceWithRectTransform()
        {
            Transform old = m_Transform;
            RectTransform rect = new RectTransform();
            rect.m_GameObject = this;
            rect.TakePlaceOf(old);
            m_Components[m_Components.IndexOf(old)] = rect;
            m_Transform = rect;
            old.m_Destroyed = true;
            return rect;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (c is T t && !c.m_Destroyed)
                    return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                    return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && (c.GetType().Name == type || c.GetType().FullName == type))
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in m_Components)
                if (c is T t && !c.m_Destroyed)
                    results.Add(t);
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                    list.Add(c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)FindInChildren(this, typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return FindInChildren(this, type, includeInactive);
        }

        private static Component FindInChildren(GameObject go, Type type, bool includeInactive)
        {
            if (!includeInactive && !go.m_ActiveInHierarchy)
                return null;
            Component found = go.GetComponent(type);
            if (found != null)
                return found;
            foreach (Transform child in go.m_Transform.m_Children)
            {
                found = FindInChildren(child.m_GameObject, type, includeInactive);
                if (found != null)
                    return found;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            List<Component> found = new List<Component>();
            CollectInChildren(this, typeof(T), includeInactive, found);
            foreach (Component c in found)
                results.Add((T)(object)c);
        }

        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(this, type, includeInactive, found);
            return found.ToArray();
        }

        private static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !go.m_ActiveInHierarchy)
                return;
            foreach (Component c in go.m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                    found.Add(c);
            foreach (Transform child in go.m_Transform.m_Children)
                CollectInChildren(child.m_GameObject, type, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.m_ActiveInHierarchy)
                    continue;
                Component found = t.m_GameObject.GetComponent(type);
                if (found != null)
                    return found;
            }
            return null;
        }

        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.m_GameObject.m_ActiveInHierarchy)
                    continue;
                foreach (Component c in t.m_GameObject.m_Components)
                    if (c is T item && !c.m_Destroyed)
                        list.Add(item);
            }
            return list.ToArray();
        }

        // ---- finding ----

        public static GameObject Find(string name)
        {
            if (name == null)
                return null;
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in Engine.AllGameObjects(false))
            {
                if (go.name != parts[parts.Length - 1])
                    continue;
                Transform t = go.m_Transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.m_Parent;
                    match = (object)t != null && t.m_GameObject.name == parts[i];
                }
                if (match && rooted && (object)t.m_Parent != null)
                    match = false;
                if (match)
                    return go;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            // Gives null when no active object has the tag, including a tag that is not defined,
            // where Unity throws for an undefined tag.
            foreach (GameObject go in Engine.AllGameObjects(false))
                if (go.m_Tag == tag)
                    return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Engine.AllGameObjects(false))
                if (go.m_Tag == tag)
                    list.Add(go);
            return list.ToArray();
        }
    }
}
