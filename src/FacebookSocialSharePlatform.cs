/*
 * Common front for the Facebook share platforms. Sharing is available only when it is not disabled
 * in the settings and a settings entry exists for the type. Share turns the type and id into
 * localized params and hands them to the platform-specific override.
 */
using Facebook.Unity;

// Обработка событий связанных с поделиться, общая для всех платформ, пользуется только ISocialSharePlatform
public abstract class FacebookSocialSharePlatform : ISocialSharePlatform
{
    public bool IsShareAvailable(SocialShareType type)
    {
        SocialSettings sSS = ResourceManager.GetSocialSettings();
        return sSS.DisableFBSharing == false && sSS.GetSocialShareSettings(type) != null;
    }

    public void Share(SocialShareType type, string id)
    {
        SocialSettings sSS = ResourceManager.GetSocialSettings();
        // Params are built even when no entry exists for the type; ShareWithLogin checks
        // IsShareAvailable before it gets here.
        SocialShareParams shareParams = sSS.GetSocialShareParams(type, id);
        Share(shareParams);
    }

    protected abstract void Share(SocialShareParams shareParams);
}
