/*
 * Adapts Google Play services for achievements. Authentication goes through GplayServices, and
 * each report uses the achievement's Google Play id.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class AndroidGooglePlaySocialServicesPlatform : UnityNativeSocialServicesPlatform
{
	public override void Authenticate(bool isManually = false)
	{
		GplayServices.InitAndConnect(isManually);
	}

	public override bool IsAchievementsSupported()
	{
		return true;
	}

	public override void ReportProgress(SocialServices.AchievementData achievementData, Action<bool> callback)
	{
		// A progress of 100 means fully complete in Unity's Social API, so every report unlocks
		// the achievement.
		Social.Active.ReportProgress(achievementData.GplayId, 100, callback);
	}
}
