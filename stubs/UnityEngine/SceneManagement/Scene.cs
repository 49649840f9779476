// Stand-in for UnityEngine.SceneManagement.Scene and LoadSceneMode (Unity engine, not served by any
// registry): a handle to a loaded scene and its root GameObjects.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    internal sealed class SceneData
    {
        public int handle;
        public string name;
        public int buildIndex;
        public bool isLoaded;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    public struct Scene
    {
        internal readonly SceneData m_Data;

        internal Scene(SceneData data)
        {
            m_Data = data;
        }

        public int handle { get { return m_Data != null ? m_Data.handle : 0; } }

        public string name { get { return m_Data != null ? m_Data.name : null; } }

        public int buildIndex { get { return m_Data != null ? m_Data.buildIndex : -1; } }

        public bool isLoaded { get { return m_Data != null && m_Data.isLoaded; } }

        public bool IsValid() { return m_Data != null; }

        public GameObject[] GetRootGameObjects()
        {
            // An invalid scene gives an empty array here, and an unloaded one its remaining roots,
            // where Unity throws an ArgumentException for both.
            return m_Data != null ? m_Data.roots.ToArray() : new GameObject[0];
        }

        public static bool operator ==(Scene lhs, Scene rhs) { return ReferenceEquals(lhs.m_Data, rhs.m_Data); }

        public static bool operator !=(Scene lhs, Scene rhs) { return !ReferenceEquals(lhs.m_Data, rhs.m_Data); }

        public override bool Equals(object other) { return other is Scene s && this == s; }

        public override int GetHashCode() { return handle; }
    }
}
