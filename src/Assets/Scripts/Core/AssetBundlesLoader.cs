/*
 * Downloads Unity asset bundles through coroutines, one at a time, and serves assets out of them
 * from per-bundle caches. LoadAssetBundle reserves a name in the loading map. The coroutine waits
 * for the shared current-URL field to clear, then takes the URL and version from server parameters
 * or from a streaming-assets copy whose version matches. Each loaded bundle goes into a static
 * bundle cache and raises OnAssetBundleLoad. A failed required bundle is recorded and then either
 * reported to the chapter loader or retried after the connection popup calls back. Asset getters
 * load only from bundles already in that cache, so a caller must load a bundle and wait for it
 * before asking for its assets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.Text.RegularExpressions;

/// <summary>
/// Управляет загрузкой сборок и ресурсов из них
/// </summary>
public class AssetBundlesLoader : MonoSingleton<AssetBundlesLoader>
{
	public struct AssetRequest<T> where T : UnityEngine.Object
	{
		public T asset;
		public AssetBundleRequest request;
	}

    /// <summary>
    /// Выбранный вариант сборки
    /// </summary>
    public enum AssetBundlesVariant
    {
        GraphicsHD,
        GraphicsSD
    }


    /// <summary>
    /// Pairs a loaded bundle with the version number it was requested with, which
    /// IsAssetBundleLoaded reports through its out parameter.
    /// </summary>
    public struct AssetBundleCached
    {
        public AssetBundle Bundle;
        public int Version;
    }

    /// <summary>
    /// Кэш сборок, уже загруженных в память
    /// </summary>
    static Dictionary<string, AssetBundleCached> _bundlesCache = new Dictionary<string, AssetBundleCached>();
    /// <summary>
    /// Кэш загруженных ресурсов. Доступ по ключу bundleName - [имя сборки], path - [путь до ресурса]
    /// </summary>
    Dictionary<string, Dictionary<string, UnityEngine.Object>> _assetsCache = new Dictionary<string, Dictionary<string, UnityEngine.Object>>();

    /// <summary>
    /// Кэш загруженных ресурсов с саб-объектами
    /// </summary>
    Dictionary<string, Dictionary<string, UnityEngine.Object[]>> _assetsWSACache = new Dictionary<string, Dictionary<string, UnityEngine.Object[]>>();

    /// <summary>
    /// Кэш запросов загрузки сборок
    /// </summary>
    Dictionary<string, UnityWebRequest> _bundlesLoadingWWW = new Dictionary<string, UnityWebRequest>();
    /// <summary>
    /// Сборки которые не удалось загрузить
    /// </summary>
    List<string> _bundlesLoadFailed = new List<string>();
    /// <summary>
    /// Параметры доступных сборок, полученные с сервера
    /// </summary>
    Dictionary<string, BundleParams> _serverBundles = new Dictionary<string, BundleParams>();
    /// <summary>
    /// Параметры сборок которые были склонированы со streaming assets
    /// </summary>
    Dictionary<string, BundleParams> _streamingBundles = new Dictionary<string, BundleParams>();

    /// <summary>
    /// Кэш имен сборок
    /// </summary>
    Dictionary<string, string> _bundleVariants = new Dictionary<string, string>();
    
    AssetBundlesVariant _variant;
    /// <summary>
    /// URL of the one download in flight; while it is non-empty, every other load coroutine waits,
    /// so downloads run strictly one after another.
    /// </summary>
    string _currentLoadingBundle = String.Empty;

    /// <summary>
    /// Also true while a bundle is only queued behind another download, because its name is
    /// reserved before the download starts.
    /// </summary>
    public bool HasLoadingBundles { get { return _bundlesLoadingWWW.Count > 0; } }

    /// <summary>
    /// Raised with the bundle name only after the bundle has been stored in the cache; it is never
    /// raised for a failed load.
    /// </summary>
    public event Action<string> OnAssetBundleLoad;

    /// <summary>
    /// Runs in a fixed order: leftover static bundles are released first, then the quality variant
    /// is fixed once for the whole session, and the object is kept across scene loads.
    /// </summary>
    protected override void Init()
    {
        base.Init();
        UnloadAssetBundles();
        _variant = CalculateAssetBundleVariant();
        Debug.Log("Bundle Variant " + _variant);
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Загружает указанный в аргументах ресурс. С учетом фильтров качества сборки
    /// </summary>
    public T GetResourceAsset<T>(string bundleName, string path, string assetName, string extension, bool useAssetsCache = true) where T : UnityEngine.Object
    {
        // Builds a path under Assets/Prefabs/ResBundles; for example, path ui, name icon and
        // extension png give Assets/Prefabs/ResBundles/ui/icon.png.
        string fullPath = String.Format("{0}/{1}/{2}.{3}", "Assets/Prefabs/ResBundles", path, assetName, extension);
        return GetBundleAsset<T>(bundleName, fullPath, useAssetsCache);
    }

    /// <summary>
    /// Resolves the asset by its name within the bundle rather than by a full path, and always uses
    /// the asset cache.
    /// </summary>
    public T GetResourceAsset<T>(string bundleName, string path, string assetName) where T : UnityEngine.Object
    {
        return GetBundleAssetByName<T>(bundleName, assetName);
    }

    public TextAsset GetSettingsXMLAsset(string path, string assetName)
    {
        return GetSettingsAsset<TextAsset>("settings", path, assetName, "xml");
    }

    public TextAsset GetLevelSettingsXMLAsset(string path, string assetName)
    {
        return GetSettingsAsset<TextAsset>("settings_levels", path, assetName, "xml");
    }

    /// <summary>
    /// The asset is loaded and cached as a ScriptableObject and then cast with as, so an asset of
    /// another type yields null rather than an exception; the typed getters below work the same
    /// way.
    /// </summary>
    public IStagesContainer GetActionAsset(string path, string assetName)
    {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName, "asset") as IStagesContainer;
    }

    public EventPackSettings GetEventPackSettingsAsset(string path, string assetName)
    {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName, "asset") as EventPackSettings;
    }

    public Business.BusinessPackSettings GetBusinessPackSettingsAsset()
    {
        // A null path makes GetSettingsAsset look in the root of Assets/SettingsBundles.
        return GetBusinessPackSettingsAsset(null, "BusinessPackSettings");
    }

    public Business.BusinessPackSettings GetBusinessPackSettingsAsset(string path, string assetName)
    {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName, "asset") as Business.BusinessPackSettings;
    }

    public AdvertisementSettings GetAdvertisementSettingsAsset(string path, string assetName)
    {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName, "asset") as AdvertisementSettings;
    }

    public Gifts.AllGiftsPacks GetAllGiftsPacksAsset(string path, string assetName)
    {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName, "asset") as Gifts.AllGiftsPacks;
    }

    public Shop.ShopPacksStorage GetShopSettings(string path, string assetName)
    {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName, "asset") as Shop.ShopPacksStorage;
    }

    public Assets.Scripts.Quests.QuestsDatabase GetQuestsDatabase(string path, string assetName)
    {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName, "asset") as Assets.Scripts.Quests.QuestsDatabase;
    }

    public CharacterCustomizationAssetsStorage GetCharacterCustomizationAssetsStorage(string path, string assetName)
    {
        return GetSettingsAsset<CharacterCustomizationAssetsStorage>("settings", path, assetName, "asset");
    }

    public CharacterFeedingAssetsStorage GetCharacterFeedingAssetsStorage(string path, string assetName)
    {
        return GetSettingsAsset<CharacterFeedingAssetsStorage>("settings", path, assetName, "asset");
    }

    public SharingSettings GetSharingSettings(string path, string assetName)
    {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName, "asset") as SharingSettings;
    }

    /// <summary>
    /// These patterns are tested in order in AppendVariantName; the location_ check runs first, so
    /// any name containing location_ keeps its name even if a later pattern would also match.
    /// </summary>
    private static Regex _ignorePostfixRegex = new Regex("location_");
    private static Regex _locBundleRegex = new Regex("loc[0-9]+_(?:rep|def)_sprites_");
    private static Regex _locBuildingAnimsBundleRegex = new Regex("loc[0-9]+_building_anims_");
    private static Regex _decorBundleRegex = new Regex("decor_sprites_");
    /// <summary>
    /// Получает отставляет в имени бандла постфикс качества (если выбранному варианту настроек качества соответствует другой бандл)
    /// </summary>
    private string AppendVariantName(string bundleName)
    {
        // With LoadOnlyHD set, every bundle keeps its given name whatever the device memory.
        if (ResourceManager.GetGeneralSettings().LoadOnlyHD)
        {
            return bundleName;
        }
        if (_variant == AssetBundlesVariant.GraphicsSD)
        {
            // выставляем постфикс для бандлов, которые не используют локационные билдинги анимс или декоративные бандлы, но имеют постфикс
            if ("building_anims".Equals(bundleName)) 
            {
                // building_anims and dialogues match none of the patterns below, so they get the
                // SD postfix from game settings appended by exact name.
                return "building_anims_" + ResourceManager.GetGameSettings().BundlesPostfixSD;
            }
            if ("dialogues".Equals(bundleName))
            {
                return "dialogues_" + ResourceManager.GetGameSettings().BundlesPostfixSD;
            }
            
            // игнорируем location_sprites_* бандлы
            if (_ignorePostfixRegex.IsMatch(bundleName)) 
            {
                return bundleName;
            }
            
            // выставляем постфикс для location_sprites_* бандлов
            if (_locBundleRegex.IsMatch(bundleName))
            {
                // Keeps only the matched prefix and appends the postfix; for example,
                // loc3_rep_sprites_big becomes loc3_rep_sprites_ followed by the SD postfix, and
                // anything after the prefix is dropped.
                return _locBundleRegex.Match(bundleName).Value + ((_variant == AssetBundlesVariant.GraphicsSD) ? ResourceManager.GetGameSettings().BundlesPostfixSD : ResourceManager.GetGameSettings().BundlesPostfixHD);
            }
            // выставляем постфикс для локационных билдинг анимс бандлов
            if (_locBuildingAnimsBundleRegex.IsMatch(bundleName))
            {
                return _locBuildingAnimsBundleRegex.Match(bundleName).Value + ((_variant == AssetBundlesVariant.GraphicsSD) ? ResourceManager.GetGameSettings().BundlesPostfixSD : ResourceManager.GetGameSettings().BundlesPostfixHD);
            }
            
            // выставляем постфикс для декоративных бандлов
            if (_decorBundleRegex.IsMatch(bundleName))
            {
                return _decorBundleRegex.Match(bundleName).Value + ((_variant == AssetBundlesVariant.GraphicsSD) ? ResourceManager.GetGameSettings().BundlesPostfixSD : ResourceManager.GetGameSettings().BundlesPostfixHD);
            }
        }

        // HD devices, and SD names that match no rule, keep the name unchanged.
        return bundleName;
    }

    /// <summary>
    /// systemMemorySize is in megabytes: 1500 gives SD, 2000 or more gives HD, and 0 (size not
    /// reported) also gives HD.
    /// </summary>
    public static AssetBundlesVariant CalculateAssetBundleVariant()
    {
        if (SystemInfo.systemMemorySize < 2000 && SystemInfo.systemMemorySize > 0)
        {
            return AssetBundlesVariant.GraphicsSD;
        }
        return AssetBundlesVariant.GraphicsHD;
    }

    /// <summary>
    /// For each renderer, including those on inactive children, this swaps the material's shader
    /// for the one of the same name found at runtime and leaves it alone when none is found;
    /// because it edits sharedMaterial, every object sharing that material is affected.
    /// </summary>
    private void FixBundleGameObjectRenderers(GameObject go)
    {
        Renderer[] rs = go.GetComponentsInChildren<Renderer>(true);

        foreach (Renderer r in rs)
        {
            if (r != null && r.sharedMaterial != null)
            {
                var serializedShader = r.sharedMaterial.shader;
                var realShader = Shader.Find(serializedShader.name);
                if (realShader != null)
                {
                    r.sharedMaterial.shader = realShader;
                }
            }
        }
    }

    IEnumerator LoadAssetBundleWWW(string bundleName, bool necessaryLoad = true)
    {
        // Caching must be ready before versioned cache lookups and the expiration setting below
        // can be used.
        while(!Caching.ready)
        {
            yield return null;
        }

        // The check is repeated here because another coroutine may have reserved or finished the
        // same bundle while this one waited for Caching.
        if (_bundlesCache.ContainsKey(bundleName) || _bundlesLoadingWWW.ContainsKey(bundleName))
            yield break;

        // Reserves the name with a null request before waiting, so a repeat LoadAssetBundle call
        // for the same bundle starts no second coroutine.
        _bundlesLoadingWWW.Add(bundleName, null);

        while (!string.IsNullOrEmpty(_currentLoadingBundle))
        {
            yield return null;
        }

        Caching.expirationDelay = ResourceManager.GetGeneralSettings().CacheExpirationDelay;

        string bundleURL;
        int bundleVersion;
        try
        {
            // Both lookups can throw KeyNotFoundException when the bundle has no known parameters;
            // the reservation is dropped before rethrowing so the name can be loaded later.
            bundleURL = GetBundleURL(bundleName);
            bundleVersion = GetBundleFullVersion(bundleName);
        }
        catch
        {
            _bundlesLoadingWWW.Remove(bundleName);
            throw;
        }

        // From here every other load waits until this download clears the field, on success or on
        // failure.
        _currentLoadingBundle = bundleURL;

        if (ResourceManager.GetGeneralSettings().DebugBundleLoading)
        {
            Debug.Log("Load Asset Bundle url: " + bundleURL);
        }

        if (bundleURL.StartsWith("jar:file://"))
        {
            StartCoroutine(LoadAssetBundleWWWReq(bundleName, bundleURL, bundleVersion, necessaryLoad));
            yield break;
        }

        // Requests the bundle through Unity's versioned cache with CRC 0, which turns CRC checking
        // off; the same URL and version can be served from the local cache.
        using (UnityWebRequest www = UnityWebRequest.GetAssetBundle(bundleURL, (uint) bundleVersion, 0))
        {
            _bundlesLoadingWWW[bundleName] = www;
            www.Send();

            string error = null;
            float loadTime = 0;
            float totalLoadTime = 0;
            float progress = 0;
            float stepProgress = 0;
            int frameCount = 0;

            // Stops when the request finishes, reports an error, or the stall check below sets its
            // own error.
            while (!www.isDone && !www.isError && string.IsNullOrEmpty(error))
            {
                error = www.error;

                loadTime += Time.unscaledDeltaTime;
                totalLoadTime += Time.unscaledDeltaTime;

                progress = www.downloadProgress;

                frameCount++;

                // Progress is sampled in 40-second windows of unscaled time: if it rose by no more
                // than Epsilon since the last window, and more than five frames passed in this
                // one, the load is treated as a timeout; for example, 0.30 at both checks ends the
                // download.
                if (loadTime >= 40f)
                {
                    if (progress - stepProgress <= Mathf.Epsilon && frameCount > 5)
                    {
                        error = "Timeout error";
                    }


                    loadTime = 0;
                    stepProgress = progress;
                    frameCount = 0;
                }
                yield return null;
            }

            // On failure the reservation and the queue lock are released first, so other loads can
            // continue and a retry is possible.
            if (www.isError || !string.IsNullOrEmpty(error))
            {
                if (string.IsNullOrEmpty(error))
                {
                    error = www.error;
                }

                if (ResourceManager.GetGeneralSettings().DebugBundleLoading)
                {
                    Debug.LogFormat("Load Asset Bundle Error: {0}, error: {1}", 
                        bundleName, 
                        error);
                }

                _bundlesLoadingWWW.Remove(bundleName);
                _currentLoadingBundle = null;
                // A bundle loaded with necessaryLoad false fails silently and is not queued for a
                // retry.
                if (necessaryLoad)
                {
                    if (!_bundlesLoadFailed.Contains(bundleName))
                        _bundlesLoadFailed.Add(bundleName);

                    // During a chapter load the failure goes to GameController and no popup is
                    // shown; otherwise the popup's callback starts a retry of all recorded
                    // failures.
                    if (GameController.LoadingNewChapter)
                    {
                        if (ResourceManager.GetGeneralSettings().DebugBundleLoading)
                        {
                            Debug.LogError("Cant load new chapter!");
                        }
                        GameController.Instance.OnLoadNewChapterFailed();
                        yield break;
                    }
                    else
                    {
                        if (ResourceManager.GetGeneralSettings().DebugBundleLoading)
                        {
                            Debug.Log("Show LostConnection popup");
                        }

                        UIMainController.Instance.GetWindow<UINeedInternetConnectionPopup>("NeedInternetConnection")
                            .OpenPopupCheckConnection(TryReloadFailesBundles);
                    }
                }
                yield break;
            }

            AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(www);
            // The bundle is cached before the reservation is removed, so the name is never missing
            // from both maps at once and a concurrent LoadAssetBundle call cannot start a
            // duplicate download.
            _bundlesCache.Add(bundleName, new AssetBundleCached() { Bundle = bundle, Version = bundleVersion});
            _bundlesLoadingWWW.Remove(bundleName);
            _currentLoadingBundle = null;
        }

        if (OnAssetBundleLoad != null)
            OnAssetBundleLoad(bundleName);

        if (ResourceManager.GetGeneralSettings().DebugBundleLoading)
        {
            Debug.Log("Finished load Asset Bundle " + bundleName);
        }
    }

    IEnumerator LoadAssetBundleWWWReq(string bundleName, string bundleURL, int bundleVersion, bool necessaryLoad = true)
    {
        using (WWW www = WWW.LoadFromCacheOrDownload(bundleURL, bundleVersion))
        {
            // Stores an empty request only so the name shows as in progress; no download runs
            // through that request object.
            _bundlesLoadingWWW[bundleName] = new UnityWebRequest();
            while (!www.isDone && string.IsNullOrEmpty(www.error))
                yield return null;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogFormat("Load Asset Bundle Error: {0}, error: {1}",
                    bundleName,
                    www.error);
                _bundlesLoadingWWW.Remove(bundleName);
                _currentLoadingBundle = null;
                if (necessaryLoad)
                {
                    if (!_bundlesLoadFailed.Contains(bundleName))
                        _bundlesLoadFailed.Add(bundleName);

                    if (GameController.LoadingNewChapter)
                    {
                        if (ResourceManager.GetGeneralSettings().DebugBundleLoading)
                        {
                            Debug.LogError("Cant load new chapter!");
                        }
                        GameController.Instance.OnLoadNewChapterFailed();
                        yield break;
                    }
                    else
                    {
                        if (ResourceManager.GetGeneralSettings().DebugBundleLoading)
                        {
                            Debug.Log("Show LostConnection popup");
                        }

                        UIMainController.Instance.GetWindow<UINeedInternetConnectionPopup>("NeedInternetConnection")
                            .OpenPopupCheckConnection(TryReloadFailesBundles);
                    }
                }
                yield break;
            }

            AssetBundle bundle = www.assetBundle;
            _bundlesCache.Add(bundleName, new AssetBundleCached() { Bundle = bundle, Version = bundleVersion });
            _bundlesLoadingWWW.Remove(bundleName);
            _currentLoadingBundle = null;
        }

        if (OnAssetBundleLoad != null)
            OnAssetBundleLoad(bundleName);

        if (ResourceManager.GetGeneralSettings().DebugBundleLoading)
        {
            Debug.Log("Finished load Asset Bundle " + bundleName);
        }
    }

    void TryReloadFailesBundles(PopupCallbackParameters obj)
    {
        StartCoroutine(ReloadFailedBundlesRoutine());
    }

    /// <summary>
    /// Waits until nothing is loading so none of the retried names is still reserved; the list is
    /// copied and cleared first so that failures during the retry are recorded again from scratch.
    /// </summary>
    IEnumerator ReloadFailedBundlesRoutine()
    {
        while(_bundlesLoadingWWW.Count > 0)
        {
            yield return null;
        }

        List<string> bundlesLoadFailed = new List<string>(_bundlesLoadFailed);

        _bundlesLoadFailed.Clear();

        foreach(string bundleName in bundlesLoadFailed)
        {
            LoadAssetBundle(bundleName, true);
        }
    }

    void UnloadAssetBundles()
    {
        foreach (var pair in _bundlesCache)
        {
            // Unload(false) frees the bundle data but keeps any objects already loaded from it.
            pair.Value.Bundle.Unload(false);
        }
        _bundlesCache.Clear();
    }

    /// <summary>
    /// Returns null, with a logged error, when the bundle has not been loaded; assets are never
    /// loaded on demand here.
    /// </summary>
    T LoadAssetFromBundle<T>(string bundleName, string path) where T : UnityEngine.Object
    {
        AssetBundleCached cachedBU;
        if (!_bundlesCache.TryGetValue(bundleName, out cachedBU))
        {
            Debug.LogError("Cant find cached bundle: " + bundleName);
            return null;
        }

        return cachedBU.Bundle.LoadAsset<T>(path);
    }

    T[] LoadAssetWithSubAssetsFromBundle<T>(string bundleName, string path) where T : UnityEngine.Object
    {
        AssetBundleCached cachedBU;
        if (!_bundlesCache.TryGetValue(bundleName, out cachedBU))
        {
            Debug.LogError("Cant find cached bundle: " + bundleName);
            return null;
        }

        return cachedBU.Bundle.LoadAssetWithSubAssets<T>(path);
    }

    T LoadAssetFromBundleByName<T>(string bundleName, string assetName) where T : UnityEngine.Object
    {
        AssetBundleCached cachedBU;
        if (!_bundlesCache.TryGetValue(bundleName, out cachedBU))
        {
            Debug.LogError("Cant find cached bundle: " + bundleName);
            return null;
        }

        return cachedBU.Bundle.LoadAsset<T>(assetName);
    }

    /// <summary>
    /// Returns null without starting a download when the bundle named by the reference is not
    /// loaded yet.
    /// </summary>
    public T GetBundleAsset<T>(AssetRefInfo refInfo, bool useAssetCache = true) where T : UnityEngine.Object
    {
        if (!string.IsNullOrEmpty(refInfo.bundleName) && IsAssetBundleLoaded(refInfo.bundleName))
        {
            return GetBundleAsset<T>(refInfo.bundleName, refInfo.assetPath, useAssetCache);
        }
        return null;
    }

    public T GetBundleAssetByName<T>(AssetRefInfo refInfo, bool useAssetCache = true) where T : UnityEngine.Object
    {
        if (!string.IsNullOrEmpty(refInfo.bundleName) && IsAssetBundleLoaded(refInfo.bundleName))
        {
            return GetBundleAssetByName<T>(refInfo.bundleName, refInfo.assetName, useAssetCache);
        }
        return null;
    }

    /// <summary>
    /// Looks the clip up by name and always caches it under the bundle named in the audio data.
    /// </summary>
    public AudioClip GetSoundByAudioData(AudioData audioData)
    {
        if (!string.IsNullOrEmpty(audioData.bundleName) && IsAssetBundleLoaded(audioData.bundleName))
        {
            return GetBundleAssetByName<AudioClip>(audioData.bundleName, audioData.clipName);
        }
        return null;
    }

    public T GetSettingsAsset<T>(string bundleName, string path, string assetName, string extension) where T : UnityEngine.Object
    {
        string fullPath;
        if (string.IsNullOrEmpty(path))
        {
            // An empty or null path puts the file at the root; for example, path levels, name L1
            // and extension xml give Assets/SettingsBundles/levels/L1.xml, while an empty path
            // gives Assets/SettingsBundles/L1.xml.
            fullPath = String.Format("{0}/{1}.{2}", "Assets/SettingsBundles", assetName, extension);
        }
        else
        {
            fullPath = String.Format("{0}/{1}/{2}.{3}", "Assets/SettingsBundles", path, assetName, extension);
        }
        
        return GetBundleAsset<T>(bundleName, fullPath);
    }

    public T[] GetBundleAssetWithSubAssets<T>(string bundleName, string fullPath, bool useAssetCache = true) where T : UnityEngine.Object
    {
        if(!_assetsWSACache.ContainsKey(bundleName))
        {
            _assetsWSACache.Add(bundleName, new Dictionary<string, UnityEngine.Object[]>());
        }

        // Same type-plus-path key as GetBundleAsset, but stored in a separate cache, so
        // whole-asset and sub-asset loads of one path do not collide.
        string assetKey = typeof(T) + fullPath;

        if (!_assetsWSACache[bundleName].ContainsKey(assetKey))
        {
            T[] res = null;
            if (!IsBundlesDisabled())
            {
                res = LoadAssetWithSubAssetsFromBundle<T>(bundleName, fullPath);
            }

            // With caching off the result is returned without being stored, but the empty
            // per-bundle dictionary created above is kept.
            if (!useAssetCache)
                return res;

            _assetsWSACache[bundleName].Add(assetKey, res);
        }

        return _assetsWSACache[bundleName][assetKey] as T[];
    }

    public T GetBundleAsset<T>(string bundleName, string fullPath, bool useAssetCache = true) where T : UnityEngine.Object
    {
        if (!_assetsCache.ContainsKey(bundleName))
        {
            _assetsCache.Add(bundleName, new Dictionary<string, UnityEngine.Object>());
        }

        string assetKey = typeof(T) + fullPath;

        // A null result is stored too, so a failed lookup is not retried until UnloadAssetBundle
        // drops this bundle's cache.
        if (!_assetsCache[bundleName].ContainsKey(assetKey))
        {
            T res = null;
            if (!IsBundlesDisabled())
            {
                res = LoadAssetFromBundle<T>(bundleName, fullPath);
                if (res == null) Debug.LogError("Cant load bundle asset: " + fullPath);
            }

            if (!useAssetCache)
                return res;

            _assetsCache[bundleName].Add(assetKey, res);
        }

        // The cast with as returns null if the entry holds an object of another type.
        return _assetsCache[bundleName][assetKey] as T;
    }

    public T GetBundleAssetByName<T>(string bundleName, string assetName, bool useAssetCache = true) where T : UnityEngine.Object
    {
        if (!_assetsCache.ContainsKey(bundleName))
        {
            _assetsCache.Add(bundleName, new Dictionary<string, UnityEngine.Object>());
        }

        // Keys by asset name rather than path but shares _assetsCache with GetBundleAsset, so a
        // path key and a name key for one asset are separate entries.
        string assetKey = typeof(T) + assetName;

        if (!_assetsCache[bundleName].ContainsKey(assetKey))
        {
            T res = null;
            if (!IsBundlesDisabled())
            {
                res = LoadAssetFromBundleByName<T>(bundleName, assetName);
                if (res == null) Debug.LogErrorFormat("Cant load bundle asset {0} from bundle {1}", assetName, bundleName);
            }

            if (!useAssetCache)
                return res;

            _assetsCache[bundleName].Add(assetKey, res);
        }

        return _assetsCache[bundleName][assetKey] as T;
    }

    public bool IsAssetBundleLoaded(string bundleName)
    {
        if (IsBundlesDisabled())
            return true;
        return _bundlesCache.ContainsKey(bundleName);
    }

    /// <summary>
    /// version is -1 when bundles are disabled and 0 when the bundle is not loaded; otherwise it is
    /// the version the bundle was requested with.
    /// </summary>
    public bool IsAssetBundleLoaded(string bundleName, out int version)
    {
        if (IsBundlesDisabled())
        {
            version = -1;
            return true;
        }

        bool result = _bundlesCache.ContainsKey(bundleName);
        version = result ? _bundlesCache[bundleName].Version : 0;
        return result;
    }

    public AssetBundle GetLoadedAssetBundle(string bundleName)
    {
        if (_bundlesCache.ContainsKey(bundleName))
        {
            return _bundlesCache[bundleName].Bundle;
        }
        return null;
    }

    public void LoadAssetBundle(string bundleName, bool necessaryLoad = true)
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.Log("Bundle name to load = " + bundleName);
        }

        // Duplicate calls for a loaded or reserved bundle do nothing; the coroutine checks again
        // after waiting for Caching.
        if (!_bundlesCache.ContainsKey(bundleName) && !_bundlesLoadingWWW.ContainsKey(bundleName))
        {
            StartCoroutine(LoadAssetBundleWWW(bundleName, necessaryLoad));
        }
    }

    /// <summary>
    /// Returns silently for a bundle that is not loaded. Otherwise the bundle's asset caches are
    /// dropped before unloading, so later lookups load from scratch instead of returning objects
    /// tied to the old bundle. Passing true for unloadAllLoadedObjects also destroys assets already
    /// taken from it.
    /// </summary>
    public void UnloadAssetBundle(string bundleName, bool unloadAllLoadedObjects = false, bool unloadUnusedAssets = true)
    {
        if (_bundlesCache.ContainsKey(bundleName))
        {
            _assetsCache.Remove(bundleName);
            _assetsWSACache.Remove(bundleName);
            _bundlesCache[bundleName].Bundle.Unload(unloadAllLoadedObjects);
            _bundlesCache.Remove(bundleName);
            if (unloadUnusedAssets)
            {
                Resources.UnloadUnusedAssets();
            }
        }
    }

    /// <summary>
    /// Reports whether Unity's cache holds this exact URL and version; both lookups can throw
    /// KeyNotFoundException for a bundle with no known parameters.
    /// </summary>
    public bool IsBundleCached(string bundleName)
    {
        string bundleURL = GetBundleURL(bundleName);
        int bundleVersion = GetBundleFullVersion(bundleName);
        return Caching.ready && Caching.IsVersionCached(bundleURL, bundleVersion);
    }

    public bool IsBundlesDisabled()
    {
        return false;
    }

    public AssetBundlesVariant GetAssetBundleVariant()
    {
        return _variant;
    }

    /// <summary>
    /// Returns 1 when loaded, the request's download progress while downloading, and 0 when the
    /// bundle is only queued (null request) or unknown.
    /// </summary>
    public float GeBundleLoadingProgress(string bundleName)
    {
        if (IsAssetBundleLoaded(bundleName))
        {
            return 1;
        }
        if (_bundlesLoadingWWW.ContainsKey(bundleName))
        {
            UnityWebRequest www = _bundlesLoadingWWW[bundleName];
            if (www != null)
                return _bundlesLoadingWWW[bundleName].downloadProgress;
        }
        return 0;
    }

    public int GetBundleFullVersion(string bundleName)
    {
        // In streaming-assets mode every bundle gets version 0; otherwise the streaming copy's
        // version is used when it matches the server's, and a name missing from both sources makes
        // the indexer throw KeyNotFoundException.
        if (ResourceManager.GetGeneralSettings().LoadBundlesFromStreamingAssets)
            return 0;
        if (IsNeedLoadFromStreamingAsset(bundleName))
        {
            BundleParams bp = _streamingBundles[bundleName];
            return bp.fullVersion;
        }
        return _serverBundles[bundleName].fullVersion;
    }

    public void ClearBundleParams()
    {
        _serverBundles.Clear();
    }

    public void AddBundleParams(BundleParams bp)
    {
        // The first parameters added for a name win, and later duplicates are ignored until
        // ClearBundleParams.
        if (!_serverBundles.ContainsKey(bp.name))
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.Log(string.Format("Bundle {0} added to _serverBundles list.", bp.name));
            }
            _serverBundles.Add(bp.name, bp);
        }
    }

    public void ClearStreamingBundleParams()
    {
        _streamingBundles.Clear();
    }

    public void AddStreamingBundleParams(BundleParams bp)
    {
        if (!_streamingBundles.ContainsKey(bp.name))
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.Log(string.Format("Bundle added to _streamingBundles list: {0}", bp.name));
            }
            _streamingBundles.Add(bp.name, bp);
        }
    }

    public bool CheckStreamingBundleParams()
    {
        // True only when more than five streaming bundle entries have been registered.
        return _streamingBundles.Count > 5;
    }

    public bool IsServerContainsBundle(string bundleName)
    {
        return _serverBundles.ContainsKey(bundleName);
    }

    public BundleParams GetServerBundleParams(string bundleName)
    {
        return _serverBundles[bundleName];
    }

    /// <summary>
    /// The result is memoized per name. Because _variant and LoadOnlyHD are read only on the first
    /// call for each name, later changes to those settings do not alter names already cached.
    /// </summary>
    public string GetBundleVariantName(string bundleName)
    {
        string variantName;
        if (!_bundleVariants.TryGetValue(bundleName, out variantName))
        {
            variantName = AppendVariantName(bundleName);
            _bundleVariants.Add(bundleName, variantName);
        }
        return variantName;
    }

    string GetBundleURL(string bundleName)
    {
        // In streaming-assets mode the URL is the configured load URL with the raw bundle name
        // appended, and no parameters are consulted.
        if (ResourceManager.GetGeneralSettings().LoadBundlesFromStreamingAssets)
            return ResourceManager.GetGeneralSettings().GetBundleLoadURL() + bundleName;
        if (IsNeedLoadFromStreamingAsset(bundleName))
        {
            BundleParams bp = _streamingBundles[bundleName];
            return bp.fileName;
        }
        // A missing entry is logged, and the indexer on the next line then throws
        // KeyNotFoundException, which LoadAssetBundleWWW catches to drop its reservation.
        if (!_serverBundles.ContainsKey(bundleName))
        {
            Debug.LogError("Cant find server bundle params: " + bundleName);
        }
        return _serverBundles[bundleName].fileName;
    }

    /// <summary>
    /// Uses the local copy only when its version equals the server's; for example, local 3 and
    /// server 3 loads locally, while server 4 loads from the server. If the server has no entry,
    /// the local copy is used.
    /// </summary>
    bool IsNeedLoadFromStreamingAsset(string bundleName)
    {
        if (_streamingBundles.ContainsKey(bundleName))
        {
            if (!_serverBundles.ContainsKey(bundleName))
            {
                Debug.LogError("Cant find server bundle params: " + bundleName);
                return true;
            }
            BundleParams serverBundleParams = _serverBundles[bundleName];
            return _streamingBundles[bundleName].version == serverBundleParams.version;
        }
        return false;
    }
}
