/*
 * Central registry of notifiers that drives badge views. Init must run before the other methods,
 * because _notifiers is null until then. Badges ask it to refresh themselves. A user view marks
 * the notifier viewed and broadcasts a UINotificationsUpdated event so open windows redraw their
 * badges, parents included. Loading GardenScene resets the in-memory viewed state.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;

public class UINotificationsController : IGameUnit
{
    /// <summary>
    /// One event instance is reused for every broadcast.
    /// </summary>
    private UIEventsArgs _cachedEventArgs = new UIEventsArgs
    {
        eventType = UIEventType.UINotificationsUpdated
    };

    private Dictionary<string, Notifier> _notifiers;

    public void Init()
    {
        UINotificationLoader uINotificationLoader = new UINotificationLoader();
        // ToDictionary throws if two notifiers share a Key.
        _notifiers = uINotificationLoader.LoadUINotifications().ToDictionary((Notifier x) => x.Key);
        NotifyWindows();
    }

    public void UpdateNotifier(UINotification uiNotification)
    {
        Notifier value;
        // A key that is present but unavailable falls straight to hiding. Its children are not
        // checked.
        if (_notifiers.TryGetValue(uiNotification.Key, out value))
        {
            if (value.IsAvailable(MonoSingleton<StorageController>.Instance.SavesData))
            {
                uiNotification.Activate(true, value.Value);
                return;
            }
        }
        else if (_notifiers.Values.Where((Notifier x) => x.ParentKey == uiNotification.Key).Any((Notifier x) => x.IsAvailable(MonoSingleton<StorageController>.Instance.SavesData)))
        {
            // The key is not a notifier itself, so it is treated as a parent. It lights up if any
            // notifier naming it as ParentKey is available, and a value of 0 renders as "!".
            uiNotification.Activate(true, 0);
            return;
        }
        uiNotification.Activate(false);
    }

    public void ViewNotifier(UINotification uiNotification)
    {
        Notifier value;
        if (_notifiers.TryGetValue(uiNotification.Key, out value))
        {
            value.SetViewed(true, MonoSingleton<StorageController>.Instance.SavesData);
            uiNotification.Activate(false);
        }
        // Broadcasts even for unknown keys so that parent badges recompute.
        NotifyWindows();
    }

    public void SetViewedNotifier(string key, bool value)
    {
        Notifier value2;
        if (_notifiers.TryGetValue(key, out value2))
        {
            value2.SetViewed(value, MonoSingleton<StorageController>.Instance.SavesData);
        }
        NotifyWindows();
    }

    private void NotifyWindows()
    {
        // Skipped while the main UI controller does not exist yet, for example during Init.
        if (UIMainController.HasInstance())
        {
            UIMainController.Instance.NotifyActiveWindows(_cachedEventArgs);
        }
    }

    public void OnGameReset()
    {
    }

    public void OnGameStart()
    {
    }

    public void OnLevelChanged(string levelName)
    {
        // Only a GardenScene load resets state, and no broadcast follows here.
        if ("GardenScene".Equals(levelName))
        {
            foreach (Notifier value in _notifiers.Values)
            {
                // Plain notifiers return true and are un-viewed, while FlagNotifier returns false
                // and keeps its saved flags.
                if (value.ShoudlClearViewedOnSceneLoad())
                {
                    value.SetViewed(false, MonoSingleton<StorageController>.Instance.SavesData);
                }
            }
        }
    }
}
