// Stand-in for UnityEngine's AssetBundle and AssetBundleCreateRequest (Unity engine, not served by any registry):
// a bundle is a plain zip archive of a folder of asset files (prefabs, ScriptableObject JSON, text and XML; see
// StandIn.Assets). LoadAsset finds an asset by its path in the folder or by its name, with or without the
// extension, and ignoring case as Unity does; a longer asking path (e.g. "Assets/SettingsBundles/x.asset")
// finds the file that ends it. Art that a bundle would hold is missing: a blank placeholder with that name.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        // Each file of the archive by its path, lower case, without extension: (extension, data).
        private readonly Dictionary<string, List<KeyValuePair<string, byte[]>>> _files = new Dictionary<string, List<KeyValuePair<string, byte[]>>>();
        private readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        private AssetBundle()
        {
        }

        /// <summary>Starts loading the bundle file; the request ends at once with the bundle, or null when it can't be read.</summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return new AssetBundleCreateRequest(null);
            }
            return new AssetBundleCreateRequest(OpenData(path, File.ReadAllBytes(path)));
        }

        /// <summary>Opens downloaded or read bundle data: a zip archive of the bundle's folder.</summary>
        internal static AssetBundle OpenData(string source, byte[] data)
        {
            AssetBundle bundle = new AssetBundle();
            bundle.name = Path.GetFileNameWithoutExtension(new Uri(new Uri("file:///"), source).AbsolutePath);
            try
            {
                using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        if (entry.FullName.EndsWith("/"))
                            continue;
                        MemoryStream content = new MemoryStream();
                        using (Stream s = entry.Open())
                            s.CopyTo(content);
                        string path = entry.FullName.Replace('\\', '/');
                        string key = WithoutExtension(path);
                        if (!bundle._files.ContainsKey(key))
                            bundle._files[key] = new List<KeyValuePair<string, byte[]>>();
                        bundle._files[key].Add(new KeyValuePair<string, byte[]>(Path.GetExtension(path).ToLowerInvariant(), content.ToArray()));
                    }
            }
            catch (InvalidDataException)
            {
                Debug.LogError("Unable to read header from archive file: " + source);
                return null;
            }
            return bundle;
        }

        private static string WithoutExtension(string path)
        {
            path = path.Replace('\\', '/').Trim('/').ToLowerInvariant();
            string ext = Path.GetExtension(path);
            return ext.Length > 0 ? path.Substring(0, path.Length - ext.Length) : path;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return (T)LoadAsset(name, typeof(T));
        }

        public Object LoadAsset(string name, Type type)
        {
            if (m_Destroyed || string.IsNullOrEmpty(name))
                return null;
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = LoadAsset(name, typeof(GameObject)) as GameObject;
                return prefab ? prefab.GetComponent(type) : null;
            }
            // The most fitting file: the same path, else the longest one that ends the asked path or that the asked name ends.
            string key = WithoutExtension(name);
            string bestKey = key;
            int bestScore = -1;
            KeyValuePair<string, byte[]> best = default(KeyValuePair<string, byte[]>);
            foreach (KeyValuePair<string, List<KeyValuePair<string, byte[]>>> file in _files)
            {
                int score = file.Key == key ? int.MaxValue : key.EndsWith("/" + file.Key) || file.Key.EndsWith("/" + key) ? file.Key.Length : -1;
                if (score <= bestScore)
                    continue;
                foreach (KeyValuePair<string, byte[]> candidate in file.Value)
                    if (Assets.Accepts(type, candidate.Key))
                    {
                        bestScore = score;
                        bestKey = file.Key + candidate.Key;
                        best = candidate;
                        break;
                    }
            }
            string cacheKey = type.FullName + "|" + bestKey;
            Object asset;
            if (_loaded.TryGetValue(cacheKey, out asset))
                return asset;
            string assetName = Path.GetFileNameWithoutExtension(name);
            asset = bestScore < 0 ? Assets.Placeholder(type, assetName)
                : Assets.Read(assetName, best.Key, best.Value, type, (path, t) => LoadAsset(path, t) ?? Resources.Load(path, t));
            _loaded[cacheKey] = asset;
            return asset;
        }

        /// <summary>Lets the bundle go: it holds no assets any more and compares equal to null.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            _files.Clear();
            _loaded.Clear();
            m_Destroyed = true;
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        private readonly AssetBundle _assetBundle;

        internal AssetBundleCreateRequest(AssetBundle assetBundle)
        {
            _assetBundle = assetBundle;
            Complete();
        }

        public AssetBundle assetBundle
        {
            get { return _assetBundle; }
        }
    }
}
