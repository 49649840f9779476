// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine, not served by any registry): scenes are
// engine assets that are not written, so a loaded scene starts empty. Loading happens at the start of the next
// frame (async loads over a few frames); Single mode destroys every root object not kept by DontDestroyOnLoad;
// the scene events are raised and each load is logged ("[Scene] loaded Name").
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
        private sealed class PendingLoad
        {
            public string Name;
            public LoadSceneMode Mode;
            public AsyncOperation Operation;
            public SceneData Unload;
        }

        private static readonly List<SceneData> s_Loaded = new List<SceneData>();
        private static readonly List<string> s_BuildScenes = new List<string>();
        private static readonly List<PendingLoad> s_Pending = new List<PendingLoad>();
        private static SceneData s_Active;
        private static SceneData s_DontDestroy;
        private static int s_NextHandle;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static event UnityAction<Scene> sceneUnloaded;

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static int sceneCount { get { return s_Loaded.Count; } }

        private static SceneData NewScene(string name)
        {
            int index = s_BuildScenes.IndexOf(name);
            return new SceneData { handle = ++s_NextHandle, name = name, buildIndex = index, isLoaded = true };
        }

        private static SceneData Active
        {
            get
            {
                if (s_Active == null)
                {
                    s_Active = NewScene(string.Empty);
                    s_Loaded.Add(s_Active);
                }
                return s_Active;
            }
        }

        public static Scene GetActiveScene() { return new Scene(Active); }

        public static bool SetActiveScene(Scene scene)
        {
            if (scene.m_Data == null || !s_Loaded.Contains(scene.m_Data))
                return false;
            SceneData old = s_Active;
            s_Active = scene.m_Data;
            if (old != s_Active)
                Raise(() => activeSceneChanged?.Invoke(new Scene(old), scene));
            return true;
        }

        /// <summary>
        /// Only an exact name match is found here, while Unity also accepts a scene path or the
        /// last part of a build settings name.
        /// </summary>
        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData s in s_Loaded)
                if (s.name == name)
                    return new Scene(s);
            return default(Scene);
        }

        private static string NameOf(int buildIndex)
        {
            // An index outside the build list becomes the name "Scene" plus the index, and that
            // scene is then loaded, where Unity logs an error and loads nothing.
            return buildIndex >= 0 && buildIndex < s_BuildScenes.Count ? s_BuildScenes[buildIndex] : "Scene" + buildIndex;
        }

        internal static void SetBuildScenes(string[] names)
        {
            s_BuildScenes.Clear();
            s_BuildScenes.AddRange(names);
        }

        private static PendingLoad Queue(string name, LoadSceneMode mode, bool async)
        {
            // A name missing from the build list is added to it and loaded here, while Unity logs
            // an error and loads nothing.
            if (!s_BuildScenes.Contains(name))
                s_BuildScenes.Add(name);
            PendingLoad load = new PendingLoad { Name = name, Mode = mode, Operation = async ? new AsyncOperation() : null };
            s_Pending.Add(load);
            return load;
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(sceneName, mode, false); }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single); }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(NameOf(sceneBuildIndex), mode); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(sceneName, mode, true).Operation; }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return LoadSceneAsync(NameOf(sceneBuildIndex), mode); }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (scene.m_Data == null || !s_Loaded.Contains(scene.m_Data) || s_Loaded.Count <= 1)
            {
                Debug.LogError("Unloading the scene '" + scene.name + "' is not possible (not loaded, or the last loaded scene).");
                return null;
            }
            PendingLoad unload = new PendingLoad { Unload = scene.m_Data, Operation = new AsyncOperation() };
            s_Pending.Add(unload);
            return unload.Operation;
        }

        // ---- called by the player loop ----

        // At the start of each frame: performs queued loads and unloads; async ones take two frames to reach 0.9
        // and then wait for allowSceneActivation.
        internal static void ProcessPending()
        {
            foreach (PendingLoad load in s_Pending.ToArray())
            {
                AsyncOperation op = load.Operation;
                if (op != null && load.Unload == null)
                {
                    float progress = Math.Min(0.9f, op.progress + 0.45f);
                    op.SetProgress(progress);
                    if (progress < 0.9f || !op.allowSceneActivation)
                        continue;
                }
                s_Pending.Remove(load);
                if (load.Unload != null)
                    Unload(load.Unload);
                else
                    Load(load.Name, load.Mode);
                if (op != null)
                    op.Complete();
            }
        }

        private static void Raise(Action raise)
        {
            try { raise(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        private static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (SceneData old in s_Loaded.ToArray())
                    Unload(old);
            SceneData scene = NewScene(name);
            s_Loaded.Add(scene);
            Debug.Log("[Scene] loaded " + name);
            // What the scene holds (the host's part), in the scene before its events, as Unity has it.
            SceneData wasActive = s_Active;
            s_Active = scene;
            if (Player.SceneContent != null)
                Raise(() => Player.SceneContent(new Scene(scene)));
            if (mode == LoadSceneMode.Single)
            {
                Time.s_LevelLoadTime = Time.s_Time;
                Raise(() => activeSceneChanged?.Invoke(new Scene(wasActive), new Scene(scene)));
            }
            else
                s_Active = wasActive;
            Raise(() => sceneLoaded?.Invoke(new Scene(scene), mode));
        }

        private static void Unload(SceneData scene)
        {
            foreach (GameObject root in scene.roots.ToArray())
                Engine.DestroyNow(root);
            scene.isLoaded = false;
            s_Loaded.Remove(scene);
            Raise(() => sceneUnloaded?.Invoke(new Scene(scene)));
            if (s_Active == scene)
            {
                s_Active = s_Loaded.Count > 0 ? s_Loaded[0] : null;
                if (s_Active != null)
                    Raise(() => activeSceneChanged?.Invoke(new Scene(scene), new Scene(s_Active)));
            }
        }

        // ---- root objects ----

        internal static void AddRoot(GameObject go, SceneData scene)
        {
            SceneData target = scene != null && (scene.isLoaded || scene == s_DontDestroy) ? scene : Active;
            go.m_Scene = target;
            target.roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            if (go.m_Scene != null)
                go.m_Scene.roots.Remove(go);
        }

        internal static void MoveToDontDestroyOnLoad(GameObject root)
        {
            if (s_DontDestroy == null)
                s_DontDestroy = new SceneData { handle = ++s_NextHandle, name = "DontDestroyOnLoad", buildIndex = -1, isLoaded = true };
            if (root.m_Scene == s_DontDestroy)
                return;
            RemoveRoot(root);
            root.m_Scene = s_DontDestroy;
            s_DontDestroy.roots.Add(root);
        }

        internal static int RootIndex(GameObject go)
        {
            return go.m_Scene != null ? go.m_Scene.roots.IndexOf(go) : 0;
        }

        internal static void SetRootIndex(GameObject go, int index)
        {
            if (go.m_Scene == null)
                return;
            List<GameObject> roots = go.m_Scene.roots;
            roots.Remove(go);
            roots.Insert(Math.Max(0, Math.Min(index, roots.Count)), go);
        }

        // Roots of every loaded scene, then of DontDestroyOnLoad.
        internal static List<GameObject> AllRoots()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (SceneData s in s_Loaded)
                list.AddRange(s.roots);
            if (s_DontDestroy != null)
                list.AddRange(s_DontDestroy.roots);
            return list;
        }

        internal static void Reset()
        {
            s_Loaded.Clear();
            s_Pending.Clear();
            s_BuildScenes.Clear();
            s_Active = null;
            s_DontDestroy = null;
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }
    }
}
