/// <summary>
/// Static entry point that hands out one social-services platform, created lazily on first access
/// to SocialServicesPlatform; in the shown code that is always the Google Play implementation. Init
/// only sets a flag, so repeated calls do nothing.
/// </summary>
public static class SocialServices
{
    private static ISocialServicePlatform _socialServicesPlatform;
    private static bool _isInit;

    public static void Init()
    {
        if (_isInit) return;
        _isInit = true;
    }

    public static ISocialServicePlatform SocialServicesPlatform
    {
        get
        {
            if (_socialServicesPlatform == null)
            {
                _socialServicesPlatform = GetDefaultSocialServicesPlatform();
            }
            return _socialServicesPlatform;
        }
    }

    private static ISocialServicePlatform GetDefaultSocialServicesPlatform()
    {
        return new AndroidGooglePlaySocialServicesPlatform();
    }

    public static void PostLevelToLeaderBoard(int level) 
    {
    }
    
    public static void CompleteAchievement(AchievementId id) 
    {
    }

    /// <summary>
    /// Progress data passed to ReportProgress; all four values are strings, including the task
    /// count.
    /// </summary>
    public struct AchievementData
    {
        public string _id;
        public string _totalTasksCount;
        public string _cup;
        public string _iconName;

        public AchievementData(string id, string totalTasksCount, string cup, string iconName)
        {
            _id = id;
            _totalTasksCount = totalTasksCount;
            _cup = cup;
            _iconName = iconName;
        }
    }
}
