/*
 * Loads settings and assets either from Unity Resources or, for some getters, from the loaded
 * settings asset bundle, caching loaded objects in one static dictionary. Getters with their own
 * cache key store the first result under that name and then reuse it; GetResource caches under the
 * type name plus path and skips caching on a miss. Bundle-backed getters check the bundle on each
 * call and fall back to Resources only when it is not loaded. ClearCache empties both kinds of
 * entry.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ResourceManager
{
    /// <summary>
    /// Holds entries under two kinds of key: plain names such as "GeneralSettings" and
    /// type-plus-path keys built by GetResource, so one asset can sit here twice.
    /// </summary>
    private static Dictionary<string, Object> _cache = new Dictionary<string, Object>();

    public static GeneralSettings GetGeneralSettings()
    {
        var cacheKey = "GeneralSettings";
        if (_cache.ContainsKey(cacheKey))
        {
            return _cache[cacheKey] as GeneralSettings;
        }

        var generalSettings = GetResource<GeneralSettings>("GeneralSettings");

        // A missing asset is stored as null here too, so later calls return null without retrying
        // until ClearCache.
        _cache.Add(cacheKey, generalSettings);

        return generalSettings;
    }

    public static CurrencySettings GetCurrencySettings()
    {
        var cacheKey = "CurrencySettings";
        if (_cache.ContainsKey(cacheKey))
        {
            return _cache[cacheKey] as CurrencySettings;
        }

        var currencySettings = GetResource<CurrencySettings>("CurrencySettings");

        _cache.Add(cacheKey, currencySettings);

        return currencySettings;
    }

    public static GameSettings GetGameSettings()
    {
        // HasInstance is checked first so Instance is read only when the loader exists; the bundle
        // asset is not kept in this class's cache.
        if(MonoSingleton<AssetBundlesLoader>.HasInstance && MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded("settings"))
        {
            return MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<GameSettings>("settings", "Assets/Resources/GameSettings.asset", true);
        }

        return GetResource<GameSettings>("GameSettings");
    }

    public static CharactersSettings GetCharactersSettings()
    {
        if (MonoSingleton<AssetBundlesLoader>.HasInstance && MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded("settings"))
        {
            // Unlike the game settings, this bundle lookup uses a bare asset name rather than a
            // full asset path.
            return MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<CharactersSettings>("settings", "CharactersSettings", true);
        }

        return GetResource<CharactersSettings>("CharactersSettings");
    }

    public static AchievementsSettings GetAchievementsSettings()
    {
        var cacheKey = "AchievementsSettings";
        if (_cache.ContainsKey(cacheKey))
        {
            return _cache[cacheKey] as AchievementsSettings;
        }

        var achievementsSettings = GetResource<AchievementsSettings>("AchievementsSettings");

        _cache.Add(cacheKey, achievementsSettings);

        return achievementsSettings;
    }

    public static AdvertisementSettings GetAdvertisementSettings()
    {
        var cacheKey = "AdvertisementSettings";
        if (_cache.ContainsKey(cacheKey))
        {
            return _cache[cacheKey] as AdvertisementSettings;
        }

        var adSettings = GetResource<AdvertisementSettings>("AdvertisementSettings");

        _cache.Add(cacheKey, adSettings);

        return adSettings;
    }

    public static FontTexturesLoader GetFontTextureLoader()
    {
        // No named key here; caching comes only from GetResource.
        var fontLoader = GetResource<FontTexturesLoader>("FontTextureLoader");

        return fontLoader;
    }

    public static SafesSettings GetSafesSettings()
    {
        if (MonoSingleton<AssetBundlesLoader>.HasInstance && MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded("settings"))
        {
			return MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<SafesSettings>("settings", "SafesSettings", true);
        }

        return GetResource<SafesSettings>("SafesSettings");
    }

    public static AdvertisementRewardSettings GetAdvertisementRewardSettings()
    {
        var cacheKey = "AdvertisementRewardSettings";
        if (_cache.ContainsKey(cacheKey))
        {
            return _cache[cacheKey] as AdvertisementRewardSettings;
        }

        var advertisementRewardSettings = GetResource<AdvertisementRewardSettings>("AdvertisementRewardSettings");

        _cache.Add(cacheKey, advertisementRewardSettings);

        return advertisementRewardSettings;
    }

    public static TextAsset GetProductData()
    {
        if (MonoSingleton<AssetBundlesLoader>.HasInstance && MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded("settings"))
        {
			return MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<TextAsset>("settings", "Assets/Resources/StoreProductsData.txt", true);
        }

        return GetResource<TextAsset>("StoreProductsData");
    }

    public static TextAsset GetSpecialOffersData()
    {
        if (MonoSingleton<AssetBundlesLoader>.HasInstance && MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded("settings"))
        {
			return MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<TextAsset>("settings", "Assets/Resources/SpecialOffers.txt", true);
        }

        return GetResource<TextAsset>("SpecialOffers");
    }

    public static AnalyticsSettings GetAnalyticsSettings()
    {
        return GetResource<AnalyticsSettings>("AnalyticsSettings");
    }

    public static SpecialOffersSettings GetSpecialOffersSettings()
    {
        return GetResource<SpecialOffersSettings>("SpecialOffersSettings");
    }

    public static TextAsset GetLanguageFile(string path)
    {
        if (MonoSingleton<AssetBundlesLoader>.HasInstance && MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded("settings"))
        {
            // E.g. path "Strings" becomes Assets/Localization/Resources/Strings.xml in the bundle,
            // while the fallback loads Resources path "Strings".
            string assetPath = string.Format("Assets/Localization/Resources/{0}.xml", path);
			return MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<TextAsset>("settings", assetPath, true);
        }

        return GetResource<TextAsset>(path);
    }

    public static GameObject GetNavigationPoints()
    {
        var assetPath = "Navigations/Waypoints";
        if (MonoSingleton<AssetBundlesLoader>.HasInstance && MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded("settings"))
        {
            // The same relative path serves both sources; in the bundle it becomes
            // Assets/Resources/Navigations/Waypoints.prefab.
            string resourcePath = string.Format("Assets/Resources/{0}.prefab", assetPath);
            return MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<GameObject>("settings", resourcePath, true);
        }

        return GetResource<GameObject>(assetPath);
    }

    public static T GetAssetByReference<T>(string reference) where T : Object
    {
        // The reference object is loaded from AssetReferences/<reference>; a missing object or one
        // with no asset gives null, logged in debug mode.
        var refSo = GetResource<AssetReferenceSO>("AssetReferences", reference);
        if(refSo == null || refSo.asset == null)
        {
            if (GetGeneralSettings().DebugMode)
            {
                Debug.LogError("asset is null " + reference);
            }
            return null;
        }
        // A direct cast, so an asset of another type throws InvalidCastException rather than
        // returning null.
        return (T)refSo.asset;
    }

    public static T GetResource<T>(string path, string prefabName = "") where T: Object
    {
        var fullPath = path;
        // A non-empty prefabName is appended as a sub-path, e.g. ("AssetReferences", "Hero") loads
        // AssetReferences/Hero.
        if(prefabName != string.Empty && prefabName.Length > 0)
        {
            fullPath = fullPath + "/" + prefabName;
        }

        // Type.ToString gives the full type name, so GetResource<TextAsset>("SpecialOffers") keys
        // as UnityEngine.TextAssetSpecialOffers; the same path under different types gets separate
        // entries.
        var key = typeof(T) + fullPath;
        if (!_cache.ContainsKey(key))
        {
            var res = Resources.Load<T>(fullPath);
            if (res != null)
            {
                _cache.Add(key, res);
            }
            else
            {
                // Misses are not cached, so each later call tries Resources.Load again.
                return null;
            }
        }

        return _cache[key] as T;
    }

    public static void ClearCache()
    {
        _cache.Clear();
        // Unloading starts an asynchronous operation that is not awaited here.
        Resources.UnloadUnusedAssets();
    }
}
