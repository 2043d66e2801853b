/*
 * Android platform: authentication goes to GplayServices, and achievement progress reports success
 * at once without sending anything.
 */
using UnityEngine;

public class AndroidGooglePlaySocialServicesPlatform : UnityNativeSocialServicesPlatform
{
	public override void Authenticate(bool isManually = false)
	{
		GplayServices.InitAndConnect(isManually);
	}

	public override void ReportProgress(SocialServices.AchievementData achievementData, System.Action<bool> callback) 
	{
		callback(true);
	}
}
