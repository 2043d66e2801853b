/*
 * Base platform over Unity's Social.Active. Authentication state, user id and scores are read from
 * it or forwarded to it, Authenticate does nothing until overridden, and achievements are reported
 * as unsupported.
 */
using System;
using UnityEngine.SocialPlatforms;

public class UnityNativeSocialServicesPlatform : ISocialServicePlatform
{
    #region ISocialServicePlatform

    public virtual void Authenticate(bool isManually = false)
    {
    }

    public bool IsAuthenticated()
    {
        return UnityEngine.Social.Active.localUser.authenticated;
    }

    public string GetLocalUserId()
    {
        return UnityEngine.Social.Active.localUser.id;
    }

    public virtual void ReportScore(long score, string board, System.Action<bool> callback)
    {
        UnityEngine.Social.Active.ReportScore(score, board, callback);
    }

    public virtual bool IsAchievementsSupported()
    {
        return false;
    }

    public virtual void ReportProgress(SocialServices.AchievementData achievementData, System.Action<bool> callback)
    {
        // Subclasses that report progress must override this; the Android and iOS platforms both
        // do.
        throw new NotSupportedException();
    }

    #endregion
}
