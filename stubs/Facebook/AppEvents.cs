// Stand-in for the Facebook SDK's (Facebook.Unity) AppEventName and AppEventParameterName: part of a plain stand-in of an analytics service.
namespace Facebook.Unity
{
    public static class AppEventName
    {
        public const string AchievedLevel = "fb_mobile_level_achieved";
    }

    public static class AppEventParameterName
    {
        public const string Level = "fb_level";
    }
}
