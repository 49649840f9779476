// Stand-in for the AppsFlyer SDK's AppsFlyer class: a plain stand-in of an attribution/analytics service, no network.
// It keeps the settings the game gives and writes each tracked event to the log in debug mode.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
    private static string _devKey;
    private static string _appId;
    private static string _androidId;
    private static bool _isDebug;
    private static bool _initialized;

    public static void setAppsFlyerKey(string key)
    {
        _devKey = key;
    }

    public static void setIsDebug(bool shouldEnable)
    {
        _isDebug = shouldEnable;
    }

    public static void setAppID(string appleAppId)
    {
        _appId = appleAppId;
    }

    public static void init(string key)
    {
        _devKey = key;
        _initialized = true;
    }

    public static void setAndroidIdData(string androidIdData)
    {
        _androidId = androidIdData;
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        if (_isDebug)
        {
            Debug.Log("[AppsFlyer] " + eventName + " (" + (eventValues == null ? 0 : eventValues.Count) + " values)"
                + (_initialized ? string.Empty : " before init"));
        }
    }
}
