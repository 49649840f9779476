/*
 * Loads Unity asset bundles by name and serves typed assets out of them. A bundle comes either
 * from the device's streaming-assets folder or through Unity's versioned download cache. Bundle
 * parameters come from two registries that callers fill: server entries and streaming-assets
 * entries. A streaming entry is used only when its full version matches the server's, so the
 * server registry must be filled before any load. Loads run as coroutines that mark the bundle as
 * in flight, move it into the static loaded-bundle cache on success, then fire the callback and
 * the OnAssetBundleLoad event. Asset lookups go through a per-bundle object cache, which unloading
 * a bundle also drops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Assets.Scripts.Core;
using Match3Engine.NewFUE;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Класс для работы с ассет бандлами
/// </summary>
public class AssetBundlesLoader : MonoSingleton<AssetBundlesLoader>
{
    /// <summary>
    /// Серверная конфигурация бандлов
    /// </summary>
    private Dictionary<string, BundleParams> _serverBundles = new Dictionary<string, BundleParams>();

    /// <summary>
    /// Конфигурация бандлов, содержащихся в aplication streaming assets
    /// </summary>
    private Dictionary<string, BundleParams> _streamingAssetsBundles = new Dictionary<string, BundleParams>();

    /// <summary>
    /// Кэш бандлов, загруженных в память
    /// </summary>
    public struct AssetBundleCached
    {
        public AssetBundle Bundle;
        /// <summary>
        /// Full version taken from the server entry when the load finished; IsAssetBundleLoaded
        /// reports it.
        /// </summary>
        public int Version;
    }

    /// <summary>
    /// Структура загрузки AssetBundle
    /// </summary>
    public struct AsyncLoadOperation
    {
        /// <summary>
        /// Once a load starts, www is set for cache or download loads and asyncOperation for
        /// streaming-assets file loads. Both are null in the short window right after the bundle is
        /// marked as loading.
        /// </summary>
        public WWW                 www;
        public AsyncOperation      asyncOperation;
    }

    /// <summary>
    /// Static, so loaded bundles outlive a single instance of the loader; Init unloads whatever is
    /// left in it. A name here means the bundle is in memory and ready for LoadAsset.
    /// </summary>
    private static Dictionary<string, AssetBundleCached>    _bundlesCache = new Dictionary<string, AssetBundleCached>();
    /// <summary>
    /// A name here means a load is in flight. LoadAssetBundle and LoadAssetBundleWWW check it so
    /// that a second load of the same bundle is not started.
    /// </summary>
    private Dictionary<string, AsyncLoadOperation>          _bundlesLoadingWWW = new Dictionary<string, AsyncLoadOperation>();
    /// <summary>
    /// Per bundle, maps a key (the asset type's name joined to the path or asset name) to the
    /// loaded object. Only non-null results are stored.
    /// </summary>
    private Dictionary<string, Dictionary<string, Object>>  _assetsCache = new Dictionary<string, Dictionary<string, Object>>();
    /// <summary>
    /// Names of required bundles whose load failed, kept without duplicates until the
    /// lost-connection popup triggers a reload.
    /// </summary>
    private readonly List<string>                           _bundlesLoadFailed = new List<string>();

    /// <summary>
    /// Raised after a bundle enters the cache and after that load's own callback has run.
    /// </summary>
    public event Action<string>                             OnAssetBundleLoad;
    /// <summary>
    /// Chosen once in Init from the general settings and read by AppendVariantName.
    /// </summary>
    private AssetBundlesVariant                             _variant;

    /// <summary>
    /// Регулярное выражение для исключения добавления постфикса к имени бандла
    /// </summary>
    private static Regex _ignorePostfixRegex = new Regex("location_");

    /// <summary>
    /// Matches from the first tilde to the end of the name; for example, "tiles~hd" loses "~hd" in
    /// GetMapperName.
    /// </summary>
    private static Regex _variantPostfix = new Regex("~.+");


    /// <summary>
    /// Варианты греафики для бандлов
    /// </summary>
    public enum AssetBundlesVariant
    {
        GraphicsHD = 0,
        GraphicsSD = 1
    }

    /// <summary>
    /// Unloading first releases bundles still held in the static cache by an earlier instance.
    /// DontDestroyOnLoad keeps the loader and its caches across scene loads.
    /// </summary>
    protected override void Init()
    {
        base.Init();
        UnloadAssetBundles();
        _variant = GetAssetBundleVariant();
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Strips the variant postfix and appends "_map": "tiles~hd" becomes "tiles_map", and a name
    /// without a tilde such as "tiles" also becomes "tiles_map".
    /// </summary>
    public static string GetMapperName(string bundleName)
    {
        return _variantPostfix.Replace(bundleName, String.Empty) + "_map";
    }

    /// <summary>
    /// Загружает ресурс спрайта по пути, именем бандла и именем файла
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="bundleName">Имя бандла по которому получается spritesheet</param>
    /// <param name="path">Суб путь</param>
    /// <param name="assetName">Имя ассета</param>
    /// <returns></returns>
    public T GetResourceAsset<T>(string bundleName, string path, string assetName, string extension = "png", bool useAssetsCache = true) where T : Object
    {
        // Example: path "ui/icons", name "star" and the default extension give
        // "Assets/Prefabs/ResBundles/ui/icons/star.png", which is the asset path looked up inside
        // the bundle.
        string fullPath = string.Format("{0}/{1}/{2}.{3}", "Assets/Prefabs/ResBundles", path, assetName, extension);
        return GetBundleAsset<T>(bundleName, fullPath, useAssetsCache);
    }

    /// <summary>
    /// Возвращает TextAsset из settings бандла
    /// </summary>
    /// <param name="path"></param>
    /// <param name="assetName"></param>
    /// <returns></returns>
    public TextAsset GetSettingsXMLAsset(string path, string assetName)
    {
        return GetSettingsAsset<TextAsset>("settings", path, assetName, "xml");
    }

    public FUESettings GetFUESettings(string path, string assetName)
    {
        // Loads as ScriptableObject and then casts, so an asset of another type gives null rather
        // than an exception.
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName, "asset") as FUESettings;
    }

    /// <summary>
    /// Возвращает ScriptableObject из settings бандла
    /// </summary>
    /// <param name="path"></param>
    /// <param name="assetName"></param>
    /// <returns></returns>
    public T GetSettingsAsset<T>(string bundleName, string path, string assetName, string extension) where T : Object
    {
        string fullPath;
        // A null or empty path drops the middle segment, giving "Assets/SettingsBundles/name.ext"
        // instead of a double slash.
        if (string.IsNullOrEmpty(path))
        {
            fullPath = string.Format("{0}/{1}.{2}", "Assets/SettingsBundles", assetName, extension);
        }
        else
        {
            fullPath = string.Format("{0}/{1}/{2}.{3}", "Assets/SettingsBundles", path, assetName, extension);
        }

        return GetBundleAsset<T>(bundleName, fullPath);
    }

    /// <summary>
    /// Загружает ассет по бандлу и полному пути
    /// </summary>
    public T GetBundleAsset<T>(string bundleName, string fullPath, bool useAssetCache = true) where T : Object
    {
        // The per-bundle dictionary is created on first use, even when the load below then fails.
        if (!_assetsCache.ContainsKey(bundleName))
        {
            _assetsCache.Add(bundleName, new Dictionary<string, Object>());
        }

        // The type name is joined to the path, for example "UnityEngine.Sprite" + "Assets/x.png".
        // The type part keeps a Sprite and a Texture2D at the same path from sharing an entry.
        string key = typeof(T) + fullPath;

        if (!_assetsCache[bundleName].ContainsKey(key))
        {
            T loadAsset = null;

            // IsBundlesDisabled returns false, so the load always goes through the bundle here.
            if (IsBundlesDisabled())
            {
            }
            else
            {
                loadAsset = LoadAssetFromBundle<T>(bundleName, fullPath);
            }

            // A null result is returned without caching, so a later call retries, for instance
            // once the bundle has finished loading. With caching off, a new object is returned but
            // not stored; an entry already cached is still returned, because the check above runs
            // first.
            if (!useAssetCache || loadAsset == null)
            {
                return loadAsset;
            }

            _assetsCache[bundleName].Add(key, loadAsset);
        }

        return _assetsCache[bundleName][key] as T;
    }

    /// <summary>
    /// Follows the same flow as GetBundleAsset but loads by the bare asset name and refuses an
    /// empty one. Both methods share the per-bundle dictionary, so name keys and path keys sit side
    /// by side.
    /// </summary>
    public T GetBundleAssetByName<T>(string bundleName, string assetName, bool useAssetCache = true) where T : Object
    {
        if (string.IsNullOrEmpty(assetName))
        {
            if(ResourceManager.GetGeneralSettings().DebugMode)
                Debug.LogErrorFormat("Asset name:{0} couldn't not be empty - fix it!bundle:{1}",assetName, bundleName);
            return null;
        }
        
        if (!_assetsCache.ContainsKey(bundleName))
        {
            _assetsCache.Add(bundleName, new Dictionary<string, Object>());
        }

        string key = typeof(T) + assetName;

        if (!_assetsCache[bundleName].ContainsKey(key))
        {
            T loadAsset = null;

            if (IsBundlesDisabled())
            {
            }
            else
            {
                loadAsset = LoadAssetFromBundleByName<T>(bundleName, assetName);
                if (loadAsset == null && ResourceManager.GetGeneralSettings().DebugMode)
                    Debug.LogErrorFormat("Failed to load Asset :{0} bundle:{1}", assetName, bundleName);
            }

            if (!useAssetCache || loadAsset == null)
            {
                return loadAsset;
            }

            _assetsCache[bundleName].Add(key, loadAsset);
        }

        return _assetsCache[bundleName][key] as T;
    }

    /// <summary>
    /// Загружен ли бандл
    /// </summary>
    /// <param name="bundleName"></param>
    /// <returns></returns>
    public bool IsAssetBundleLoaded(string bundleName)
    {
        // Counts only bundles already in memory; bundles that are still loading return false.
        return IsBundlesDisabled() || _bundlesCache.ContainsKey(bundleName);
    }

    /// <summary>
    /// version is -1 when bundles are disabled, 0 when the bundle is not loaded, and otherwise the
    /// stored full version.
    /// </summary>
    public bool IsAssetBundleLoaded(string bundleName, out int version)
    {
        if (IsBundlesDisabled())
        {
            version = -1;
            return true;
        }

        bool isLoaded = _bundlesCache.ContainsKey(bundleName);
        version = isLoaded ? _bundlesCache[bundleName].Version : 0;

        return isLoaded;
    }

    /// <summary>
    /// Загружает ассет бандл по имени
    /// </summary>
    /// <param name="bundleName">имя бандла</param>
    public void LoadAssetBundle(string bundleName, bool necessaryLoad = true, Action<bool> callback = null)
    {
        // A call for a bundle that is already loaded or in flight starts no new load. It only
        // waits when a callback is given; without one it does nothing.
        if (!_bundlesCache.ContainsKey(bundleName) && !_bundlesLoadingWWW.ContainsKey(bundleName))
        {
            StartCoroutine(LoadAssetBundleWWW(bundleName, necessaryLoad, callback));
        }
        else if (callback != null)
        {
            StartCoroutine(WaitAssetBundleLoad(bundleName, callback));
        }
    }

    private IEnumerator WaitAssetBundleLoad(string bundleName, Action<bool> callback)
    {
        // Polls once per frame until the in-flight mark is gone, then reports success by whether
        // the bundle reached the cache. For a bundle that is already loaded, it calls back with
        // true right away.
        while (_bundlesLoadingWWW.ContainsKey(bundleName))
        {
            yield return null;
        }

        callback(_bundlesCache.ContainsKey(bundleName));
    }

    /// <summary>
    /// Выгружает ассет бандл по имени
    /// </summary>
    /// <param name="bundleName">имя бандла</param>
    /// <param name="unloadAllLoadedObjects">выгружать ли все объекты из памяти</param>
    public void UnloadAssetBundle(string bundleName, bool unloadAllLoadedObjects = false)
    {
        if (_bundlesCache.ContainsKey(bundleName))
        {
            // The asset cache is dropped before unloading, so it cannot hand out objects from the
            // unloaded bundle.
            _assetsCache.Remove(bundleName);

            // With false, objects already taken from the bundle stay alive;
            // Resources.UnloadUnusedAssets then frees those that are no longer referenced.
            _bundlesCache[bundleName].Bundle.Unload(unloadAllLoadedObjects);
            _bundlesCache.Remove(bundleName);
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// Есть ли бандл в кэше
    /// </summary>
    /// <param name="bundleName"></param>
    /// <returns></returns>
    public bool IsBundleCached(string bundleName)
    {
        // Streaming-assets bundles ship with the app and count as cached. Others are checked in
        // Unity's cache by file name and full version, and read as false until Caching is ready.
        var bundleParams = GetBundleParams(bundleName);

        if (bundleParams.isStreamingAssets)
        {
            return true;
        }

        int bundleVersion = GetBundleFullVersion(bundleName);
        return Caching.ready && Caching.IsVersionCached(bundleParams.fileName, bundleVersion);
    }

    /// <summary>
    /// Получает прогресс загрузки бандла
    /// </summary>
    /// <param name="bundleName"></param>
    /// <returns></returns>
    public float GeBundleLoadingProgress(string bundleName)
    {
        // Returns 1 for loaded bundles and the WWW or async progress while loading. Returns 0 when
        // the load has not started, or right after the in-flight mark is added but before either
        // operation exists.
        if (IsAssetBundleLoaded(bundleName))
        {
            return 1;
        }

        if (_bundlesLoadingWWW.ContainsKey(bundleName))
        {
            var www = _bundlesLoadingWWW[bundleName].www;
            if (www != null)
            {
                return www.progress;
            }

            var operation = _bundlesLoadingWWW[bundleName].asyncOperation;
            if (operation != null)
            {
                return operation.progress;
            }
        }

        return 0;
    }

    /// <summary>
    /// Добавляет постфикс варианта графики к имени бандла
    /// </summary>
    /// <param name="bundleName"></param>
    /// <returns></returns>
    public string AppendVariantName(string bundleName)
    {
        // IsMatch searches the whole string, so any name containing "location_" keeps its name
        // without a postfix.
        if (_ignorePostfixRegex.IsMatch(bundleName))
        {
            return bundleName;
        }

        // Only GraphicsSD takes the SD postfix; every other value takes the HD postfix from the
        // game settings.
        switch (_variant)
        {
            case AssetBundlesVariant.GraphicsSD:
                return string.Format("{0}{1}", bundleName, ResourceManager.GetGameSettings().BundlesPostfixSD);
            default:
                return string.Format("{0}{1}", bundleName, ResourceManager.GetGameSettings().BundlesPostfixHD);
        }
    }

    /// <summary>
    /// Вызывает коррутину для подготовки бандла
    /// </summary>
    /// <param name="bundleName"></param>
    public void PreLoadBundle(string bundleName, Action<bool> callback)
    {
        StartCoroutine(PreLoadBundleСoroutine(bundleName, callback));
    }

    public int GetBundleFullVersion(string bundleName)
    {
        // Throws KeyNotFoundException for a name missing from the server registry.
        return _serverBundles[bundleName].fullVersion;
    }

    public bool IsBundlesDisabled()
    {
        return false;
    }

    /// <summary>
    /// Удаляет конфиги бандлов, содержашийся в streamingAssets
    /// </summary>
    public void ClearStreamingAssetsParams()
    {
        _streamingAssetsBundles.Clear();
    }

    /// <summary>
    /// Добавляет конфиг бандла, содержашийся в streamingAssets
    /// </summary>
    /// <param name="bp"></param>
    public void AddStreamingAssetsParams(BundleParams bp)
    {
        // The first entry for a name wins; later ones with the same name are ignored until the
        // registry is cleared.
        if (!_streamingAssetsBundles.ContainsKey(bp.name))
        {
            _streamingAssetsBundles.Add(bp.name, bp);
        }
    }

    /// <summary>
    /// Удаляет конфиги бандлов, содержащийся на сервере
    /// </summary>
    public void ClearBundleParams()
    {
        _serverBundles.Clear();
    }

    /// <summary>
    /// Добавляет конфиг бандла, содержащийся на сервере
    /// </summary>
    /// <param name="bp"></param>
    public void AddBundleParams(BundleParams bp)
    {
        // Same first-entry-wins rule as the streaming registry.
        if (!_serverBundles.ContainsKey(bp.name))
        {
            _serverBundles.Add(bp.name, bp);
        }
    }

    /// <summary>
    /// Возвращает имена бандлов, содержащиеся на сервере
    /// </summary>
    /// <returns></returns>
    public IEnumerable<string> GetServerBundleNames()
    {
        // Returns a live view of the keys, not a copy; changing the registry while a caller
        // enumerates it raises InvalidOperationException.
        return _serverBundles.Keys;
    }

    public bool IsServerContainsBundle(string bundleName)
    {
        return _serverBundles.ContainsKey(bundleName);
    }

    public BundleParams GetServerBundleParams(string bundleName)
    {
        return _serverBundles[bundleName];
    }

    public bool IsBundlesCacheEmpty()
    {
        return _bundlesCache.Count == 0;
    }

    private IEnumerator LoadAssetBundleWWW(string bundleName, bool necessaryLoad = true, Action<bool> callback = null)
    {
        // Waits for Unity's cache, then checks again, because another call may have started or
        // finished the same bundle during the wait.
        while (!Caching.ready)
        {
            yield return null;
        }
        if (_bundlesCache.ContainsKey(bundleName) || _bundlesLoadingWWW.ContainsKey(bundleName))
        {
            if (callback != null)
            {
                StartCoroutine(WaitAssetBundleLoad(bundleName, callback));
            }
            yield break;
        }

        // Applies the configured expiration delay to Unity's cache before this load.
        Caching.expirationDelay = ResourceManager.GetGeneralSettings().cacheExpirationDelay;
        
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.Log("Load Asset Bundle " + bundleName);
        }

        // Marks the bundle as in flight before any yield, so concurrent requests wait instead of
        // starting a second load. Each exit path below removes this mark.
        _bundlesLoadingWWW.Add(bundleName, new AsyncLoadOperation());
        
        // The version always comes from the server entry, even when the streaming entry is used;
        // this holds because the two versions must match.
        var bundleInfo = GetBundleParams(bundleName);
        int bundleVersion = GetBundleFullVersion(bundleName);

        if (bundleInfo.isStreamingAssets)
        {
            // Streaming bundles are read straight from the file, bypassing Unity's versioned
            // cache.
            var asyncOperation = AssetBundle.LoadFromFileAsync(GetStreamingAssetsURL(bundleInfo.fileName));
            _bundlesLoadingWWW[bundleName] = new AsyncLoadOperation {asyncOperation = asyncOperation};

            yield return asyncOperation;
            
            Debug.Log("Bundle loaded from streaming assets " + bundleName);
            
            var bundle = asyncOperation.assetBundle;

            if (bundle == null)
            {
                Debug.LogError("Bundle from streaming assets is null " + bundleName);
                _bundlesLoadingWWW.Remove(bundleName);
                if (callback != null)
                {
                    callback(false);
                }

                yield break;
            }
            
            _bundlesCache.Add(bundleName, new AssetBundleCached {Bundle = bundle, Version = bundleVersion});
            _bundlesLoadingWWW.Remove(bundleName);

            if (callback != null)
            {
                callback(true);
            }

            if (OnAssetBundleLoad != null)
            {
                OnAssetBundleLoad(bundleName);
            }

            yield break;
        }

        // Used only in the debug log below.
        bool isCached = IsBundleCached(bundleName);

        using (var www = CreateBundleWWW(bundleName))
        {
            _bundlesLoadingWWW[bundleName] = new AsyncLoadOperation {www = www};
            
            string error = null;
            float loadTime = 0f;
            float totalLoadTime = 0f;
            float progress = 0f;
            float stepProgress = 0f;
            int frameCount = 0;

            while (!www.isDone && string.IsNullOrEmpty(error))
            {
                error = www.error;
                
                loadTime += Time.unscaledDeltaTime;
                totalLoadTime += Time.unscaledDeltaTime;       
                progress = www.progress;
                ++frameCount;

                // Stall check: every 63 seconds of unscaled time, the progress gained in that
                // window is compared. If it grew by no more than Mathf.Epsilon over more than five
                // frames, the load ends as a timeout. Example: progress 0.40 at the start of a
                // window, still 0.40 after 63 seconds and 2000 frames, gives the error; reaching
                // 0.41 just starts a new window.
                if (loadTime >= 63f)
                {
                    Debug.Log("Load time is bigger than timeout time (" + bundleName + ") " + (progress - stepProgress).ToString("F6") + " " + frameCount);

                    if (progress - stepProgress <= Mathf.Epsilon && frameCount > 5)
                    {
                        Debug.LogError("Timeout error for bundle " + bundleName);
                        error = "Timeout error";
                    }

                    loadTime = 0f;
                    stepProgress = progress;
                    frameCount = 0;
                }

                yield return null;
            }

            // A WWW that finished this frame may report its error only after the loop has ended.
            if (string.IsNullOrEmpty(error))
            {
                error = www.error;
            }

            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.Log(totalLoadTime + " " + bundleName + " " + isCached + " " + bundleInfo.isStreamingAssets);
            }
            
            AssetBundle bundle = null;
            if (string.IsNullOrEmpty(error))
            {
                // A finished WWW may have no error and still give no bundle. This case is turned
                // into an error so the failure path below runs.
                bundle = www.assetBundle;
                if (bundle == null)
                {
                    error = "WWW error is absent, but bundle is null";
                    AppUtils.LogToUnityServer("WWW error is absent, but bundle is null " + bundleName);
                }
            }

            if (!string.IsNullOrEmpty(error))
            {
                Debug.LogError( bundleName + " " + error + " " + loadTime + " " + totalLoadTime + " " + progress + " " + stepProgress + " " + frameCount);

                _bundlesLoadingWWW.Remove(bundleName);
                // Only required loads are queued for retry and open the lost-connection popup;
                // optional ones just report false to the callback.
                if (necessaryLoad)
                {
                    if (!_bundlesLoadFailed.Contains(bundleName))
                    {
                        _bundlesLoadFailed.Add(bundleName);
                    }

                    UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection").OpenPopupCheckConnection(TryReloadFailesBundles);
                }

                if (callback != null)
                {
                    callback(false);
                }

                yield break;
            }

            // Stored with the server full version so that IsAssetBundleLoaded can report it.
            _bundlesCache.Add(bundleName, new AssetBundleCached {Bundle = bundle, Version = bundleVersion});
            _bundlesLoadingWWW.Remove(bundleName);

            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.Log("Finish load Asset Bundle " + bundleName);
            }

            if (callback != null)
            {
                callback(true);
            }

            if (OnAssetBundleLoad != null)
            {
                OnAssetBundleLoad(bundleName);
            }
        }
    }

    private void TryReloadFailesBundles(PopupCallbackParameters obj)
    {
        // Copies and clears first, so names that fail again are added to a fresh list for the next
        // popup.
        var copy = new List<string>(_bundlesLoadFailed);
        _bundlesLoadFailed.Clear();
        foreach (var bundleName in copy)
        {
            // Reloads use necessaryLoad true and no callback, so the original callers are not told
            // of the retry result.
            LoadAssetBundle(bundleName);
        }
    }

    private void UnloadAssetBundles()
    {
        // Unload(false) keeps objects that were already taken from the bundles.
        foreach (var item in _bundlesCache)
        {
            item.Value.Bundle.Unload(false);
        }

        _bundlesCache.Clear();
    }

    private IEnumerator PreLoadBundleСoroutine(string bundleName, Action<bool> callback)
    {
        // Without the stored bundle list, or when the bundle is neither loaded nor held locally,
        // this reports false and loads nothing, so preloading never starts a network download.
        if (StorageController.Instance.ReadBundlesListFromFile())
        {
            if (IsAssetBundleLoaded(bundleName))
            {
                callback(true);
                yield break;
            }

            while (!Caching.ready)
            {
                yield return null;
            }

            if (IsBundleCached(bundleName))
            {
                // necessaryLoad false keeps a failure here from opening the lost-connection popup.
                LoadAssetBundle(bundleName, false, callback);
                yield break;
            }
        }

        callback(false);
    }

    private T LoadAssetFromBundle<T>(string bundleName, string path) where T : Object
    {
        // Both helpers return null for a bundle that is not in memory; GetBundleAsset and
        // GetBundleAssetByName then leave that result uncached.
        if (!_bundlesCache.ContainsKey(bundleName))
        {
            Debug.Log("Error bundle has not been found " + bundleName + " " + path);
            return null;
        }

        return _bundlesCache[bundleName].Bundle.LoadAsset<T>(path);
    }

    private T LoadAssetFromBundleByName<T>(string bundleName, string assetName) where T : Object
    {
        if (!_bundlesCache.ContainsKey(bundleName))
        {
            Debug.Log("Error bundle has not been found " + bundleName + " " + assetName);
            return null;
        }

        return _bundlesCache[bundleName].Bundle.LoadAsset<T>(assetName);
    }

    private BundleParams GetBundleParams(string bundleName)
    {
        // A missing name is only logged; the lookup after it throws KeyNotFoundException.
        if (!_serverBundles.ContainsKey(bundleName))
        {
            Debug.LogError("Bundle with name " + bundleName + " is absent");
        }

        var bundleParams = _serverBundles[bundleName];
        // The streaming entry replaces the server one only at the same full version; a newer
        // server version falls back to the server entry and its download.
        if (_streamingAssetsBundles.ContainsKey(bundleName))
        {
            var bundleParamsStreamingAssets = _streamingAssetsBundles[bundleName];
            if (bundleParamsStreamingAssets.fullVersion == bundleParams.fullVersion)
            {
                return bundleParamsStreamingAssets;
            }
        }

        return bundleParams;
    }

    private WWW CreateBundleWWW(string bundleName)
    {
        var bundleParams = GetBundleParams(bundleName);

        if (bundleParams.isStreamingAssets)
        {
            return new WWW(GetStreamingAssetsURL(bundleParams.fileName));
        }
        
        var url = bundleParams.fileName;
        var version = GetBundleFullVersion(bundleName);
        // Unity's versioned cache reads a bundle stored at this version locally; otherwise it
        // downloads the bundle and stores it under that version.
        return WWW.LoadFromCacheOrDownload(url, version);
    }

    private string GetStreamingAssetsURL(string fileName)
    {
        // Keeps only the file name, without directory or extension: "remote/ui.bundle" gives
        // streamingAssetsPath + "/Bundles/ui".
        string path = Application.streamingAssetsPath + "/Bundles/" + Path.GetFileNameWithoutExtension(fileName);
        return path;

    }

    private AssetBundlesVariant GetAssetBundleVariant()
    {
        GeneralSettings settings = ResourceManager.GetGeneralSettings();

        switch (settings.graphicsQuality)
        {
            case GeneralSettings.GraphicsQuality.ByScreenSize:
                // HD is chosen only when both sides exceed 900 pixels: 1920x1080 gives HD,
                // 1280x800 gives SD.
                return (Screen.height > 900 && Screen.width > 900) ? AssetBundlesVariant.GraphicsHD : AssetBundlesVariant.GraphicsSD;
            case GeneralSettings.GraphicsQuality.ForceSD:
                return AssetBundlesVariant.GraphicsSD;
            default:
                return AssetBundlesVariant.GraphicsHD;
        }
    }
}
