// Stand-in for UnityEngine's AssetBundle and AssetBundleCreateRequest (Unity engine, not served by any registry): asset bundles are engine assets that are not written here, so opening one gives null as Unity does for a missing or unreadable bundle.
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private AssetBundle()
        {
        }

        /// <summary>Starts loading the bundle file; the request ends at once with null (no bundle can be read).</summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return new AssetBundleCreateRequest(null);
            }
            return new AssetBundleCreateRequest(OpenData(path, File.ReadAllBytes(path)));
        }

        /// <summary>Opens downloaded or read bundle data. Unity's bundle format is not read here, so this is null.</summary>
        internal static AssetBundle OpenData(string source, byte[] data)
        {
            Debug.LogError("Unable to read header from archive file: " + source);
            return null;
        }

        /// <summary>No bundle is ever opened, so a bundle holds no assets.</summary>
        public T LoadAsset<T>(string name) where T : Object
        {
            return null;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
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
