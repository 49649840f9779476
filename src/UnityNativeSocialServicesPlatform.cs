/*
 * Base social platform that reads sign-in state and the user id from Unity's Social.Active and
 * reports scores through it. Authentication does nothing here, and achievements are unsupported
 * unless a subclass overrides both achievement methods.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class UnityNativeSocialServicesPlatform : ISocialServicePlatform {



    public UnityNativeSocialServicesPlatform()
    {

    }

    public virtual void Authenticate(bool isManually = false)
    {

    }

    public bool IsAuthenticated()
    {
        return Social.Active.localUser.authenticated;
    }

    public string GetLocalUserId()
    {
        return Social.Active.localUser.id;
    }

    public virtual void ReportScore(long score, string board, Action<bool> callback)
    {
        Social.Active.ReportScore(score, board, callback);
    }

    virtual public bool IsAchievementsSupported()
    {
        return false;
    }

    virtual public void ReportProgress(SocialServices.AchievementData achievementData, Action<bool> callback)
    {
        // Callers must check IsAchievementsSupported first, because this base version always
        // throws.
        throw new NotSupportedException();
    }


}
