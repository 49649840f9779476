/*
 * Signs the local player into Google Play Games and remembers a successful sign-in in PlayerPrefs.
 * InitAndConnect returns early when already authenticated. Otherwise it configures, activates and
 * authenticates the platform, and a successful sign-in saves the flag.
 */
using System;
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

public static class GplayServices
{
    private const string CONNECTED_TO_GP_SAVE_KEY = "IsConnectedToGp";

    private static bool Connected
    {
        get { return Social.Active.localUser.authenticated; }
    }

    public static void InitAndConnect(bool isManually = false, System.Action callBack = null)
    {
        if(Connected)
            return;

        bool connect;
        string s = PlayerPrefs.GetString(GplayServices.CONNECTED_TO_GP_SAVE_KEY);

        // A missing or unparsable saved value leaves connect false, so only manual calls go on.
        bool.TryParse(s, out connect);

        if(!connect && !isManually)
            return;

        try
        {
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
            PlayGamesPlatform.InitializeInstance(config);
            // recommended for debugging:
            PlayGamesPlatform.DebugLogEnabled = true;
            // Activate the Google Play Games platform
            PlayGamesPlatform.Activate();
            // Authentication completes later, and only success updates the saved flag.
            PlayGamesPlatform.Instance.localUser.Authenticate((bool success) => {
                if(success)
                    GplayServices.OnPlayerConnected();
            });
        }
        catch(System.Exception) { }

        // Runs right after sign-in starts, even if setup threw, so it does not mean success.
        if(callBack != null)
            callBack();

    }

    private static void OnPlayerDisconnected()
    {
        Debug.Log("connection to gps failed");
        PlayerPrefs.SetString(CONNECTED_TO_GP_SAVE_KEY, "false");
    }

    private static void OnPlayerConnected()
    {
        Debug.Log("connection to gps succes");
        PlayerPrefs.SetString(CONNECTED_TO_GP_SAVE_KEY, "true");
    }

    public static void Disconnect()
    {
        // The saved flag is left as it is, so a later automatic InitAndConnect still tries to sign
        // in.
        PlayGamesPlatform.Instance.SignOut();
    }

}
