/*
 * iOS platform: authentication goes to SimpleGC, and achievement progress reports success at once
 * without sending anything.
 */
using UnityEngine;

public class IOSGameCenterSocialServicesPlatform : UnityNativeSocialServicesPlatform
{
	public override void Authenticate(bool isManually = false)
	{
		SimpleGC.Instance.AuthenticateUser();
	}

	public override void ReportProgress(SocialServices.AchievementData achievementData, System.Action<bool> callback) 
	{
		callback(true);
	}
}
