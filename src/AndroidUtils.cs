/*
 * Caches Android device data. The advertising ID arrives later through a callback after
 * RequestAdvertisingIdAsync. The install referrer is read once from a Java plugin. The OS version
 * is parsed from SystemInfo.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public static class AndroidUtils
{
    static Regex _osVersionRegex = new Regex(@"Android OS (\d+\.\d+(\.\d+)?)");

    static bool _installReferrerReceived;
    static string _installReferrer;
    static string _advertisingId;

    /// <summary>
    /// Kept in a field so every request reuses one delegate instance.
    /// </summary>
    static Application.AdvertisingIdentifierCallback _advertisingIdCallback;

    public static string GetAdvertisingId()
    {
        // Stays null until the callback has run.
        return _advertisingId;
    }

    public static void RequestAdvertisingIdAsync()
    {
        if (_advertisingIdCallback == null)
        {
            _advertisingIdCallback = OnGetAdvertisingId;
        }
        Application.RequestAdvertisingIdentifierAsync(_advertisingIdCallback);
    }

    public static string GetInstallReferrer()
    {
        if (!_installReferrerReceived)
        {
            // The flag is set before the Java call, so the plugin is queried at most once, even
            // when it yields null.
            _installReferrerReceived = true;
            AndroidJavaClass referrerClass = new AndroidJavaClass("com.caldebex.fyplugin.InstallReceiver");
            _installReferrer = referrerClass.CallStatic<string>("GetReferrerString");
        }
        Debug.LogFormat("GET INSTALL REFERRER {0}", _installReferrer ?? "null");
        return _installReferrer;
    }

    public static string GetAndroidOSVersion()
    {
        string osVersionString = SystemInfo.operatingSystem;

        var match = _osVersionRegex.Match(osVersionString);
        // Group 1 is the bare version, e.g. 8.1.0 from "Android OS 8.1.0 / API-27"; without a
        // match the whole string is returned.
        if (match.Success)
            osVersionString = match.Groups[1].Value;

        return osVersionString;
    }

    static void OnGetAdvertisingId(string advertisingId, bool trackingEnabled, string errorMsg)
    {
        _advertisingId = advertisingId;
        Debug.LogFormat("ADVERTISING ID RECEIVED {0}, {1}, {2}", _advertisingId, trackingEnabled, errorMsg);
    }
}
