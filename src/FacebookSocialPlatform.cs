/*
 * Connects the game to the Facebook SDK: it handles startup, login and logout, the friend and
 * invitable-friend lists, app requests for invites and lives, detecting who invited the player,
 * and loading avatars. Every login attempt ends in FacebookOnLogin. It syncs _isLoggedIn,
 * refreshes account data, may grant a coin reward, loads friends, fires the OnFbLogin listeners
 * and then runs any pending _internalFbLoginCallBack. Popups that need Facebook go through
 * TryLoginToFB and leave that pending action behind. Friend lists are cached in fields and handed
 * to single-use callbacks. App requests and inviter lookups run as chains of asynchronous calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;

public class FacebookSocialPlatform : ISocialPlatform, ISFBFriends
{
    // MARK: Definitions
	private const int MAX_RECIPIENTS = 50;
    
    /// <summary>
    /// Handlers added by LoginToFbWithInternetChecking and TryLoginToFB pile up here.
    /// CheckFbLoginCallBack invokes the whole chain and then sets it to null. FacebookOnInit also
    /// invokes it but does not clear it.
    /// </summary>
    public System.Action<bool> OnFbLogin;
	public System.Action OnFbLogout;
    public System.Action OnCallFbReminder;

    /// <summary>
    /// An empty list here is what LoadFriends treats as "not loaded", so a player with no friends
    /// causes a new Graph request on every load.
    /// </summary>
    private List<FBFriend> _friends = new List<FBFriend>();
    private List<FBFriend> _invitableFriends = new List<FBFriend>();

    /// <summary>
    /// Each slot holds one callback and is cleared after it fires. A second load before the
    /// response arrives overwrites the first caller, so only the latest caller is notified.
    /// </summary>
    private Action<List<FBFriend>> _callbackFriendsReady;
    private Action<List<FBFriend>> _callbackInvitableFriendsReady;
    /// <summary>
    /// Action to run after the next successful login. The TryOpen* methods set it; it is cleared
    /// after it runs, when a login fails, or by ClearInternalFbCallBack.
    /// </summary>
    private Action _internalFbLoginCallBack;
    private Action<bool> _checkPermissionCallBack;
    private Action<bool> _FbRequestCallBack;

    public FacebookSocialPlatform()
    {
        GraphAPIRequester = new FBSDKGraphAPIRequester();
    }

    public bool IsFriendsReceived { get; private set; }

    /// <summary>
    /// All Graph queries go through this interface. The constructor installs the SDK-backed
    /// implementation.
    /// </summary>
    public IFBGraphAPIRequester GraphAPIRequester { get; private set; }


    /// <summary>
    /// Requested on every login. user_friends is the entry PermissionsCallBack looks for.
    /// </summary>
    private List<String> _readPermissions = new List<string> { "public_profile", "email", "user_friends" };

    /// <summary>
    /// Stays null until GetFBRequestInfo has walked every pending app request.
    /// </summary>
    private List<String> _fbInvitersIds = null;

	/// <summary>
	/// Avatar textures keyed by Facebook id. LoadUserImage fills it and FacebookLogout clears it.
	/// </summary>
	Dictionary<string, Texture2D> _friendsPictures = new Dictionary<string, Texture2D>();

	private bool _isLoggedIn = false;
	private bool _isInit = false;

    #region API

    /// <summary>
    /// Does nothing when logged out, and the callback is not invoked. Otherwise it either queries
    /// Graph or returns the cached list at once through InvokeFBFriendsReady.
    /// </summary>
    public void LoadFriends(System.Action<List<FBFriend>> callback = null)
    {
        Debug.Log("Load friends " + _friends.Count);
        if (!_isLoggedIn)
            return;
        _callbackFriendsReady = callback;
        if (_friends.Count == 0)
            GetFbFriends();
        else
            InvokeFBFriendsReady(_friends);
	}

    public FBFriend GetFriendById(string id)
    {
        // Linear search that returns null when the id is missing or friends are not loaded yet.
        return _friends.FirstOrDefault(x => x.FriendId == id);
    }

    public List<FBFriend> GetFriends()
    {
        return _friends;
    }

    public void LoadInvitableFriends(System.Action<List<FBFriend>> callback = null)
    {
        // Same pattern as LoadFriends, but for the invitable list and its own callback slot.
        if (!_isLoggedIn)
            return;
        _callbackInvitableFriendsReady = callback;
        if (_invitableFriends.Count == 0)
            GetFBInvitableFriends();
        else
            InvokeFBInvitableFriendsReady(_invitableFriends);
    }

    public List<FBFriend> GetInvitableFriends()
    {
        return _invitableFriends;
    }

    public FBFriend GetInvitableFriendById(string id)
    {
        return _invitableFriends.FirstOrDefault(x => x.FriendId == id);
    }

    public void Login(System.Action callback)
    {
		// The callback runs only on success; a false result is dropped. If the SDK already reports
		// a login, LoginToFbWithInternetChecking returns before subscribing, so the callback is
		// not run.
		LoginToFbWithInternetChecking(FbLoginRewardedType.None, res =>
		{
			if (res && callback != null)
            {
                callback();
			}
		});
    }

    public bool IsLoggedIn()
    {
        return _isLoggedIn;
    }

    #endregion

    #region Login/Logout

    /// <summary>
    /// FacebookOnInit runs either after FB.Init completes or at once if the SDK is already
    /// initialized. The callback therefore arrives in both cases, even when initialization fails.
    /// </summary>
    public void InitFbSdk(Action callback)
    {
        Debug.Log("Init Fb Sdk " + FB.IsInitialized);
		if (!FB.IsInitialized)
		{
            FB.Init(() => FacebookOnInit(callback));
		}
		else
        {
            FacebookOnInit(callback);
		}
    }

    /// <summary>
    /// Copies the SDK's state into the fields. A restored session shows the invite button and fires
    /// OnFbLogin without clearing its listeners. The callback always runs at the end.
    /// </summary>
    private void FacebookOnInit(Action callback)
	{
        Debug.Log("Facebook on init");
        _isInit = FB.IsInitialized;
		_isLoggedIn = FB.IsLoggedIn;

        if (_isInit)
        {
            FB.ActivateApp();
			if (ResourceManager.GetGeneralSettings().DebugMode)
			{
                Debug.Log("fb is logged in:" + FB.IsLoggedIn + " " + Time.time);
			}

			if (_isLoggedIn)
			{
				AppUtils.ShowInviteButton();
				if (OnFbLogin != null)
				{
					OnFbLogin(_isLoggedIn);
				}
			}
		}
		else
		{
            Debug.Log("Problem starting Facebook API");
		}

        EventHelper.SafeCall(callback);
	}

    public void FacebookLogout()
    {
		// No-op when the SDK was never initialized.
		if (!FB.IsInitialized)
		{
			return;
		}
        FB.LogOut();
        _isLoggedIn = false;
		// Logout listeners fire before the caches are cleared, so handlers can still read the old
		// friend lists.
		if (OnFbLogout != null)
		{
			OnFbLogout();
		}
        _friends.Clear();
        _invitableFriends.Clear();
        _friendsPictures.Clear();
        UserAccountController.Instance.UpdateUserAccount();
        GameServer.Instance.UpdateAccountData();

    }

    #endregion

    #region Login

    /// <summary>
    /// Kept across the asynchronous login so FacebookOnLogin knows whether to grant coins. It is
    /// reset to None after a grant. A later call overwrites it even when the login is skipped.
    /// </summary>
    private FbLoginRewardedType _rewardedType = FbLoginRewardedType.None;

    public enum FbLoginRewardedType
    {
        None,
        RewardedCoins
    }

    public  void LoginToFbWithInternetChecking(FbLoginRewardedType rewardedType = FbLoginRewardedType.None, Action<bool> onLogin = null)
    {
        _rewardedType = rewardedType;

		// An existing session returns here before onLogin is subscribed, so that handler never
		// fires for this call.
		if (FB.IsLoggedIn)
		{
			return;
		}

		// Subscribed before the connection check so the handler sees the login result. It is
		// removed again if the check fails, and the lost-connection popup opens instead.
		OnFbLogin += onLogin;

        NetworkUtilities.CheckFBInternetConnection(res =>
        {
            if (res)
			{
                LoginToFb();
            }
            else
            {
                OnFbLogin -= onLogin;
                UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection").OpenPopupCheckConnectionFB(x => { });
            }
        });
    }

    private void LoginToFb(Action callback = null)
    {
        // The passed callback reaches FacebookOnLogin and runs before any other post-login work,
        // whether or not the login succeeded.
        FB.LogInWithReadPermissions(_readPermissions, x => FacebookOnLogin(x, callback));
    }

	private void LoginWithPermissions()
	{
		// Used when user_friends was not granted. It repeats the login dialog with the same
		// permission list.
		FB.LogInWithReadPermissions(_readPermissions, OnGetPermissions);
	}

	/// <summary>
	/// Ignores the login result: it reloads friends and runs the pending action either way.
	/// LoadFriends itself returns early if _isLoggedIn is still false.
	/// </summary>
	private void OnGetPermissions(ILoginResult result)
	{
        LoadFriends();
		if (_internalFbLoginCallBack != null)
		{
			_internalFbLoginCallBack();
			_internalFbLoginCallBack = null;
		}
	}

	private void FacebookOnLogin(ILoginResult result, Action callback)
	{
		// Re-read from the SDK rather than from the result object, so a cancelled or failed dialog
		// leaves _isLoggedIn false.
		_isLoggedIn = FB.IsLoggedIn;
        EventHelper.SafeCall(callback);

		if(ResourceManager.GetGeneralSettings().DebugMode)
			Debug.Log("fb on login:" + FB.IsLoggedIn);
        if (FB.IsLoggedIn)
        {
			AppUtils.ShowInviteButton();

			if (ResourceManager.GetGeneralSettings().DebugMode)
				Debug.Log("Facebook login ok");

            UserAccountController.Instance.UpdateUserAccount();
            GameServer.Instance.UpdateAccountData();

            // Coins are granted only when the flow began with RewardedCoins, and only once,
            // because the type is reset at the end of this block.
            if (_rewardedType == FbLoginRewardedType.RewardedCoins)
            {
                int coinsCount = ResourceManager.GetGameSettings().facebook_login_reward_coins;
                GameController.Instance.AddFbRewardCoins(coinsCount);

                // The event carries the balance before the reward. If GetCoins returns 150 after
                // adding 50, NewValue is 100.
                int oldCoins = GameController.Instance.GetCoins() - coinsCount;

                UIMainController.Instance.NotifyActiveWindows(new UIEventsValueChangedArgs()
                {
                    eventType = UIEventType.CoinsUpdated,
                    NewValue = oldCoins
                });

                UIRewardWindow window = UIMainController.Instance.GetWindow<UIRewardWindow>("RewardReceived");
                window.ChangeRewardPopUp(UIRewardType.Coins, coinsCount);
                window.OpenWindow();

                _rewardedType = FbLoginRewardedType.None;
            }

            // Order after a success: start loading friends, notify and clear the OnFbLogin
            // listeners, scan app requests for inviters, and finally run the pending popup action.
            LoadFriends();
            CheckFbLoginCallBack();
            FBCheckInvitee();

			if (_internalFbLoginCallBack != null)
			{
				_internalFbLoginCallBack();
				_internalFbLoginCallBack = null;
			}
		}
		else
        {
			// A failed login drops the pending action so it cannot fire on some later login.
			// Listeners are still notified with false.
			_internalFbLoginCallBack = null;
			if (ResourceManager.GetGeneralSettings().DebugMode)
				Debug.Log("Problem logging in to facebook");
			CheckFbLoginCallBack();
            
        }
    }

	/// <summary>
	/// Invokes the whole OnFbLogin chain with the current state and then removes every handler.
	/// </summary>
	private void CheckFbLoginCallBack()
    {
        if (OnFbLogin != null) {
			OnFbLogin(_isLoggedIn);
			OnFbLogin = null;
		}
    }
 
    #endregion

    #region Friends

    /// <summary>
    /// Decides after a level whether to queue the invite popup. A maximum of 0 means unlimited
    /// reminders. The same level never shows it twice. The popup appears at exactly the minimum
    /// level, then every levels_between levels after the last one shown. With min 5, gap 3 and last
    /// 5, level 8 qualifies and level 7 does not.
    /// </summary>
    public void CheckForInviteFriendsByLevelCompleted()
	{
        var gameSettings = ResourceManager.GetGameSettings();
        var storageController = StorageController.Instance;
		int inviteFriendMinLevel = gameSettings.inviteFriendsMinLevel;
		int currentLevel = storageController.Progress.Match3Level;
		int levels_between_invite = gameSettings.levels_between_invite_friends;
        int maximumRemind = gameSettings.max_display_attempts_invite_friends;
        int currentReminds = storageController.Progress.InviteFriendsAttemtsCount;
        int lastLevelWithInvite = storageController.Progress.LastLevelWithInviteFriends;

        if (maximumRemind != 0 && maximumRemind <= currentReminds)
            return;
        
		if (currentLevel == lastLevelWithInvite)
			return;
        
        if (currentLevel == inviteFriendMinLevel || (currentLevel>inviteFriendMinLevel && currentLevel >= lastLevelWithInvite+ levels_between_invite))
		{
			// Progress is updated and saved before the popup is queued, so the attempt counts even
			// if the popup never opens.
			storageController.Progress.LastLevelWithInviteFriends = currentLevel;
			storageController.Progress.InviteFriendsAttemtsCount++;
			storageController.SaveAll(false);
            GameController.Instance.GardenSceneGameEventsQueue.Enqueue(new ShowPopupGameEvent<UIBaseWindow>("InvitePopup", x => x.OpenWindow()));
		}
	}
    /// <summary>
    /// Pure check with no side effects. It returns false when logged in or on WebGL, then applies
    /// the same minimum, cap and spacing rules as the invite reminder, plus a floor at the minimum
    /// level.
    /// </summary>
    public bool CheckForFacebookReminder()
    {
        if (_isLoggedIn)
            return false;
        if (Application.platform == RuntimePlatform.WebGLPlayer)
            return false;

        var gameSettings = ResourceManager.GetGameSettings();
        var storageController = StorageController.Instance;
        int reminderMinLevel = gameSettings.facebook_reminder_min_level;
        int currentLevel = storageController.Progress.Match3Level;
        int levels_between_invite = gameSettings.levels_between_facebook_reminder;
        int maximumRemind = gameSettings.max_display_attempts_facebook_reminder;
        int currentReminds = storageController.Progress.FacebookReminderAttemtsCount;
        int lastLevelWithInvite = storageController.Progress.LastLevelWithFacebookReminder;

        if (currentLevel < reminderMinLevel)
            return false;

        if (maximumRemind != 0 && maximumRemind <= currentReminds)
            return false;

        if (currentLevel == lastLevelWithInvite)
            return false;

        if (currentLevel == reminderMinLevel || (currentLevel > reminderMinLevel && currentLevel >= lastLevelWithInvite + levels_between_invite))
        {
            return true;
        }
        return false;
    }
    public void TryOpenFacebookReminder()
    {
        // Records the level and attempt count and saves them before queueing the sign-in popup,
        // which is opened with true.
        if (!CheckForFacebookReminder())
            return;

        var storageController = StorageController.Instance;
        storageController.Progress.LastLevelWithFacebookReminder = StorageController.Instance.Progress.Match3Level;
        storageController.Progress.FacebookReminderAttemtsCount++;
        storageController.SaveAll(false);
        GameController.Instance.GardenSceneGameEventsQueue.Enqueue(new ShowPopupGameEvent<UIBaseWindow>("FacebookSignIn", x => x.OpenWindow(true)));
    }
    /// <summary>
    /// Once UsedMessegesEver is set, every call opens the invite popup, even with zero counts. The
    /// first time it needs a positive total of accepted plus sent messages, and then it sets the
    /// flag.
    /// </summary>
    public void CheckForInviteFriendsAfterMessenges(int acceptedMessenges, int sendedMessenges)
	{
		bool usedMessegesEver = StorageController.Instance.Progress.UsedMessegesEver;
		if (usedMessegesEver)
		{
			UIMainController.Instance.GetWindow("InvitePopup").OpenWindow();
		}
		else
		{
			if (acceptedMessenges + sendedMessenges <= 0)
				return;
			StorageController.Instance.Progress.UsedMessegesEver = true;
			UIMainController.Instance.GetWindow("InvitePopup").OpenWindow();
		}
	}

    /// <summary>
    /// Cleared when an invite flow starts and set again whenever InvokeFBInvitableFriendsReady
    /// completes.
    /// </summary>
    public bool canFrendiesFueCheckWindows = false;
    
	public void TryOpenInviteFriends(InvitationType type)
	{
        canFrendiesFueCheckWindows = false;
		// When logged out or offline, it starts a login and stores the open action to run once
		// FacebookOnLogin succeeds.
		if (_isLoggedIn && SocialController.Instance.HasInetConnection())
		{
            OpenFbInviteFriends(type);
        }
        else
		{
            TryLoginToFB();
			_internalFbLoginCallBack = () => 
			{
                OpenFbInviteFriends(type);
			};
		}
	}

    public void TryOpenFrendiesPopUp()
	{
		if (_isLoggedIn && SocialController.Instance.HasInetConnection())
		{
			OpenFbFrendiesPopUp();
		}
		else
		{
			TryLoginToFB();
			_internalFbLoginCallBack = () =>
			{
				OpenFbFrendiesPopUp();
			};
		}
	}

    /// <summary>
    /// When already logged in and online, the popup opens directly. After a fresh login it is
    /// instead queued through GardenSceneGameEventsQueue.
    /// </summary>
    public void TryOpenAskLives()
    {
        if (_isLoggedIn && SocialController.Instance.HasInetConnection())
        {
            OpenAskLives();
        }
        else
        {
            TryLoginToFB();
            _internalFbLoginCallBack = () =>
            {
                GameController.Instance.GardenSceneGameEventsQueue.Enqueue(new ShowPopupGameEvent<UIAskLivesPopup>("AskLivesPopup", x => x.OpenWindow()));
            };
        }
    }

    private void OpenAskLives()
    {
        UIAskLivesPopup window = UIMainController.Instance.GetWindow<UIAskLivesPopup>("AskLivesPopup");
        window.OpenWindow();
    }

    public void TryOpenSendLives()
    {
        if (_isLoggedIn && SocialController.Instance.HasInetConnection())
        {
            OpenSendLives();
        }
        else
        {
            TryLoginToFB();
            _internalFbLoginCallBack = () =>
            {
                GameController.Instance.GardenSceneGameEventsQueue.Enqueue(new ShowPopupGameEvent<UISendLivesPopup>("SendLivesPopup", x => x.OpenWindow()));
            };
        }
    }

    /// <summary>
    /// onLogin is subscribed first. Players who have never logged in see the sign-in popup instead
    /// of the SDK dialog; returning players go straight to the connection check.
    /// </summary>
    public void TryLoginToFB(System.Action<bool> onLogin = null)
    {
        OnFbLogin += onLogin;

        if (!StorageController.Instance.Progress.EverLoginToFacebook)
        {
            UIMainController.Instance.GetWindow<UIFacebookloginPopUp>("FacebookSignIn").OpenWindow();
        }
        else
        {
            LoginToFbWithInternetChecking();
        }

    }

    private void OpenSendLives()
    {
        UISendLivesPopup window = UIMainController.Instance.GetWindow<UISendLivesPopup>("SendLivesPopup");
        window.OpenWindow();
    }

    public void OpenFbInviteFriends(InvitationType type)
	{
		UIInviteFriendsPopUp popupFb = UIMainController.Instance.GetWindow<UIInviteFriendsPopUp>("InviteFriends");
        popupFb.OpenPopUpWithRewardSet(type);
	}

    public void OpenFbFrendiesPopUp()
    {
        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").HideBottomElements();
        UIFrendiesPopUp popupFb = UIMainController.Instance.GetWindow<UIFrendiesPopUp>("Frendies");
        popupFb.OpenWindow();
    }

    /// <summary>
    /// Recursive paging: each dialog covers MAX_RECIPIENTS ids from startIndex, and the next page
    /// starts only if the current one was not cancelled. The reward and analytics fire once, on the
    /// first page that is not cancelled, using the full to.Length. So 120 ids reward 120 even if a
    /// later page is cancelled. The "inv" data tag is what GetFBRequestInfo later looks for.
    /// </summary>
    public void InviteFriends(string[] to, InvitationType type, int startIndex = 0, bool firstRequest = true)
	{
		if (startIndex >= to.Length)
			return;

		string title = Language.Get("FacebookInviteFriends", "Facebook");
		FB.AppRequest(title, GetRange(to, startIndex, MAX_RECIPIENTS), null, null, MAX_RECIPIENTS, "inv", "",
			delegate (IAppRequestResult result) 
			{
				Debug.Log(result.RequestID + " " + result.RawResult);
				if (firstRequest && !result.Cancelled)
				{
					GameController.Instance.Invitation.ReceiveReward(to.Length);

				    if (AnalyticsController.HasInstance)
                        AnalyticsController.Instance.TrackFriendsInvite(type, _friends.Count == to.Length, to.Length);
				}

				if (!result.Cancelled)
				    InviteFriends(to, type, startIndex + MAX_RECIPIENTS, false);
                else
                    WebGLUtils.AppFocus();
			}
		);
    }

    // load Friends
    private void GetFbFriends()
    {
        // The requested fields match what ParseFriends reads: id, name, and picture.data with url
        // and is_silhouette. Only the first page of up to 60 is fetched.
        GraphAPIRequester.API("/me/friends?limit=60&fields=id,name,picture.width(128).height(128)", HttpMethod.GET, FriendsListCallback);
    }

    private void GetFBInvitableFriends()
    {
        GraphAPIRequester.API("/me/invitable_friends?limit=100&fields=id,name,picture.width(128).height(128)", HttpMethod.GET, InvitableFriendsCallback);
    }

    /// <summary>
    /// The callback is stored in a single slot, so overlapping checks replace each other.
    /// </summary>
    public void CheckPermissions(System.Action<bool> callBack)
    {
        _checkPermissionCallBack = callBack;
        GraphAPIRequester.API("/me/permissions", HttpMethod.GET, PermissionsCallBack);
    }

    /// <summary>
    /// Scans the permissions array for user_friends and stops at the first match. It counts as
    /// granted only when the status is "granted"; a missing entry also counts as not granted. The
    /// callback gets the result before any new login request starts.
    /// </summary>
    private void PermissionsCallBack(IGraphResult data)
    {
        bool isGranted = false;
        var jobject = JSON.Parse(data.RawResult);
        for (int i = 0; i < jobject["data"].Count; i++)
        {
            var item = jobject["data"][i].AsObject;
            if (string.Compare(item["permission"], "user_friends") == 0)
            {
                string status = item["status"];
                if(string.Compare(status, "granted") == 0)
                {
                    // User has allowed
                    isGranted = true;
                }
                break;
            }
        }
        _checkPermissionCallBack(isGranted);
        if (!isGranted)
        {
            // Ask user for permissions to load friends
            LoginWithPermissions();
        }
    }

    public string GetUserId()
    {
        // Reads the current access token, so it needs an active session.
        string userId = AccessToken.CurrentAccessToken.UserId;
        Debug.Log("fb id:" + userId);
        return userId;
    }

    // Reads the app requests sent to the player and looks among them for invitations (GetFBRequestInfo).
    public void FBCheckInvitee()
    {
        // Quietly stops on a Graph error, an empty body, or no requests. Otherwise it collects the
        // request ids and scans them starting from index 0 with a fresh list.
        GraphAPIRequester.API("/me/apprequests?fields=id", HttpMethod.GET, res =>
        {
            if (!string.IsNullOrEmpty(res.Error) || string.IsNullOrEmpty(res.RawResult))
                return;

            JSONArray data = JSON.Parse(res.RawResult)["data"].AsArray;
            if (data == null || data.Count == 0)
                return;

            string[] requestsIds = new string[data.Count];
            for (int i = 0; i < data.Count; i++)
                requestsIds[i] = data[i]["id"];
            GetFBRequestInfo(requestsIds, new List<string>());
        });
    }

    public string GetFBInviterId()
    {
        // Returns the first inviter found, or null until the scan finishes or when it found none.
        if (_fbInvitersIds != null && _fbInvitersIds.Count > 0)
            return _fbInvitersIds[0];
        else
            return null;
    }

    /// <summary>
    /// Fetches the requests one at a time, in order. Each request whose "data" contains "inv" adds
    /// its sender's id once to friendsIds. After the last request the list is published and
    /// InvitationHistory is told, if save data is loaded. requestsIds must be non-empty and index
    /// must be in range; FBCheckInvitee makes sure of this.
    /// </summary>
    public void GetFBRequestInfo(string[] requestsIds, List<string> friendsIds, int index = 0)
    {
        GraphAPIRequester.API(requestsIds[index], HttpMethod.GET,
            res =>
            {
                Debug.Log(res.RawResult);

                if (!string.IsNullOrEmpty(res.RawResult))
                {
                    JSONClass verifierRequest = JSON.Parse(res.RawResult) as JSONClass;
                    string form = verifierRequest["data"];

                    if (form != null && form.Contains("inv"))
                    {
                        string id = verifierRequest["from"]["id"];

                        if (!friendsIds.Contains(id))
                        {
                            Debug.Log("Add inviter " + id);
                            friendsIds.Add(id);
                        }
                    }
                }


                // Advances even when a response was empty, so one failed lookup does not stop the
                // scan.
                index++;

                if (index < requestsIds.Length)
                {
                    GetFBRequestInfo(requestsIds, friendsIds, index);
                }
                else
                {
                    _fbInvitersIds = friendsIds;
                    if (StorageController.HasInstance && StorageController.Instance.SavesData != null)
                    {
                        StorageController.Instance.InvitationHistory.UpdateFBInviterId();
                    }
                }
            }
        );
    }


    private void CheckForFriendsRequests()
    {
        // Passes 20 to GameServer's auto checker. It runs every time a friends result is
        // delivered.
        GameServer.Instance.EnableAutoChecker(20);
    }

    /// <summary>
    /// Replaces the cached list with a new one. IsFriendsReceived becomes true even when the
    /// response has no data.
    /// </summary>
    private void FriendsListCallback(IGraphResult data)
    {
        Debug.Log("FriendsListCallback " + data.RawResult);
        _friends = new List<FBFriend>();
        Dictionary<string, object> dict = new Dictionary<string, object>(data.ResultDictionary);
        ParseFriends(dict, ref _friends);
        IsFriendsReceived = true;
    }

    private void InvitableFriendsCallback(IGraphResult data)
    {
        // A fresh empty list is set first, so a response without data still leaves a non-null list
        // for the callback.
        _invitableFriends = new List<FBFriend>();
        Dictionary<string, object> dict = new Dictionary<string, object>(data.ResultDictionary);
        ParseFriends(dict, ref _invitableFriends, true);
    }

    /// <summary>
    /// The ref parameter lets the method replace the caller's field. In the invitable branch,
    /// _invitableFriends already refers to the new list when it is passed on. Without "data",
    /// friends listeners get null and invitable listeners get the empty list.
    /// </summary>
    private void ParseFriends(Dictionary<string, object> dict, ref List<FBFriend> targetList, bool isInvitable = false)
    {
        if (dict.ContainsKey("data"))
        {
            List<object> friendsData = dict["data"] as List<object>;
            List<FBFriend> friendsList = new List<FBFriend>();
            foreach (object obj in friendsData)
            {
                Dictionary<string, object> friend = obj as Dictionary<string, object>;
                // Assumes every entry has picture.data with url and is_silhouette; a missing key
                // or a wrong type throws.
                Dictionary<string, object> picture = (Dictionary<string, object>)((Dictionary<string, object>)friend["picture"])["data"];
                FBFriend f = new FBFriend(friend["id"].ToString(), friend["name"].ToString(), picture["url"].ToString(), (bool)picture["is_silhouette"]);
                friendsList.Add(f);
            }
            targetList = friendsList;
            if (isInvitable)
            {
                InvokeFBInvitableFriendsReady(_invitableFriends);
            }
            else
            {
                InvokeFBFriendsReady(friendsList);
            }
        }
        else
        {
            if (isInvitable)
            {
                InvokeFBInvitableFriendsReady(_invitableFriends);
            }
            else
            {
                InvokeFBFriendsReady(null);
            }
        }
    }

    /// <summary>
    /// Does nothing when logged out, and the action is not called. Ask and send share
    /// _FbRequestCallBack, and only the first batch's result reaches it.
    /// </summary>
    public void FacebookAskLives(List<string> targets, Action<bool> action)
    {
        if (_isLoggedIn)
        {
            _FbRequestCallBack = action;
            string title = Language.Get("FacebookIncomingRequest", "Facebook");
            MakeFacebookAppRequests(targets.ToArray(), title, FacebookGameRequestResult);
        }
    }

    public void FacebookSendLives(List<string> targets, Action<bool> action)
    {
        if (_isLoggedIn)
        {
            _FbRequestCallBack = action;
            string title = Language.Get("FacebookIncomingGift", "Facebook");
            MakeFacebookAppRequests(targets.ToArray(), title, FacebookGameRequestResult);
        }
    }

    /// <summary>
    /// Same paging as InviteFriends but with no data tag. The callback receives only the first
    /// page's result, because later pages are sent with null.
    /// </summary>
    private void MakeFacebookAppRequests(string[] targets, string text, FacebookDelegate<IAppRequestResult> callback = null, int startIndex = 0)
    {
        if (startIndex >= targets.Length)
            return;

        FB.AppRequest(text, GetRange(targets, startIndex, MAX_RECIPIENTS), null, null, MAX_RECIPIENTS, string.Empty,
            string.Empty, delegate (IAppRequestResult result)
            {
                if (callback != null)
                    callback(result);

                if (!result.Cancelled)
                    MakeFacebookAppRequests(targets, text, null, startIndex + MAX_RECIPIENTS);
            }
        );
    }

    /// <summary>
    /// Lazy slice of the array. With length 120, start 100 and limit 50, max is min(120, 150) =
    /// 120, so it yields items 100 to 119.
    /// </summary>
    private IEnumerable<string> GetRange(string[] to, int startIndex, int limit)
    {
        int max = Mathf.Min(to.Length, startIndex + limit);
        for (int x = startIndex; x < max; x++)
        {
            yield return to[x];
        }
    }

    public bool HaveAnyFriend()
    {
        // False when logged out, even if a list is still cached.
        if(!_isLoggedIn)
            return false;
        return (_friends.Count > 0);
    }
    
    #endregion

    void InvokeFBFriendsReady(List<FBFriend> friends)
    {
        // The server checker is enabled even when no callback is waiting.
        CheckForFriendsRequests();
        if (_callbackFriendsReady != null)
        {
            _callbackFriendsReady(friends);
            _callbackFriendsReady = null;
        }
    }

    private void InvokeFBInvitableFriendsReady(List<FBFriend> friends)
    {
        // One-shot delivery, then the FUE flag is set whether or not a callback existed.
        if (_callbackInvitableFriendsReady != null)
        {
            _callbackInvitableFriendsReady(friends);
            _callbackInvitableFriendsReady = null;
        }
        canFrendiesFueCheckWindows = true;
    }

    #region FriendsCalbacks

    void FacebookGameRequestResult(IAppRequestResult res)
    {
        // Reports true unless the dialog was cancelled, then drops the callback so only one result
        // is delivered.
        if (_FbRequestCallBack != null)
        {
            _FbRequestCallBack(!res.Cancelled);
            _FbRequestCallBack = null;
        }
    }

    public void ClearInternalFbCallBack()
    {
        _internalFbLoginCallBack = null;
    }

    public void CallFbReminderCb()
    {
        if (OnCallFbReminder != null)
            OnCallFbReminder();
    }

    #endregion

    /// <summary>
    /// Graph data for one friend plus an avatar loaded on demand. Icon stays null until
    /// GetUserImage succeeds.
    /// </summary>
    public class FBFriend
    {
        private string _friendId;
        private string _friendName;
        private string _friendPictureUrl;
        private bool _pictureIsSilhouette;
        private Sprite _friendPicture;

        public FBFriend(string id, string name, string url, bool isSilhouette)
        {
            _friendId = id;
            _friendName = name;
            _friendPictureUrl = url;
            _pictureIsSilhouette = isSilhouette;
        }

        public Sprite Icon
        {
            get { return _friendPicture; }
        }

        public string FriendId
        {
            get { return _friendId; }
        }

        public string FriendName
        {
            get { return _friendName; }
        }

        public string FriendPictureUrl
        {
            get { return _friendPictureUrl; }
        }

        public bool IsSilhouetteStatus
        {
            get { return _pictureIsSilhouette; }
        }

        /// <summary>
        /// A coroutine the caller must start. On an error it only logs and never calls back. On
        /// success the sprite covers the whole texture with its pivot at the bottom-left.
        /// </summary>
        public IEnumerator GetUserImage(Action<Sprite> callback = null)
        {
            WWW www = new WWW(_friendPictureUrl);
            yield return www;

            if (!string.IsNullOrEmpty(www.error)) {
                Debug.LogFormat("Error: {0}", www.error);
            }
            else {
                var texture2d = www.texture;
                _friendPicture = Sprite.Create(texture2d, new Rect(0, 0, texture2d.width, texture2d.height), Vector2.zero);
                if (callback != null)
                    callback(_friendPicture);
            }
            www.Dispose();
        }
    }

    /// <summary>
    /// A cache hit calls back at once; otherwise the download runs as a coroutine on
    /// GameController. The first argument given to the callback is always an empty string.
    /// </summary>
    public void GetUserImage(string fbId, string id, Action<string, Texture2D> callback)
    {
        if (_friendsPictures.ContainsKey(fbId))
        {
            callback(string.Empty, _friendsPictures[fbId]);
        }
        else
        {
            GameController.Instance.StartCoroutine(LoadUserImage(fbId, id, callback));
        }
    }

    /// <summary>
    /// Builds the square-picture URL from fbId. An error calls back with a null texture. Only the
    /// first successful texture per id is cached, so two loads at once both download.
    /// </summary>
    IEnumerator LoadUserImage(string fbId,string id, Action<string, Texture2D> callback)
	{
		var imgUrl = "https://graph.facebook.com/" + fbId + "/picture?type=square";
		WWW www = new WWW(imgUrl);
		yield return www;

		if (!string.IsNullOrEmpty(www.error))
		{
			// Hmm, something went wrong.
			Debug.LogFormat("Error: {0}", www.error);
            callback(string.Empty, null);
        }
		else
		{
			var texture = www.texture;
			if(!_friendsPictures.ContainsKey(fbId))
				_friendsPictures.Add(fbId, texture);

            callback(string.Empty, texture);
        }
		www.Dispose();
	}
}
