/*
 * Checks connectivity by starting a coroutine on a singleton that downloads a URL and reports
 * whether it succeeded within a timeout given in seconds.
 */
using System.Collections;
using UnityEngine;
using System;

public class NetworkUtilities : MonoSingleton<NetworkUtilities>
{

    public static void CheckFBInternetConnection(Action<bool> callback)
    {
        NetworkUtilities instance = MonoSingleton<NetworkUtilities>.CreateInstance(true);
        instance.CheckInternetConnection("https://m.facebook.com/", 5, callback);
    }

    public void CheckInternetConnection(string url, int timeout, System.Action<bool> callback)
    {
        StartCoroutine(CheckInternetConnectionCoroutine(url, timeout, callback));
    }

    IEnumerator CheckInternetConnectionCoroutine(string url, int timeout, System.Action<bool> callback)
    {
        float startTime = Time.time;
        WWW www = new WWW(url);
        while (!www.isDone && Time.time < startTime + timeout)
        {
            yield return null;
        }
        // The result is true only when the request finished before the timeout without an error; a
        // timed-out request reports false.
        bool connected = www.isDone && www.error == null;
        www.Dispose();
        callback.Invoke(connected);
    }
}
