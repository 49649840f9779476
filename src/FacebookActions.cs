using Facebook.Unity;

// Shortcuts to the Facebook SDK's state for code that does not go through SocialController.
public static class FacebookActions
{
    public static bool IsFacebookLoggedIn()
    {
        return FB.IsInitialized && FB.IsLoggedIn;
    }
}
