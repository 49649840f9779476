// Stand-in for UnityEngine.Resources (Unity engine, not served by any registry): loads from the resources
// folder (UnityEngine.StandIn.Player.SetResourcesPath). A file whose name without extension matches the path
// gives a TextAsset; a ScriptableObject comes from a .json file, filled like JsonUtility; a GameObject, or a
// component on its root, from a .prefab file (see StandIn.Assets); art types (sprites, textures, sounds,
// materials...) are missing, so they come back as a blank placeholder with that name.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class Resources
    {
        internal static string s_Root;
        private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        internal static string Root
        {
            get { return s_Root ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path) || systemTypeInstance == null)
                return null;
            string key = systemTypeInstance.FullName + "|" + path;
            Object asset;
            if (s_Cache.TryGetValue(key, out asset) && asset)
                return asset;
            asset = LoadUncached(path.Replace('\\', '/').Trim('/'), systemTypeInstance);
            if ((object)asset != null)
                s_Cache[key] = asset;
            return asset;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }

        internal static void ClearCache()
        {
            s_Cache.Clear();
        }

        // The first file (by ordinal name order) under the root whose name without extension is the path's last part,
        // in any case, as Unity finds it.
        private static string FindFile(string path, Func<string, bool> accept)
        {
            string dir = Path.GetDirectoryName(path) ?? string.Empty;
            string baseName = Path.GetFileName(path);
            string folder = Path.Combine(Root, dir);
            if (!Directory.Exists(folder))
                return null;
            string[] files = Directory.GetFiles(folder, baseName + ".*", new EnumerationOptions { MatchCasing = MatchCasing.CaseInsensitive });
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
                if (string.Equals(Path.GetFileNameWithoutExtension(file), baseName, StringComparison.OrdinalIgnoreCase) && accept(Path.GetExtension(file).ToLowerInvariant()))
                    return file;
            return null;
        }

        private static Object LoadUncached(string path, Type type)
        {
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = Load(path, typeof(GameObject)) as GameObject;
                return prefab ? prefab.GetComponent(type) : null;
            }
            string file = FindFile(path, ext => Assets.Accepts(type, ext));
            if (file == null)
                return Assets.Placeholder(type, Path.GetFileName(path));
            return Assets.Read(Path.GetFileName(path), Path.GetExtension(file).ToLowerInvariant(), File.ReadAllBytes(file), type, Load);
        }

        // A prefab file outside Resources (a path under the program's folder), as a scene holds it; the other prefabs
        // it names are those beside it, else assets of Resources.
        internal static GameObject LoadPrefabFile(string file)
        {
            string full = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, file));
            Object asset;
            if (s_Cache.TryGetValue("file|" + full, out asset) && asset)
                return (GameObject)asset;
            Func<string, Type, Object> findAsset = (name, type) =>
            {
                string beside = Path.Combine(Path.GetDirectoryName(full), name + ".prefab");
                if (!File.Exists(beside) || !(type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
                    return Load(name, type);
                GameObject other = LoadPrefabFile(beside);
                return type == typeof(GameObject) ? other : other.GetComponent(type);
            };
            GameObject prefab = Assets.ReadPrefab(File.ReadAllText(full), Path.GetFileNameWithoutExtension(full), findAsset);
            s_Cache["file|" + full] = prefab;
            return prefab;
        }
    }
}
