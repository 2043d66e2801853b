using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
using BackOfficeSDK;
#endif

public class GeneralSettings : ScriptableObject
{
    public enum EMajorBundleVersion
    {
        Test = 1,
        Dev,
        Staging,
        Production
    }

    public enum EEnvironment
    {
        Development = 0,
        Staging = 2,
        Production = 3
    }

    public enum EScreenSleepTimeout
    {
        SystemSettings = (int)SleepTimeout.SystemSetting,
        NeverSleep = (int)SleepTimeout.NeverSleep,
        Min_1 = 60,
        Min_5 = 60 * 5

    }

    [Header("Build Settings")]
    [SerializeField] private bool _debugMode;
    [SerializeField] private bool _logsEnabled;
    [SerializeField] private bool _backOfficeLogsEnabled;
    [SerializeField] private bool _devtodevLogsEnabled;
    [SerializeField] private bool _appsFlyerLogsEnabled;
    [SerializeField] private bool _clearIosKeychain;
    [SerializeField] private bool _debugBuild;
    [SerializeField] private bool _debugLogin;
    [SerializeField] private bool _debugApiRequests;
    [SerializeField] private bool _debugIAP;
    [SerializeField] private bool _debugBundleLoading;
    [SerializeField] private bool _debugLocalNotify;
    [SerializeField] private bool _debugVideoPlayer;
    [SerializeField] private bool _debugSpecialOffers;
    [SerializeField][Tooltip("Все FUE считаются находящимися в ScheduledFUEs")] private bool _forceFUE;
    [SerializeField] private bool _testQuests;
    [SerializeField] private bool _loadOnlyHD;
    [SerializeField] private bool _scriptableObjectsAutocreation;

    [SerializeField] private int _cacheExpirationDelay;

    [SerializeField] private EMajorBundleVersion _majorBundleVersion;

    [SerializeField] private int _bundleVersion;
    [SerializeField] private string _androidVersionCode;
    [SerializeField] private string _iosBuildNumber;
    [SerializeField] private string _webglBuildNumber;

    [SerializeField] private EEnvironment _environment;
    [SerializeField] private EScreenSleepTimeout _screenSleepTimeout;
    [SerializeField] private bool _isEnableCheats;
    [SerializeField] private int _overrideToyLevel;

    [Header("Server Settings")]
    [SerializeField] private bool _disableServerInEditMode;
    [SerializeField] private string _serverBaseUrl;
    [SerializeField] private string _mohicanAnalyticsUrl;
    [SerializeField] private bool _disableAssetBundlesInEditMode=true;
    [SerializeField] private bool _loadBundlesFromStreamingAssets = true;

    // Эта магическая константа отделяет мажорные версии от минорных
    private int BUNDLE_VERSION_ITERATION = 10;

    public EEnvironment environment { set { _environment = value; } }
    public string serverBaseUrl { set { _serverBaseUrl = value; } }
    public string mohicanAnalyticsUrl { set { _mohicanAnalyticsUrl = value; } }

    public EMajorBundleVersion majorBundleVersion { set { _majorBundleVersion = value; } }

    public bool ScriptableObjectsAutocreation { get { return _scriptableObjectsAutocreation; } }
    public bool TestQuests { get { return _testQuests; } }

    public bool DebugBuild { get { return _debugBuild; } }
    public bool DebugMode { get { return _debugMode; } set { _debugMode = value; } }
    public bool DebugLogin { get { return _debugLogin; } }
    public bool DebugApiRequests { get { return _debugApiRequests; } }
    public bool DebugIAP { get { return _debugIAP; } }
    public bool DebugLocalNotify { get { return _debugLocalNotify; } }
    public bool DebugVideoPlayer { get { return _debugVideoPlayer; } }
    public bool DebugSpecialOffers { get { return _debugSpecialOffers; } }
    public bool LogsEnabled
    {
        get { return _logsEnabled; }
        set
        {
            _logsEnabled = value;
            Debug.logger.logEnabled = value;
        }
    }

