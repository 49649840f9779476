/*
 * Connects the ironSource SDK to the game's ad controller, for rewarded video only. Init creates
 * the SDK's event object and reports app start. InitializeProvider then initialises the SDK with
 * the app key, and only once. While the component is enabled it listens to the static
 * rewarded-video events. A granted reward calls Ads.OnAdViewed, and a close or an availability
 * change makes Ads refresh.
 */
using UnityEngine;

public class IronSourceAdsProvider : MonoSingleton<IronSourceAdsProvider>, IAdsProvider
{
    private bool _initCalled;

    /// <inheritdoc />
    protected override void Init()
    {
        base.Init();

        // IronSourceEvents raises the static events subscribed in OnEnable; without this object
        // none of the handlers below would fire.
        var ev = new GameObject();
        ev.AddComponent<IronSourceEvents>();

        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.Log("Supersonic.Agent.start");
        }

        IronSource.Agent.reportAppStarted();
        IronSourceConfig.Instance.setClientSideCallbacks(true);

        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.Log("Supersonic.Agent.getAdvertiserId : " + IronSource.Agent.getAdvertiserId());
        }

        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            IronSource.Agent.validateIntegration();
        }
    }

    /// <summary>
    /// These subscriptions mirror OnDisable exactly. The events are static, so a handler left
    /// attached would keep this component referenced and keep being called after it is disabled.
    /// </summary>
    private void OnEnable()
    {
        //Add Rewarded Video Events
        IronSourceEvents.onRewardedVideoAdOpenedEvent += OnVideoRewardedVideoAdOpened;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += OnVideoRewardedVideoAdRewarded;
        IronSourceEvents.onRewardedVideoAdClosedEvent += OnVideoRewardedVideoAdClosed;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += OnVideoAvailabilityChanged;
        IronSourceEvents.onRewardedVideoAdStartedEvent += OnVideoStart;
        IronSourceEvents.onRewardedVideoAdEndedEvent += OnVideoEnd;
    }

    private void OnDisable()
    {
        IronSourceEvents.onRewardedVideoAdOpenedEvent -= OnVideoRewardedVideoAdOpened;
        IronSourceEvents.onRewardedVideoAdRewardedEvent -= OnVideoRewardedVideoAdRewarded;
        IronSourceEvents.onRewardedVideoAdClosedEvent -= OnVideoRewardedVideoAdClosed;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent -= OnVideoAvailabilityChanged;
        IronSourceEvents.onRewardedVideoAdStartedEvent -= OnVideoStart;
        IronSourceEvents.onRewardedVideoAdEndedEvent -= OnVideoEnd;
    }

    private void OnApplicationPause(bool isPaused)
    {
        IronSource.Agent.onApplicationPause(isPaused);
    }

    void OnVideoRewardedVideoAdOpened()
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.Log("SUPERSONIC::OnVideoRewardedVideoAdOpened");
        }
    }

    /// <summary>
    /// In this provider only this event marks the ad as viewed, so a video closed without it never
    /// reaches OnAdViewed.
    /// </summary>
    void OnVideoRewardedVideoAdRewarded(IronSourcePlacement placement)
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.Log("SUPERSONIC::OnVideoRewardedVideoAdRewarded " + placement.getPlacementName() + " " + placement.getRewardAmount() + " " + placement.getRewardName());
        }
        MonoSingleton<GameController>.Instance.Ads.OnAdViewed();
    }

    void OnVideoRewardedVideoAdClosed()
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.Log("SUPERSONIC::OnVideoRewardedVideoAdClosed");
        }
        // The close is reported before the refresh, which then runs the same way as for an
        // availability change.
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
    /// _initCalled is set before the SDK call, so a second call returns at once. The userId is read
    /// only for the debug log.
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

        // Only the rewarded video ad unit is requested, matching the rewarded-video calls in the
        // rest of this class.
        IronSource.Agent.init(appKey, new string[] { IronSourceAdUnits.REWARDED_VIDEO });
        IronSource.Agent.shouldTrackNetworkState(true);
    }

    /// <summary>
    /// The type is ignored, so every AdType maps to the single rewarded video.
    /// </summary>
    public bool IsAdAvailable(AdType type)
    {
        return IronSource.Agent.isRewardedVideoAvailable();
    }

    /// <summary>
    /// Availability is logged in every build, not only in debug mode. The video is then shown
    /// without checking that availability.
    /// </summary>
    public void ShowAdvertising(AdType type)
    {
        Debug.Log("Is ad available " + IronSource.Agent.isRewardedVideoAvailable());
        IronSource.Agent.showRewardedVideo();
    }
}
