/*
 * Records the events of each server session (start, pause, resume, end, level changes) in a pack per
 * session, keeps the packs in PlayerPrefs until the game server has taken them, and sends the packs
 * of earlier sessions once the saves have been read. It records nothing unless the analytics
 * settings of the platform enable the session tracker.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameServerSessionTracker
{
	private const string SESSIONS_KEY = "GS_Sessions";

	private SessionsDTO _sessions;
	private GameServerOfflineEventsPack _currentPack;
	private readonly List<GameServerOfflineEventsPack> _sending = new List<GameServerOfflineEventsPack>();

	public GameServerSessionTracker()
	{
		_sessions = Load();
	}

	private bool IsEnabled
	{
		get
		{
			var settings = ResourceManager.GetAnalyticsSettings();
			if (settings == null)
				return false;
			var platformSettings = settings.GetPlatformSettingsForCurrentPlatform();
			return platformSettings != null && platformSettings.enabledSessionTracker;
		}
	}

	/// <summary>
	/// Starts a new pack when the server gives a new session.
	/// </summary>
	public void OnSessionStarted(string session)
	{
		if (string.IsNullOrEmpty(session) || (_currentPack != null && _currentPack.Session == session))
			return;

		_currentPack = new GameServerOfflineEventsPack(session);
		_sessions.Packs.Add(_currentPack);
		AddEvent(GameServerOfflineEventType.SessionStart, null);
	}

	public void AddEvent(GameServerOfflineEventType type, Dictionary<string, object> parameters)
	{
		if (_currentPack == null || !IsEnabled)
			return;

		_currentPack.List.Add(new GameServerOfflineEvent(type, parameters));
	}

	public void OnAppPause()
	{
		AddEvent(GameServerOfflineEventType.SessionPause, null);
		SaveSession();
	}

	public void OnAppResume()
	{
		AddEvent(GameServerOfflineEventType.SessionResume, null);
	}

	/// <summary>
	/// Marks where the session broke off, so the next launch knows the last event of it.
	/// </summary>
	public void OnAppDestroy()
	{
		AddEvent(GameServerOfflineEventType.SessionEnd, null);
		if (_currentPack != null && _currentPack.List.Count > 0)
		{
			_sessions.BreakSid = _currentPack.Session;
			_sessions.BreakEvent = _currentPack.List[_currentPack.List.Count - 1];
		}
		SaveSession();
	}

	/// <summary>
	/// Sends the packs of earlier sessions; each one is dropped once the server has taken it.
	/// </summary>
	public void OnReadSave()
	{
		if (!IsEnabled)
			return;

		foreach (var pack in _sessions.Packs.ToArray())
		{
			if (pack == _currentPack || _sending.Contains(pack))
				continue;

			if (pack.List.Count == 0)
			{
				_sessions.Packs.Remove(pack);
				continue;
			}

			_sending.Add(pack);
			GameServer.Instance.TrackOfflineEvents(pack, x => OnPackSent(pack, x));
		}
	}

	public void SaveSession()
	{
		PlayerPrefs.SetString(SESSIONS_KEY, SerializationUtils.Serialize(_sessions));
		PlayerPrefs.Save();
	}

	private void OnPackSent(GameServerOfflineEventsPack pack, GameServerResponse<TrackOfflineEventResponseDTO> response)
	{
		_sending.Remove(pack);
		if (response.status != GameServerResponseStatus.Ok)
			return;

		_sessions.Packs.Remove(pack);
		if (_sessions.BreakSid == pack.Session)
		{
			_sessions.BreakSid = null;
			_sessions.BreakEvent = null;
		}
		SaveSession();
	}

	private static SessionsDTO Load()
	{
		SessionsDTO sessions = null;
		string json = PlayerPrefs.GetString(SESSIONS_KEY, string.Empty);
		if (!string.IsNullOrEmpty(json))
		{
			try
			{
				sessions = SerializationUtils.Deserialize<SessionsDTO>(json);
			}
			catch (System.Exception e)
			{
				Debug.LogWarningFormat("Can't read the recorded sessions: {0}", e.Message);
			}
		}

		if (sessions == null)
			sessions = new SessionsDTO();
		if (sessions.Packs == null)
			sessions.Packs = new List<GameServerOfflineEventsPack>();
		return sessions;
	}
}
