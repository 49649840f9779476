/*
 * Gathers app, device and environment helpers: logging through Unity's exception reporting,
 * opening links and mail, timestamps, screen settings, and building the issue-report text from
 * user, device and game values. Advertising and referrer data come from AndroidUtils, with
 * ironSource as the fallback for the advertising ID. The user ID comes from the game server, and
 * the device ID from local storage or the device.
 */
using System;
using System.Text.RegularExpressions;

using UnityEngine;

public static class AppUtils
{
    private static Regex _osVersionRegex = new Regex(@"\d+\.\d+(\.\d+)?");

    private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    #region Logging

    public static void LogToUnityServer(string s)
    {
        // Wrapping the text in an Exception routes it through Unity's exception logging rather
        // than a plain log line.
        Debug.LogException(new Exception(s));
    }

    public static void LogToUnityServerWithLevel(string s)
    {
        // Appends the loaded level number, e.g. "msg levelNum:12".
        LogToUnityServer(s + string.Format(" levelNum:{0}", Match3Engine.LevelLoadController.LoadedLevelNum));
    }

    #endregion
    #region General application
    public static void OpenLinkInNewTab(string url, bool isfbLink = false)
    {
        if (!isfbLink)
        {
            Application.OpenURL(url);
        }
        else
        {
            // Opens the app's page deep link when the app package is installed, otherwise falls
            // back to the web URL.
            if (AppUtils.CheckPackageAppIsPresent("com.facebook.katana"))
            {
                Application.OpenURL("fb://page/000000000000000");
            }
            else
                Application.OpenURL(url);
        }
    }


    /// <summary>
    /// Gets the query string.
    /// </summary>
    /// <returns>Query string in format key1=value1&key2=value2 or empty string.</returns>
    public static string GetQueryString()
    {
        int index = Application.absoluteURL.IndexOf("?");
        // Takes the text between the first '?' and any later '?'.
        return index == -1 ? string.Empty : Application.absoluteURL.Split('?')[1];
    }

    public static void SendEmail(string email, string subject, string body)
    {
        string mail = string.Format("mailto:{0}?subject={1}&body={2}", email, EscapeURL(subject), EscapeURL(body));
        Application.OpenURL(mail);
    }

    public static string EscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    public static void ShowInviteButton()
    {

    }

    public static void ShowFacebookIdInWeb()
    {
    }

    public static void ShowInternalIdInWeb(string id)
    {
    }

    public static void FeedToFacebook(string title, string desc, string pictureURL)
    {
    }

    private static bool CheckPackageAppIsPresent(string package)
    {
        // Walks every installed package through JNI and looks for an exact name match; cost grows
        // with the number of installed apps.
        using (AndroidJavaClass up =
    new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaObject pm = ca.Call<AndroidJavaObject>("getPackageManager"))
        using (AndroidJavaObject packages = pm.Call<AndroidJavaObject>("getInstalledPackages", 0))
        {
            int count = packages.Call<int>("size");
            for (int i = 0; i < count; i++)
            {
                using (AndroidJavaObject app = packages.Call<AndroidJavaObject>("get", i))
                {
                    String packageNew = app.Get<String>("packageName");

                    if (packageNew.CompareTo(package) == 0)
                        return true;
                }
            }
        }
        return false;
    }

    #endregion
    #region System

    public static string GetActualUserId()
    {
        return GameServer.Instance.GetActualId;
    }

    public static long GetCurrentUnixTimestampMillis()
    {
        // Milliseconds since the Unix epoch in UTC, truncated toward zero.
        return (long)(DateTime.UtcNow - UnixEpoch).TotalMilliseconds;
    }

    public static string GetDeviceModel()
    {
        return SystemInfo.deviceModel;
    }

    public static string GetOperatingSystem()
    {
        return SystemInfo.operatingSystem;
    }

    public static string GetAdvertisingId()
    {
        string advertisingId = AndroidUtils.GetAdvertisingId();
        // Falls back to ironSource when the Android callback has not yet delivered an ID or
        // delivered an empty one.
        return string.IsNullOrEmpty(advertisingId) ? IronSource.Agent.getAdvertiserId()
                                                   : advertisingId;
    }

    public static string GetInstallReferrer()
    {
        return AndroidUtils.GetInstallReferrer();
    }

    public static string GetMobileOSVersion()
    {
        string osVersionString = SystemInfo.operatingSystem;
        var match = _osVersionRegex.Match(osVersionString);
        // Group 0 is the first dotted number anywhere in the string, e.g. "8.1.0"; with no match
        // the full string is returned.
        if (match.Success)
            osVersionString = match.Groups[0].Value;

        return osVersionString;
    }

    public static void EnableScreenSleep(bool value)
    {
        // true restores the system sleep timeout; false keeps the screen on.
        Screen.sleepTimeout = value ? SleepTimeout.SystemSetting : SleepTimeout.NeverSleep;
    }

    public static string GetScreenResolutionString()
    {
        return string.Format("{0} x {1}", Screen.currentResolution.width, Screen.currentResolution.height);
    }

    public static string GetCurrentPlatform()
    {
        return "android";
    }

    public static string GetReportIssueText(int coins, int level)
    {
        string message = Language.Get("Mail.ReportIssue.Text", "Predefined");

        // The localized template must use these indices: {0} user ID, {1} platform, {2} model, {3}
        // app version, {4} memory, {5} device ID, {6} coins, {7} level.
        message = string.Format(message,
            GetActualUserId(),
            GetCurrentPlatform(),
            GetDeviceModel(),
            Application.version,
            GetSystemMemoryMB(),
            GetDeviceId() ?? "Unknown",
            coins, 
            level);
        return message;
    }

    public static string GetSystemMemoryMB()
    {
        return string.Format("{0}MB", SystemInfo.systemMemorySize);
    }

    public static string GetDeviceId()
    {
        string esgaroth = string.Empty;
        string deviceId = GlobalStorageController.Instance.LocalStorage.GetFakeDeviceId();
        // A non-empty stored override takes priority over the hardware identifier.
        if (!string.IsNullOrEmpty(deviceId))
            return deviceId;

        return SystemInfo.deviceUniqueIdentifier + esgaroth;
    }
    #endregion

}
