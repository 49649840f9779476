// Stand-in for the ironSource SDK's IronSource agent and IronSourceAdUnits: a plain stand-in of an ad service, no network, nothing shown.
// init with the rewarded video unit loads an ad at once (available); showing it completes at once, raising the
// SDK's rewarded-video events in its order, and the next ad is loaded at once.

public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedvideo";
}

public class IronSource
{
    private static readonly IronSource _agent = new IronSource();

    private bool _rewardedVideoAvailable;

    public static IronSource Agent
    {
        get { return _agent; }
    }

    public void reportAppStarted()
    {
    }

    public string getAdvertiserId()
    {
        return string.Empty;
    }

    public void validateIntegration()
    {
    }

    public void onApplicationPause(bool isPaused)
    {
    }

    public void shouldTrackNetworkState(bool track)
    {
    }

    public void init(string appKey, params string[] adUnits)
    {
        if (adUnits != null && System.Array.IndexOf(adUnits, IronSourceAdUnits.REWARDED_VIDEO) >= 0)
        {
            LoadRewardedVideo();
        }
    }

    public bool isRewardedVideoAvailable()
    {
        return _rewardedVideoAvailable;
    }

    /// <summary>
    /// With no ad loaded nothing is shown; otherwise the ad plays to its end at once and the reward
    /// goes to the default placement.
    /// </summary>
    public void showRewardedVideo()
    {
        if (!_rewardedVideoAvailable)
        {
            return;
        }

        IronSourceEvents.RaiseRewardedVideoAdOpened();
        _rewardedVideoAvailable = false;
        IronSourceEvents.RaiseRewardedVideoAvailabilityChanged(false);
        IronSourceEvents.RaiseRewardedVideoAdStarted();
        IronSourceEvents.RaiseRewardedVideoAdEnded();
        IronSourceEvents.RaiseRewardedVideoAdRewarded(new IronSourcePlacement("DefaultRewardedVideo", "Reward", 1));
        IronSourceEvents.RaiseRewardedVideoAdClosed();
        LoadRewardedVideo();
    }

    private void LoadRewardedVideo()
    {
        if (_rewardedVideoAvailable)
        {
            return;
        }
        _rewardedVideoAvailable = true;
        IronSourceEvents.RaiseRewardedVideoAvailabilityChanged(true);
    }
}