    public bool BackOfficeLogsEnabled
    {
        get
        {
            return _backOfficeLogsEnabled;
        }
        set
        {
            _backOfficeLogsEnabled = value;
            BackOfficeSDK.BackOffice.LogEnable = LogsEnabled;
        }
    }

    public bool DevtodevLogsEnabled
    {
        get { return _devtodevLogsEnabled; }
        set {
            _devtodevLogsEnabled = value;
            DevToDev.Analytics.SetActiveLog(LogsEnabled);
        }
    }

    public bool AppsFlyerLogsEnabled
    {
        get { return _appsFlyerLogsEnabled; }
        set {
            _appsFlyerLogsEnabled = value;
            AppsFlyer.setIsDebug(LogsEnabled);
        }
    }

    public bool ClearIosKeychain { get { return _clearIosKeychain; } }
    public bool DebugBundleLoading { get { return _debugBundleLoading; } }
    public bool ForceFue { get { return _forceFUE; } set { _forceFUE = value; } }
    public bool LoadOnlyHD { get { return _loadOnlyHD; } }

    public bool IsEnableCheats { get { return _isEnableCheats; } set { _isEnableCheats = value; } }
    public int OverrideToyLevel { get { return _overrideToyLevel; } }


    public bool DisableAssetBundlesInEditMode {
        get { return _disableAssetBundlesInEditMode; }
        set {
            _disableAssetBundlesInEditMode = value;
        }
    }

    public bool LoadBundlesFromStreamingAssets
    {
        get { return _loadBundlesFromStreamingAssets; }
        set
        {
            _loadBundlesFromStreamingAssets = value;
        }
    }

    public int CacheExpirationDelay { get { return _cacheExpirationDelay; } set { _cacheExpirationDelay = value; } }
    public EMajorBundleVersion MajorBundleVersion { get { return _majorBundleVersion; } set { _majorBundleVersion = value; } }
    public int BundleVersion { get { return _bundleVersion; } set { _bundleVersion = value; } }
    public string AndroidVersionCode { get { return _androidVersionCode; } set { _androidVersionCode = value; } }
    public string IosBuildNumber { get { return _iosBuildNumber; } set { _iosBuildNumber = value; } }
    public string WebglBuildNumber { get { return _webglBuildNumber; } set { _webglBuildNumber = value; } }

    public bool DisableServerInEditMode { get { return _disableServerInEditMode; } set { _disableServerInEditMode = value; } }
    public string ServerBaseUrl { get { return _serverBaseUrl; } set { _serverBaseUrl = value; } }
    public string MohicanAnalyticsUrl { get { return _mohicanAnalyticsUrl; } set { _mohicanAnalyticsUrl = value; } }
    public EEnvironment Environment { get { return _environment; } set { _environment = value; } }

    public EScreenSleepTimeout ScreenSleepTimeout
    {
        get { return _screenSleepTimeout; }
        set
        {
            Screen.sleepTimeout = (int)value;
            _screenSleepTimeout = value;
        } 
    }

    void OnValidate()
    {
        Debug.logger.logEnabled = LogsEnabled;
    }

    public int MajorBundleVersionInt {
        get { return ((int)MajorBundleVersion) + BundleVersion * BUNDLE_VERSION_ITERATION; }
    }


    /// <summary>
    /// Получает базовый url
    /// </summary>
    /// <returns></returns>
    public string GetBaseURL()
    {
        return ServerBaseUrl;
    }

    /// <summary>
    /// Получение URL для загрузки ресурсов
    /// </summary>
    public string GetBundleLoadURL()
    {
        string streamingPath = Application.streamingAssetsPath;
        return _loadBundlesFromStreamingAssets? (streamingPath.Contains("://") ? streamingPath : "file://" + streamingPath)+"/" : ServerBaseUrl;
    }

    [ContextMenu("Update settings")]
    public void UpdateSettings()
    {
    }

    public int GetBuildNumber()
    {
        return System.Convert.ToInt32(AndroidVersionCode);
    }
}
