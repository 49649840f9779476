/*
 * Reports every ad as available. A show completes at once, calling OnAdClosed and then OnAdViewed
 * before ShowAdvertising returns.
 */
using UnityEngine;

public class TestAdsProvider : IAdsProvider
{
    public void InitializeProvider()
    {
    }

    public bool IsAdAvailable(AdType type)
    {
        return true;
    }

    public void ShowAdvertising(AdType type)
    {
        Debug.Log("ShowAdvertising " + type);

        MonoSingleton<GameController>.Instance.Ads.OnAdClosed();
        MonoSingleton<GameController>.Instance.Ads.OnAdViewed();
    }
}
