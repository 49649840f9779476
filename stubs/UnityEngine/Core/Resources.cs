// Stand-in for UnityEngine.Resources (Unity engine, not served by any registry): loads from the resources
// folder (UnityEngine.StandIn.Player.SetResourcesPath). A file whose name without extension matches the path
// gives a TextAsset; a ScriptableObject comes from a .json file, filled like JsonUtility; art types (sprites,
// textures, sounds, materials...) are missing, so they come back as a blank placeholder with that name;
// prefabs are engine assets that are not written, so GameObjects and components are never found.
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

        private static readonly string[] s_TextExtensions = { ".txt", ".json", ".xml", ".bytes", ".csv", ".html", ".htm", ".yaml", ".yml" };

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

        // The first file (by ordinal name order) under the root whose name without extension is the path's last part.
        private static string FindFile(string path, Func<string, bool> accept)
        {
            string dir = Path.GetDirectoryName(path) ?? string.Empty;
            string baseName = Path.GetFileName(path);
            string folder = Path.Combine(Root, dir);
            if (!Directory.Exists(folder))
                return null;
            string[] files = Directory.GetFiles(folder, baseName + ".*");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
                if (Path.GetFileNameWithoutExtension(file) == baseName && accept(Path.GetExtension(file).ToLowerInvariant()))
                    return file;
            return null;
        }

        private static Object LoadUncached(string path, Type type)
        {
            string assetName = Path.GetFileName(path);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                return null;
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string file = FindFile(path, ext => Array.IndexOf(s_TextExtensions, ext) >= 0);
                return file == null ? null : new TextAsset(File.ReadAllBytes(file), assetName);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string file = FindFile(path, ext => ext == ".json");
                if (file == null || type.IsAbstract)
                    return null;
                ScriptableObject so = ScriptableObject.CreateUninitialized(type);
                so.name = assetName;
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                ScriptableObject.Initialize(so);
                return so;
            }
            if (type.IsAbstract || typeof(TextAsset).IsAssignableFrom(type))
                return null;
            Object placeholder = (Object)Cloner.CreateInstance(type);
            placeholder.name = assetName;
            return placeholder;
        }
    }
}
