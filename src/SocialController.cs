/*
 * Persistent singleton that owns the Facebook login platform and the share platform, which is set
 * to link sharing at init. Share forwards only when already logged in; ShareWithLogin logs in
 * first if needed and shares in the login callback. Share platforms report back through OnShare,
 * which notifies open windows on success, opens the lost-connection popup on error, and passes
 * every result to analytics when that controller exists.
 */
using Assets.Scripts.Core;
using Facebook.Unity;
using UnityEngine;

// Основной класс работающий с соц алочками, содержит нужные платформы
public class SocialController : MonoSingleton<SocialController>
{
	private FacebookSocialPlatform _socialFBPlatform;

	private ISocialSharePlatform _socialSharePlatform;

	/// <summary>
	/// The same args instance is reused for every success notification, so a change made by one
	/// receiver carries over to later notifications.
	/// </summary>
	private UIEventsArgs _cachedUIEventAtgs = new UIEventsArgs()
	{
		eventType = UIEventType.SocialPostShared
	};

	protected override void Init()
	{
		base.Init();
		// Survives scene loads, so share callbacks that arrive after a scene change still reach
		// this instance.
		DontDestroyOnLoad(this);
		_socialFBPlatform = new FacebookSocialPlatform();
		_socialSharePlatform = new FBSocialShareLinkPlatform();
	}

	public FacebookSocialPlatform FriendsPlatform
	{
		get { return _socialFBPlatform; }
	}

	public bool Share(SocialShareType type, string id)
	{
		bool loggedIn = _socialFBPlatform.IsLoggedIn(); 
		if (loggedIn)
		{
			_socialSharePlatform.Share(type, id);
		}
		// True means the share was started; false means nothing happened because the user is not
		// logged in.
		return loggedIn;
    }

	public bool IsShareAvailable(SocialShareType type)
	{
		return _socialSharePlatform.IsShareAvailable(type);
    }

	public void ShareWithLogin(SocialShareType type, string id = "")
	{
	    // Returns for an unavailable type before any login prompt appears.
	    if (!_socialSharePlatform.IsShareAvailable(type))
	    {
	        return;
	    }

		bool loggedIn = _socialFBPlatform.IsLoggedIn();
		if (loggedIn)
		{
			_socialSharePlatform.Share(type, id);
		}
		else
		{
			// The share request is deferred to the callback passed to Login.
			_socialFBPlatform.Login(()=>
				{
					_socialSharePlatform.Share(type, id);
				});
		}
	}

	public bool IsShareAvailable(DailyChallenge dch)
	{
		// NOT_SHAREABLE rewards have isShareable false, so they are never offered for sharing.
		SocialShareData ssD = dch.Reward.GetSocialShareData();
		return ssD.isShareable && IsShareAvailable(ssD.type);
	}

	public void ShareWithLogin(DailyChallenge dch)
	{
		SocialShareData ssD = dch.Reward.GetSocialShareData();
		if (ssD.isShareable)
		{
			ShareWithLogin(ssD.type, ssD.id);
		}
	}

	public void OnShare(SocialShareType type, string id, SocialShareResult result)
	{
		if (result == SocialShareResult.Ok)
		{
			// A Cancelled result triggers neither the window notification nor the popup; it only
			// reaches analytics.
			UIMainController.Instance.NotifyActiveWindows(_cachedUIEventAtgs);
		}

	    if (result == SocialShareResult.Error)
	    {
	        UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection")
	            .OpenPopupActionRequireNetwork(x => { });
	    }
		
		if (AnalyticsController.HasInstance)
		{
			AnalyticsController.Instance.TrackShare(type, id, result == SocialShareResult.Ok);
		}
	}

	public bool HasInetConnection(bool openPopUpIfNotReachable = false)
	{
		GameServerTimerResult serverTime = GameServer.Instance.GetServerTime();

        // Returns false only when the device is unreachable and server time is not Reliable. For
        // example, an offline device whose server time is Reliable still counts as connected.
        if (!IsInternetReachable() && serverTime.status != GameServerTimerStatus.Reliable)
        {
            if (openPopUpIfNotReachable)
            {
                UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection")
                    .OpenPopupActionRequireNetwork(x =>{});
            }

            return false;
        }

	    return true;
    }

    public bool IsInternetReachable()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
