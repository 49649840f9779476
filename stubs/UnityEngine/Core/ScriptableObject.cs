// Stand-in for UnityEngine.ScriptableObject (Unity engine, not served by any registry): a data asset;
// CreateInstance calls its Awake and OnEnable, Destroy its OnDisable and OnDestroy.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        internal bool m_EnabledCalled;

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = CreateUninitialized(type);
            if (so != null)
                Initialize(so);
            return so;
        }

        // An instance that has not had Awake/OnEnable yet (its fields can be filled first, as when loading).
        internal static ScriptableObject CreateUninitialized(Type type)
        {
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("Instance of " + type + " couldn't be created because it is not a ScriptableObject type.");
                return null;
            }
            ScriptableObject so = (ScriptableObject)Cloner.CreateInstance(type);
            SerializedFields.FillDefaults(so);
            return so;
        }

        internal static void Initialize(ScriptableObject so)
        {
            Engine.s_ScriptableObjects.Add(so);
            ScriptInfo s = ScriptInfo.Get(so.GetType());
            if (s.Awake != null)
                Engine.Call(so, s.Awake);
            so.m_EnabledCalled = true;
            if (s.OnEnable != null)
                Engine.Call(so, s.OnEnable);
        }
    }
}
