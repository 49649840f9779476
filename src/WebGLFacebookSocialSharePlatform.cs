// Обработка событий связанных с поделиться только для WebGL
public class WebGLFacebookSocialSharePlatform : FacebookSocialSharePlatform
{
    protected override void Share(SocialShareParams shareParams)
    {
        AppUtils.FeedToFacebook(shareParams.GetLocalizedTitle(), shareParams.GetLocalizedBody(), shareParams.GetImageURL());
    }
}
