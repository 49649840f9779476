// Stand-in for the ironSource SDK's IronSourceEvents (the SDK's event object): part of a plain stand-in of an ad service; holds the static rewarded-video events the agent raises.
using System;
using UnityEngine;

/// <summary>
/// Holds the static rewarded-video events, each raised by its internal Raise method, which calls
/// the subscribers in the order they subscribed and does nothing when there are none.
/// </summary>
public class IronSourceEvents : MonoBehaviour
{
    public static event Action onRewardedVideoAdOpenedEvent;

    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;

    public static event Action onRewardedVideoAdClosedEvent;

    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;

    public static event Action onRewardedVideoAdStartedEvent;

    public static event Action onRewardedVideoAdEndedEvent;

    internal static void RaiseRewardedVideoAdOpened()
    {
        if (onRewardedVideoAdOpenedEvent != null)
        {
            onRewardedVideoAdOpenedEvent();
        }
    }

    internal static void RaiseRewardedVideoAdRewarded(IronSourcePlacement placement)
    {
        if (onRewardedVideoAdRewardedEvent != null)
        {
            onRewardedVideoAdRewardedEvent(placement);
        }
    }

    internal static void RaiseRewardedVideoAdClosed()
    {
        if (onRewardedVideoAdClosedEvent != null)
        {
            onRewardedVideoAdClosedEvent();
        }
    }

    internal static void RaiseRewardedVideoAvailabilityChanged(bool available)
    {
        if (onRewardedVideoAvailabilityChangedEvent != null)
        {
            onRewardedVideoAvailabilityChangedEvent(available);
        }
    }

    internal static void RaiseRewardedVideoAdStarted()
    {
        if (onRewardedVideoAdStartedEvent != null)
        {
            onRewardedVideoAdStartedEvent();
        }
    }

    internal static void RaiseRewardedVideoAdEnded()
    {
        if (onRewardedVideoAdEndedEvent != null)
        {
            onRewardedVideoAdEndedEvent();
        }
    }
}
