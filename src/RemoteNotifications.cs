/*
 * Single persistent receiver for devtodev push callbacks. Start keeps the object across scene
 * loads, creates the event handler, wires the four PushManager callbacks and then syncs the
 * enabled flag. Received payloads are copied into _list for the game to read and clear later, and
 * token results go to the handler. The opt-in prompt and the stored preference only take effect
 * when IsPushesConfigurable returns true, and here it returns false.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RemoteNotifications : MonoSingleton<RemoteNotifications>
{
    public const string KEY_PUSHES_ENABLED = "FYPushesEnabled";

    /// <summary>
    /// Push payloads in arrival order, kept until ClearPNData is called.
    /// </summary>
    List<IDictionary<string, string>> _list = new List<IDictionary<string, string>>();
    IRemoteNotificationsEventHandler _eventHandler;

    void Start()
    {
        DontDestroyOnLoad(gameObject);

        _eventHandler = new GSRemoteNotificationsEventHandler();
        DevToDev.PushManager.PushReceived = PushReceived;
        DevToDev.PushManager.PushOpened = PushOpened;
        DevToDev.PushManager.PushTokenFailed = OnPushTokenFailed;
        DevToDev.PushManager.PushTokenReceived = OnPushTokenReceived;
        DevToDev.PushManager.PushNotificationsEnabled = IsPushesEnabled();
    }

    public IEnumerable<IDictionary<string, string>> ReadPNData()
    {
        // Returns the live list, not a copy, so callers must finish reading before ClearPNData or
        // a new push changes it.
        return _list;
    }

    public void ClearPNData()
    {
        _list.Clear();
    }

    public void TestPushReceived(IDictionary<string, string> pushAdditionalData)
    {
        PushReceived(pushAdditionalData);
    }

    #region .
    public bool IsPushesConfigurable()
    {
        return false;
    }

    public bool IsPushesEnabled()
    {
        // When pushes are not configurable, they count as enabled whatever choice is stored.
        if (!IsPushesConfigurable())
        {
            return true;
        }
        // The stored value is 1 or -1; a missing key means the player has never been asked.
        return PlayerPrefs.HasKey(KEY_PUSHES_ENABLED) && PlayerPrefs.GetInt(KEY_PUSHES_ENABLED) > 0;
    }

    public bool TryDisplayRespondForPushesWindow(int level)
    {
        if (!IsPushesConfigurable())
        {
            return false;
        }

        // Asks only when no answer is stored and the level has reached
        // minLevelForPushNotifications. The popup is queued at Highest priority, and
        // OnPushesPopupCallback saves the answer.
        var needAsk = !PlayerPrefs.HasKey(KEY_PUSHES_ENABLED) && level >= ResourceManager.GetGameSettings().minLevelForPushNotifications;
        if (needAsk)
        {
            MonoSingleton<GameController>.Instance.GardenSceneGameEventsQueue.Enqueue(new ShowPopupGameEvent<UISimplePopupWindow>("AskForPushes", x => x.OpenPopup(OnPushesPopupCallback), GameEventsPriority.Highest));
        }
        return needAsk;
    }

    public void SetPushesEnabled(bool value)
    {
        PlayerPrefs.SetInt(KEY_PUSHES_ENABLED, !value ? -1 : 1);
        DevToDev.PushManager.PushNotificationsEnabled = value;
    }

    public PushNotificationsAvailability GetPushesAvailability()
    {
        return PushNotificationsAvailability.Unknown;
    }
    #endregion

    void PushReceived(IDictionary<string, string> pushAdditionalData)
    {
        Debug.Log("RemoteNotifications::PushReceived");
        Debug.Log("data:");
        foreach (var item in pushAdditionalData)
        {
            Debug.Log("  " + item.Key + ": " + item.Value);
        }
        // ToDictionary builds a new dictionary, so the stored payload does not depend on the
        // object devtodev passed in.
        _list.Add((from pair in pushAdditionalData
				   select pair).ToDictionary(x => x.Key, x => x.Value));
		if (_eventHandler != null)
		{
			_eventHandler.OnPNReceived();	
		}
    }

    void PushOpened(DevToDev.PushMessage pushMessage, DevToDev.ActionButton actionButton)
    {
        Debug.Log("RemoteNotifications::PushOpened");
    }

    void OnPushTokenFailed(string error)
    {
        Debug.Log("RemoteNotifications::OnPushTokenFailed " + error);
		if (_eventHandler != null)
		{
			_eventHandler.OnPNTokenError(error);
		}
    }

    void OnPushTokenReceived(string pushToken)
    {
        Debug.Log("RemoteNotifications::OnPushTokenReceived " + pushToken);
        if (_eventHandler != null)
        {
            _eventHandler.OnPNTokenReceived(pushToken);
        }
    }

    #region .
    void OnPushesPopupCallback(PopupCallbackParameters obj)
    {
        // Any callback type other than Accepted is stored as a refusal.
        SetPushesEnabled(obj.CallbackType == PopupCallbackType.Accepted);
    }

    public enum PushNotificationsAvailability
    {
        Unknown,

        Enabled,

        Disabled
    }
    #endregion
}
