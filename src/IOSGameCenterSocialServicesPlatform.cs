/*
 * Game Center version of the native social platform: sign-in goes through SimpleGC, achievements
 * are reported as supported, and each progress report sends the achievement's IosId.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

public class IOSGameCenterSocialServicesPlatform : UnityNativeSocialServicesPlatform {



    public IOSGameCenterSocialServicesPlatform()
        : base()
    {

    }

    public override void Authenticate(bool isManually = false)
    {
        SimpleGC.Instance.AuthenticateUser();
    }

    public override bool IsAchievementsSupported()
    {
        return true;
    }

    override public void ReportProgress(SocialServices.AchievementData achievementData, Action<bool> callback)
    {
        SimpleGC.Instance.AchievementCompleted(achievementData.IosId);
        // The callback always gets true at once and does not wait for any result from SimpleGC.
        callback(true);
    }
}
