/*
 * Debug behaviour with two on-screen buttons. On start it records the device's unique identifier
 * and initialises the Facebook SDK through the SocialController singleton. "Start game" builds a
 * fresh UserAccountData and updates its services data. "Start with FB" subscribes OnFBLogin to the
 * platform's login event, then starts a Facebook login after an internet check, with no reward
 * type. The login result is only written to the log.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TestNewServer : MonoBehaviour
{
    public string deviceId;

    private void Start()
    {
        deviceId = SystemInfo.deviceUniqueIdentifier;

        MonoSingleton<SocialController>.Instance.FriendsPlatform.InitFbSdk(delegate
        {
        });
    }

    private void OnGUI()
    {
        if (GUILayout.Button("Start game"))
        {
            var account = new UserAccountData();
            account.UpdateServicesData();
        }

        if (GUILayout.Button("Start with FB"))
        {
            MonoSingleton<SocialController>.Instance.FriendsPlatform.OnFbLogin -= OnFBLogin;
            MonoSingleton<SocialController>.Instance.FriendsPlatform.OnFbLogin += OnFBLogin;
            MonoSingleton<SocialController>.Instance.FriendsPlatform.LoginToFbWithInternetChecking(
                FacebookSocialPlatform.FbLoginRewardedType.None, null
            );
        }
    }

    private void OnDestroy()
    {
        if (MonoSingleton<SocialController>.HasInstance)
            MonoSingleton<SocialController>.Instance.FriendsPlatform.OnFbLogin -= OnFBLogin;
    }

    private void OnFBLogin(bool succes)
    {
        Debug.Log("OnFBLogin: " + succes);
    }
    
    private void OnLogin(string resp, string error) 
    {             
        if (!string.IsNullOrEmpty(error))
        {
            Debug.LogError("OnLoginError: " + error);
            return;
        }
        Debug.Log("OnLoginResponse: " + resp);
    }
}
