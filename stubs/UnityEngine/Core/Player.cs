// The stand-in's player loop (stands in for the Unity player, not served by any registry): the host and the
// tests drive frames with Step/Run, and Reset makes a clean engine (no objects, no scenes, time zero).
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static class Player
    {
        // The host's part when a scene loads: puts on it what the scene holds (scenes are not written), before the
        // scene's events are raised.
        public static Action<Scene> SceneContent;

        // True once the game has called Application.Quit.
        public static bool QuitRequested { get { return Application.s_QuitRequested; } }

        // One frame: time moves by 1/60 s; the answers to the requests sent so far; queued scene loads; Start of new behaviours; FixedUpdate steps;
        // Update; coroutines; LateUpdate; OnGUI; WaitForEndOfFrame; Invoke calls; Destroy; PlayerPrefs written.
        public static void Step()
        {
            Engine.s_InFrame = true;
            Engine.s_PastEndOfFrame = false;
            try
            {
                Time.BeginFrame();
                Networking.WebTransport.AwaitAnswers();
                SceneManager.ProcessPending();
                Engine.RunPendingStarts();
                while (Time.s_FixedTime + Time.s_FixedDeltaTime <= Time.s_Time + 1e-6)
                {
                    Time.s_FixedTime += Time.s_FixedDeltaTime;
                    Time.s_InFixedUpdate = true;
                    try
                    {
                        Engine.RunLoop(Engine.Loop.FixedUpdate);
                        Coroutines.Resume(CoroutineWait.FixedUpdate);
                    }
                    finally
                    {
                        Time.s_InFixedUpdate = false;
                    }
                }
                Engine.RunLoop(Engine.Loop.Update);
                Coroutines.Resume(CoroutineWait.NextFrame);
                Engine.RunPendingStarts();
                Engine.RunLoop(Engine.Loop.LateUpdate);
                Engine.RunLoop(Engine.Loop.OnGUI);
                Engine.s_PastEndOfFrame = true;
                Coroutines.Resume(CoroutineWait.EndOfFrame);
                Invokes.Run();
                Engine.ProcessDestroys();
                Engine.Compact();
                PlayerPrefs.Flush();
            }
            finally
            {
                Engine.s_InFrame = false;
            }
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
                Step();
        }

        // The player quits (the host's run is over, or the game called Application.Quit): OnApplicationQuit on
        // every active behaviour, then PlayerPrefs written.
        public static void Quit()
        {
            foreach (GameObject go in Engine.AllGameObjects(false))
                foreach (Component c in go.m_Components.ToArray())
                {
                    System.Reflection.MethodInfo quit = c is MonoBehaviour ? ScriptInfo.FindMethod(c.GetType(), "OnApplicationQuit", 0) : null;
                    if (quit != null && !c.m_Destroyed)
                        Engine.Call(c, quit);
                }
            PlayerPrefs.Flush();
        }

        // Destroys every object (OnDisable/OnDestroy run), forgets scenes, coroutines, Invokes, loaded resources,
        // input not yet delivered and the PlayerPrefs held in memory, and sets time back to zero. The paths set below are kept.
        public static void Reset()
        {
            Engine.s_InFrame = false;
            Engine.DestroyAll();
            Coroutines.Clear();
            Invokes.Clear();
            SceneManager.Reset();
            Time.Reset();
            Random.Reset();
            Resources.ClearCache();
            PlayerPrefs.Unload();
            Application.Reset();
            Input.s_KeyDownFrame.Clear();
            Mouse.Release();
            Input.s_MousePosition = Vector3.zero;
            GuiInput.Clear();
            Object.s_NextInstanceId = 0;
        }

        // The build's scene list (Unity's build settings), which numbers the scenes; one that is not in it gets the
        // next number as it first loads. Reset forgets it.
        public static void SetBuildScenes(params string[] names)
        {
            SceneManager.SetBuildScenes(names);
        }

        public static void SetPersistentDataPath(string path)
        {
            PlayerPrefs.Flush();
            PlayerPrefs.Unload();
            Application.s_PersistentDataPath = path;
        }

        // A prefab file that a scene holds (a path under the program's folder, e.g. "Prefabs/GameUI.prefab"): the
        // prefab asset, to be instantiated or handed to the scene's components.
        public static GameObject LoadPrefab(string file)
        {
            return Resources.LoadPrefabFile(file);
        }

        // Default: the Resources folder beside the program.
        public static void SetResourcesPath(string path)
        {
            Resources.s_Root = path;
            Resources.ClearCache();
        }
    }
}
