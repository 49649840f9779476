/*
 * Hands sharing to a native iOS function linked into the app. The body, subject, configured link
 * and image URL are copied into a struct, which is passed by reference to the native call.
 */
using System.Runtime.InteropServices;

// Обработка событий связанных с поделиться, специфичных для губосети и айоси
public class IOSFacebookSocialSharePlatform : FacebookSocialSharePlatform
{
    /// <summary>
    /// The native side reads this struct by its field order and string types, so reordering the
    /// fields changes what it receives.
    /// </summary>
    public struct SocialSharingStruct
    {
        public string text;
        public string url;
        public string image;
        public string subject;
    }

    [DllImport("__Internal")]
    private static extern void showSocialSharing(ref SocialSharingStruct conf);

    protected override void Share(SocialShareParams shareParams)
    {
        // The url passed is the settings' FBWebGLLink, not a link built from the share params.
        CallSocialShareAdvanced(shareParams.GetLocalizedBody(), 
            shareParams.GetLocalizedSubject(), 
            ResourceManager.GetSocialSettings().FBWebGLLink, 
            shareParams.GetImageURL());
    }

    static void CallSocialShareAdvanced(string defaultTxt, string subject, string url, string img)
    {
        SocialSharingStruct conf = new SocialSharingStruct();
        conf.text = defaultTxt;
        conf.url = url;
        conf.image = img;
        conf.subject = subject;

        showSocialSharing(ref conf);
    }

}
