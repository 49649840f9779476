/*
 * Passes remote push events on to the game and analytics singletons. An event is dropped, not
 * queued, when its target singleton does not exist yet.
 */
using UnityEngine;

public class GSRemoteNotificationsEventHandler : IRemoteNotificationsEventHandler
{

    public GSRemoteNotificationsEventHandler() : base()
    {

    }

    public void OnPNReceived()
    {
        if (MonoSingleton<GameController>.HasInstance)
        {
            MonoSingleton<GameController>.Instance.OnPNReceived();
        }
    }

    public void OnPNTokenReceived(string pushToken)
    {
        if (MonoSingleton<AnalyticsController>.HasInstance)
        {
            MonoSingleton<AnalyticsController>.Instance.TrackPNToken(pushToken);
        }
    }

    public void OnPNTokenError(string error)
    {
        if (MonoSingleton<AnalyticsController>.HasInstance)
        {
            MonoSingleton<AnalyticsController>.Instance.TrackPNTokenError(error);
        }
    }
}
