/*
 * Has the same shape as the ironSource provider but makes no SDK calls. It logs in debug mode,
 * guards InitializeProvider with _initCalled and reports every AdType as unavailable. When
 * invoked, its close and availability handlers forward to the ad controller in the same way as the
 * ironSource provider's handlers.
 */
using UnityEngine;

public class SuperSonicAdsProvider : MonoSingleton<SuperSonicAdsProvider>, IAdsProvider
{
    private bool _initCalled;

    /// <inheritdoc />
    protected override void Init()
    {
        base.Init();

        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.Log("Supersonic.Agent.start");
        }
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    private void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {

        }
    }

    void OnRewardedVideoInitSuccess()
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.Log("SUPERSONIC::OnRewardedVideoInitSuccess");
        }
    }

    void OnVideoRewardedVideoAdOpened()
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.Log("SUPERSONIC::OnVideoRewardedVideoAdOpened");
        }
    }

    void OnVideoRewardedVideoAdClosed()
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.Log("SUPERSONIC::OnVideoRewardedVideoAdClosed");
        }
        // Same order as the ironSource provider: the close is reported before ads are refreshed.
        MonoSingleton<GameController>.Instance.Ads.OnAdClosed();
        MonoSingleton<GameController>.Instance.Ads.UpdateAds();
    }

    void OnVideoAvailabilityChanged(bool available)
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.Log("SUPERSONIC::OnVideoAvailabilityChanged " + available);
        }
        MonoSingleton<GameController>.Instance.Ads.UpdateAds();
    }

    void OnVideoStart()
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.Log("SUPERSONIC::OnVideoStart");
        }
    }

    void OnVideoEnd()
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.Log("SUPERSONIC::OnVideoEnd");
        }
    }
    
    /// <summary>
    /// _initCalled is set on the first call, so later calls return at once. The device id and app
    /// key are read only for the debug log.
    /// </summary>
    public void InitializeProvider()
    {
        if (_initCalled)
        {
            return;
        }

        _initCalled = true;

        string userId = SystemInfo.deviceUniqueIdentifier;
        var appKey = ResourceManager.GetAdsSettings().SuperSonicAppKey;

        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.Log("Try to initialize supersonic rewarded video: " + userId + " " + appKey);
        }
    }

    /// <summary>
    /// Always false, so any caller that checks availability first never shows an ad through this
    /// provider.
    /// </summary>
    public bool IsAdAvailable(AdType type)
    {
        return false;
    }

    public void ShowAdvertising(AdType type)
    {

    }
}
