/*
 * Central access point for settings and content assets. Most settings getters take the asset from
 * the "settings" asset bundle when an AssetBundlesLoader exists and has loaded it. Otherwise they
 * fall back to Resources through GetResource, which caches each loaded object by type and path
 * until ClearCache. Some getters read the bundle with no fallback and need the loader instance.
 * Location lookups try the shared location_all bundle first, then each loaded location bundle.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ResourceManager
{
    /// <summary>
    /// Holds references to every object loaded through GetResource, keyed by type name plus path;
    /// entries stay until ClearCache.
    /// </summary>
    private static Dictionary<string, Object> _cache = new Dictionary<string, Object>();

    public static GeneralSettings GetGeneralSettings()
    {
        return GetResource<GeneralSettings>("GeneralSettings");
    }

    public static GameSettings GetGameSettings()
    {
        // Both checks are needed: without a loader instance or a loaded settings bundle, the
        // Resources copy is used.
        if (MonoSingleton<AssetBundlesLoader>.HasInstance &&
            MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded("settings"))
        {
            return MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<GameSettings>("settings",
                "Assets/Resources/GameSettings.asset");
        }

        return GetResource<GameSettings>("GameSettings");
    }

    public static FontTexturesLoader GetFontTextureLoader()
    {
        return GetResource<FontTexturesLoader>("FontTextureLoader");
    }

    public static TextAsset GetProductData()
    {
        if (MonoSingleton<AssetBundlesLoader>.HasInstance &&
            MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded("settings"))
        {
            return MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<TextAsset>("settings",
                "Assets/Resources/StoreProductsData.txt");
        }

        return GetResource<TextAsset>("StoreProductsData");
    }

    public static TextAsset GetSpecialOffersData()
    {
        if (MonoSingleton<AssetBundlesLoader>.HasInstance &&
            MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded("settings"))
        {
            return MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<TextAsset>("settings",
                "Assets/Resources/SpecialOffers.txt");
        }

        return GetResource<TextAsset>("SpecialOffers");
    }

    public static AnalyticsSettings GetAnalyticsSettings()
    {
        if (MonoSingleton<AssetBundlesLoader>.HasInstance &&
            MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded("settings"))
        {
            return
                MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<AnalyticsSettings>("settings",
                    "Assets/Resources/AnalyticsSettings.asset");
        }

        return GetResource<AnalyticsSettings>("AnalyticsSettings");
    }

    public static AdsSettings GetAdsSettings()
    {
        if (MonoSingleton<AssetBundlesLoader>.HasInstance &&
            MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded("settings"))
        {
            return
                MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<AdsSettings>("settings",
                    "Assets/Resources/AdsSettings.asset");
        }

        return GetResource<AdsSettings>("AdsSettings");
    }

    public static TournamentSettings GetTournamentSettings()
    {
        if (MonoSingleton<AssetBundlesLoader>.HasInstance &&
            MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded("settings"))
        {
            // Looked up by asset name instead of a full asset path.
            return
                MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<TournamentSettings>("settings",
                    "TournamentSettings");
        }

        return GetResource<TournamentSettings>("TournamentSettings");
    }

    public static RouletteSettingsAsset GetRouletteSettings()
    {
        // Unlike the getters above, there is no HasInstance check or Resources fallback here.
        return
            MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<RouletteSettingsAsset>("settings",
                "RouletteSettings");
    }

    public static RouletteItemsCollection GetRouletteItemsCollections()
    {
        return
            MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<RouletteItemsCollection>("settings",
                "RouletteItemsCollection");
    }

    public static RemindersLocalSettings GetRemindersLocalSettings()
    {
        if (MonoSingleton<AssetBundlesLoader>.HasInstance &&
            MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded("settings"))
        {
            return
                MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<RemindersLocalSettings>("settings",
                    "RemindersLocalSettings");
        }

        return GetResource<RemindersLocalSettings>("RemindersLocalSettings");
    }

    public static UsersFeedbackSettings GetUserFeedbackSettings()
    {
        if (MonoSingleton<AssetBundlesLoader>.HasInstance &&
            MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded("settings"))
        {
            return
                MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<UsersFeedbackSettings>("settings",
                    "UserFeedbackSettings");
        }

        return GetResource<UsersFeedbackSettings>("UserFeedbackSettings");
    }

    public static TextAsset GetLanguageFile(string path)
    {
        if (MonoSingleton<AssetBundlesLoader>.HasInstance &&
            MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded("settings"))
        {
            // Example: path "en" is read as Assets/Localization/Resources/en.xml from the bundle,
            // or as Resources path "en" otherwise.
            var assetPath = string.Format("Assets/Localization/Resources/{0}.xml", path);
            return
                MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<TextAsset>("settings",
                    assetPath);
        }

        return GetResource<TextAsset>(path);
    }

    public static SocialSettings GetSocialSettings()
    {
        // Also reads the bundle with no fallback.
        return MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<SocialSettings>(
            "settings",
            "Social");
    }        

    public static GameObject GetNavigationPoints()
    {
        return MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>("settings",
            "Waypoints");
    }

    public static T GetDialogunAsset<T>(string assetName) where T : Object
    {
        // AppendVariantName adds the loader's variant to the bundle name before lookup, so the
        // chosen variant decides which dialogues bundle is read.
        var dialoguesBundleName =
            MonoSingleton<AssetBundlesLoader>.Instance.AppendVariantName("dialogues");
        return MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<T>(dialoguesBundleName, assetName);
    }

    public static T GetLocationAsset<T>(string folder, string fileName, string extension) where T : Object
    {
        // The shared location_all bundle is tried first.
        var asset = MonoSingleton<AssetBundlesLoader>.Instance
            .GetResourceAsset<T>("location_all",
                folder, fileName, extension);

        // Loaded location bundles are searched in the order returned and the first hit wins;
        // without a GameController, the location_all result is returned even if it is null.
        if (asset == null && MonoSingleton<GameController>.HasInstance)
        {
            foreach (var bundleName in MonoSingleton<GameController>.Instance.Locations
                .GetLoadedBundlesByLocationIndex())
            {
                asset = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<T>(bundleName, folder, fileName,
                    extension);
                if (asset != null)
                    return asset;
            }
        }

        return asset;
    }

    public static T GetLocationAssetByName<T>(string name) where T : Object
    {
        var asset =
            MonoSingleton<AssetBundlesLoader>.Instance
                .GetBundleAssetByName<T>("location_all", name);

        // Same two-step search as GetLocationAsset, but by asset name.
        if (asset == null && MonoSingleton<GameController>.HasInstance)
        {
            foreach (var bundleName in MonoSingleton<GameController>.Instance.Locations
                .GetLoadedBundlesByLocationIndex())
            {
                asset = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<T>(bundleName, name);
                if (asset != null)
                    return asset;
            }
        }

        return asset;
    }


    public static T GetResource<T>(string path, string prefabName = "") where T : Object
    {
        string fullPath = path;
        // A non-empty prefabName is joined with a slash: path "UI" and prefabName "Button" load
        // "UI/Button".
        if (prefabName != string.Empty && prefabName.Length > 0)
            fullPath = fullPath + "/" + prefabName;


        // The type is part of the key, so the same path loaded as two types gives two entries.
        string key = typeof(T) + fullPath;
        if (!_cache.ContainsKey(key))
        {
            var obj = Resources.Load<T>(fullPath);
            // Failed loads are not cached, so a missing resource is retried by Resources.Load on
            // every call.
            if (obj != null)
            {
                _cache.Add(key, obj);
            }
            else
            {
                return null;
            }
        }

        return _cache[key] as T;
    }

    public static void ClearCache()
    {
        _cache.Clear();
        // Clearing the dictionary first drops its references, which lets UnloadUnusedAssets free
        // those objects if nothing else holds them.
        Resources.UnloadUnusedAssets();
    }
}
