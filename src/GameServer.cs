/*
 * The game's client of its game server (v2 API). It keeps the player's server account (id and token
 * kept in the local storage's keychain, the session got at login), logs in, checks the server periodically (new
 * Facebook payments, messages, tournaments and the server time), uploads saves, records session
 * events and sends tracking events and purchase checks. Requests go through GameServerAPI; a
 * GameServerUpdater on its own GameObject drives the periodic check and runs the requests.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameServer
{
	private static GameServer _instance;

	private readonly GameServerUpdater _updater;
	private readonly GameServerAPI _api;
	private readonly GameServerTimer _timer = new GameServerTimer();
	private readonly IGameServerEventHandler _eventHandler = new GSEventHandler();

	private readonly FBGameServerInterface _fb;
	private readonly PNGameServerInterface _pn;
	private readonly TrackGameServerInterface _track;
	private readonly M3TournamentsGameServerInterface _m3Tournament;

	private GameServerAccount _account;
	private bool _isOnline;
	private bool _checkInProgress;
	private int _checkInterval = ConstantsNetwork.AUTO_CHECKER_DEFAULT_INTERVAL;

	public static GameServer Instance
	{
		get
		{
			if (_instance == null)
				_instance = new GameServer();
			return _instance;
		}
	}

	private GameServer()
	{
		var updaterObject = new GameObject("GameServerUpdater");
		UnityEngine.Object.DontDestroyOnLoad(updaterObject);
		_updater = updaterObject.AddComponent<GameServerUpdater>();

		_api = new GameServerAPI(_updater, new JsonContentType());
		_fb = new FBGameServerInterface(_api);
		_pn = new PNGameServerInterface(_api);
		_track = new TrackGameServerInterface(_api);
		_m3Tournament = new M3TournamentsGameServerInterface(_api);

		SessionTracker = new GameServerSessionTracker();

		string id = GlobalStorageController.Instance.LocalStorage.GetGameId();
		string token = GlobalStorageController.Instance.LocalStorage.GetGameToken();
		if (!string.IsNullOrEmpty(id))
			_account = new GameServerAccount(id, token);

		NextCheckTime = Time.time + _checkInterval;
		_updater.StartUpdater(this);
	}

	public GameServerSessionTracker SessionTracker { get; private set; }

	public M3TournamentsGameServerInterface M3Tournament
	{
		get { return _m3Tournament; }
	}

	/// <summary>
	/// Game time after which the updater calls CheckServer.
	/// </summary>
	public float NextCheckTime { get; private set; }

	/// <summary>
	/// The server account id once the player has one, otherwise the id of the active user account.
	/// </summary>
	public string GetActualId
	{
		get
		{
			if (_account != null && !string.IsNullOrEmpty(_account.Id))
				return _account.Id;
			return UserAccountController.Instance.GetActualUserId();
		}
	}

	#region Account

	public bool IsEverLogged()
	{
		return !string.IsNullOrEmpty(GlobalStorageController.Instance.LocalStorage.GetGameId());
	}

	public IGameServerCredentials GetCurrentCredentials()
	{
		return GetAccount();
	}

	public string GetCurrentSessionId()
	{
		return _account != null ? _account.Session : null;
	}

	public string[] GetCurrentABGroups()
	{
		return _account != null && _account.AB != null ? _account.AB : new string[0];
	}

	/// <summary>
	/// Logs in with the Facebook token when the player is logged in to Facebook, else with the
	/// stored account token, else as a new player of this device. The callback runs either way, after
	/// a login once the saves are resolved.
	/// </summary>
	public void TryLogin(Action callback)
	{
		// The resolver's window opens over the garden that the start has gone on to: the server's saves chosen
		// there reload the garden with them, as on the map, before the running game saves its own over them.
		Login(callback, resolved => GlobalStorageController.Instance.SavesResolver.ResolveSavesOnStart(x =>
		{
			if (x == SavesResolverNew.ResolveResult.GetServerSaves && MonoSingleton<GameController>.HasInstance
				&& MonoSingleton<GameController>.Instance.GameStarted)
			{
				MonoSingleton<SceneLoader>.Instance.LoadGarden();
				MonoSingleton<GameController>.Instance.Reset();
			}
			resolved(x);
		}));
	}

	// A login whose saves the resolver resolves in the given way: at the start, or on the map.
	private void Login(Action callback, Action<Action<SavesResolverNew.ResolveResult>> resolveSaves)
	{
		GameServerAccount account = GetAccount();
		GameServerAuthType authType = account.IsAuthorized(GameServerAuthType.Facebook)
			? GameServerAuthType.Facebook
			: GameServerAuthType.Bearer;

		if (_account != null)
			_account.StartLinking();

		var json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("device", AppUtils.GetDeviceId());
		json.AddField("platform", ConstantsNetwork.GetPlatformType());

		var request = new GameServerPostRequest<string, LoginResponseDTO>();
		request.path = ConstantsNetwork.LINK_LOGIN;
		request.postData = json.ToString();
		request.callback = x => OnLogin(x, callback, resolveSaves);

		_api.Post(request, account, authType);
	}

	/// <summary>
	/// Called when the player's social login changes: logs in again so the account follows it, and resolves
	/// the saves as on the map, where the server's saves chosen reload the garden.
	/// </summary>
	public void UpdateAccountData()
	{
		Login(null, GlobalStorageController.Instance.SavesResolver.ResolveSaveOnMap);
	}

	private void OnLogin(GameServerResponse<LoginResponseDTO> response, Action callback,
		Action<Action<SavesResolverNew.ResolveResult>> resolveSaves)
	{
		SetOnline(response.status != GameServerResponseStatus.WWWError);

		LoginResponseDTO data = response.status == GameServerResponseStatus.Ok ? response.responseData.data : null;
		if (data != null && !string.IsNullOrEmpty(data.id))
		{
			_account = new GameServerAccount(data);
			GlobalStorageController.Instance.LocalStorage.SaveGameId(data.id);
			GlobalStorageController.Instance.LocalStorage.SaveGameToken(data.token ?? string.Empty);
			PlayerPrefs.Save();

			SessionTracker.OnSessionStarted(_account.Session);
			_eventHandler.OnM3TournamentDataReceived(data.m3Tournaments);
			CheckServer();

			// The player's saves are resolved against the server's before the start, or the garden, goes on.
			resolveSaves(x =>
			{
				if (callback != null)
					callback();
			});
			return;
		}
		else
		{
			if (ResourceManager.GetGeneralSettings().DebugMode)
				Debug.LogWarningFormat("Game server login failed: {0} {1}", response.status, response.responseString);

			if (_account != null && _account.LinkingState == AccountLinkingState.Linking)
				_account.Unlink();
		}

		if (callback != null)
			callback();
	}

	private GameServerAccount GetAccount()
	{
		return _account ?? new GameServerAccount(string.Empty, string.Empty);
	}

	#endregion

	#region Server check and time

	public bool IsOnline()
	{
		return _isOnline;
	}

	public GameServerTimerResult GetServerTime()
	{
		return _timer.GetCurrentServerTS();
	}

	/// <summary>
	/// Checks the server every given number of seconds from now on.
	/// </summary>
	public void EnableAutoChecker(int intervalSeconds)
	{
		_checkInterval = Mathf.Max(1, intervalSeconds);
		if (!_checkInProgress)
			NextCheckTime = Mathf.Min(NextCheckTime, Time.time + _checkInterval);
		_updater.StartUpdater(this);
	}

	public void CheckServer()
	{
		if (_checkInProgress)
			return;

		if (_account == null || !_account.IsAuthorized(GameServerAuthType.Session))
		{
			NextCheckTime = Time.time + _checkInterval;
			return;
		}

		_checkInProgress = true;
		NextCheckTime = Time.time + ConstantsNetwork.CHECK_TIMEOUT_TIME;

		var request = new GameServerPostRequest<string, CheckData>();
		request.path = ConstantsNetwork.STATE_CHECK;
		request.timeOut = ConstantsNetwork.CHECK_TIMEOUT_TIME;
		request.callback = OnCheckServer;

		_api.Post(request, _account, GameServerAuthType.Session);
	}

	private void OnCheckServer(GameServerResponse<CheckData> response)
	{
		_checkInProgress = false;
		NextCheckTime = Time.time + _checkInterval;

		SetOnline(response.status != GameServerResponseStatus.WWWError);

		CheckData data = response.status == GameServerResponseStatus.Ok ? response.responseData.data : null;
		if (data == null)
			return;

		if (data.ts > 0)
			_timer.UpdateServerTS(data.ts);

		_eventHandler.OnCheckDataReceived(data);
		_eventHandler.OnM3TournamentDataReceived(data.m3Tournaments);
		_eventHandler.OnGameServerTimerUpdated();
	}

	private void SetOnline(bool isOnline)
	{
		if (_isOnline == isOnline)
			return;

		_isOnline = isOnline;
		_eventHandler.ConnectionStatusChanged(isOnline);
	}

	#endregion

	#region Saves

	/// <summary>
	/// Uploads the saves, unless they are being resolved against the server's (the resolver uploads those it keeps);
	/// while an upload is in progress only the latest later saves wait for it.
	/// </summary>
	public void UploadSave(SavesData savesData)
	{
		if (savesData == null || _account == null || !_account.IsAuthorized(GameServerAuthType.Session)
			|| GlobalStorageController.Instance.SavesResolver.CurrentResolveStatus != SavesResolverNew.ResolveStatus.Resolved)
			return;

		var upload = new SaveUploadDTO();
		upload.state = savesData;
		upload.lang = Language.CurrentLanguage().ToString().ToLower();
		upload.previous = _account.SaveDate;

		if (_account.PendingSaveUpload != null)
		{
			_account.DelayedSaveUpload = upload;
			return;
		}

		SendSave(_account, upload);
	}

	private void SendSave(GameServerAccount account, SaveUploadDTO upload)
	{
		account.PendingSaveUpload = upload;

		var request = new GameServerPostRequest<SaveUploadDTO, SaveUploadRespDTO>();
		request.path = ConstantsNetwork.UPLOAD_SAVES;
		request.postData = upload;
		request.callback = x => OnSaveUploaded(account, x);

		_api.Post(request, account, GameServerAuthType.Session);
	}

	private void OnSaveUploaded(GameServerAccount account, GameServerResponse<SaveUploadRespDTO> response)
	{
		account.PendingSaveUpload = null;
		SetOnline(response.status != GameServerResponseStatus.WWWError);

		if (response.status == GameServerResponseStatus.Ok && response.responseData.data != null)
		{
			account.SaveDate = response.responseData.data.date;
		}
		else if (response.status == GameServerResponseStatus.GameError)
		{
			// The server holds newer saves than the ones this upload followed.
			account.DelayedSaveUpload = null;
			if (ResourceManager.GetGeneralSettings().DebugMode)
				Debug.LogWarningFormat("Save upload rejected: {0}", response.responseData.message);
			return;
		}

		SaveUploadDTO delayed = account.DelayedSaveUpload;
		if (delayed != null && account == _account)
		{
			account.DelayedSaveUpload = null;
			delayed.previous = account.SaveDate;
			SendSave(account, delayed);
		}
	}

	#endregion

	#region Requests of the other interfaces

	public void GetPNRewards(Action<PNRewardDTO[]> callback)
	{
		_pn.GetPNRewards(callback);
	}

	public void ScheduleFBNotification(string key, int delaySeconds)
	{
		_fb.ScheduleFBNotification(key, GetAccount(), delaySeconds);
	}

	public void ValidatePurchase(JSONObject depositData, Action<ValidationResult> callback)
	{
		_track.ValidatePurchase(depositData, callback, GetAccount());
	}

	public void TrackEvent(JSONObject eventData)
	{
		_track.TrackEvent(eventData, GetAccount());
	}

	public void TrackOfflineEvents(GameServerOfflineEventsPack pack, GameServerDataCallback<TrackOfflineEventResponseDTO> callback)
	{
		_track.TrackOfflineEvent(pack, callback);
	}

	#endregion
}
