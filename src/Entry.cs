/*
 * At start, authenticates social services with false, logs a warning in debug mode, then requests
 * the advertising id asynchronously.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Entry : MonoBehaviour
{
    private void Start()
    {
        SocialServices.SocialServicesPlatform.Authenticate(false);

        if (ResourceManager.GetGeneralSettings().DebugMode == true)
        {
            Debug.LogWarning("Main menu scene loaded");
        }

        AndroidUtils.RequestAdvertisingIdAsync();
    }
}
