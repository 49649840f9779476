/*
 * Gathers the game's analytics calls into one singleton. Each call builds a named event with
 * key/value parameters and hands it to a sender chosen at initialization. Until Initialize runs,
 * GetEventSender returns a sender whose callback appends events to _delayedEvents. Initialize then
 * picks either a DevToDev-only sender or a composite that also feeds the BackOffice SDK, opens the
 * BackOffice app, sets the user id, starts DevToDev and replays the queued events. Most public
 * methods follow one pattern: get a fresh sender, add parameters, call Send with an event name. A
 * few also call DevToDev.Analytics or BackOffice directly for progression, payments, currency
 * accrual and user data, and a deep link that arrives before initialization is held and applied at
 * the end of Initialize.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using M3Tournaments;
using System;
using UnityEngine.SceneManagement;
using Assets.Scripts.Core;

public class DevToDevSystem : MonoSingleton<DevToDevSystem>
{
	/// <summary>
	/// Events captured before Initialize chooses a real sender. They are appended by the
	/// AnalyticsDelayedEventSender callback in GetEventSender and replayed in index order by
	/// SendDelayedEvents.
	/// </summary>
	private List<AnalyticsDelayedEvent> _delayedEvents = new List<AnalyticsDelayedEvent>();
	/// <summary>
	/// Set only when Initialize selects the composite sender. BuyIAP reads it to decide whether the
	/// purchase is also reported to BackOffice directly.
	/// </summary>
	private bool _newBackOfficeEnabled;
	/// <summary>
	/// Null until Initialize runs. Its null state is what routes events into the delayed queue, and
	/// SendDelayedEvents checks it before replaying.
	/// </summary>
	private Func<IAnalyticsCustomEventsSender> _eventSenderGetter;
	/// <summary>
	/// Captures the utm_campaign value that follows an ampersand, stopping at the next ampersand or
	/// the end of the string. For a query ending in "&amp;utm_campaign=spring&amp;x=1", group 1 is
	/// "spring".
	/// </summary>
	private Regex _regex = new Regex("&utm_campaign=([^&]+)");
	/// <summary>
	/// Becomes true right after Initialize calls BackOffice.AppOpen. InviteReceived applies a
	/// tracker id only when this is true and stores the link otherwise.
	/// </summary>
	private bool _isAppOpen;
	/// <summary>
	/// The link received while the app was not yet open. A later early call overwrites it, so only
	/// the last one survives, and Initialize passes it back to InviteReceived.
	/// </summary>
	private string _deepLink;

	/// <summary>
	/// Single entry point for every custom event in this class. Before and after initialization it
	/// returns a new sender object on each call, so each method works with its own instance.
	/// </summary>
	IAnalyticsCustomEventsSender GetEventSender()
	{
		// Before Initialize the getter is null, so events are captured instead of sent. The lambda
		// appends each event the delayed sender hands back to _delayedEvents.
		if (_eventSenderGetter == null)
		{
			return new AnalyticsDelayedEventSender((x) => _delayedEvents.Add(x));
		}
		// After Initialize this invokes either DtdEventSenderMethod or CompositeSenderMethod, both
		// of which construct new sender objects.
		return _eventSenderGetter();
	}

	/// <summary>
	/// Replays queued events through the real sender, creating one new sender per event. It adds
	/// the string, int and float parameter sets in that order, then sends under the stored event
	/// name. It must run after _eventSenderGetter is set; otherwise GetEventSender would return
	/// another delayed sender, so the method logs an error and returns instead.
	/// </summary>
	void SendDelayedEvents()
	{
		if (_eventSenderGetter == null)
		{
			Debug.LogError("Smth went wrong!");
			return;
		}
		for(int i = 0; i < _delayedEvents.Count; i++)
		{
			AnalyticsDelayedEvent dt = _delayedEvents[i];
			var sender = GetEventSender();
			// Each of the three parameter dictionaries may be null when the captured event had no
			// values of that kind, so each is checked separately.
			if (dt.DictStrings != null)
			{
				foreach (var kp in dt.DictStrings)
				{
					sender.AddParam(kp.Key, kp.Value);
				}
			}
			if (dt.DictInts != null)
			{
				foreach (var kp in dt.DictInts)
				{
					sender.AddParam(kp.Key, kp.Value);
				}
			}
			if (dt.DictFloats != null)
			{
				foreach (var kp in dt.DictFloats)
				{
					sender.AddParam(kp.Key, kp.Value);
				}
			}
			// The event keeps the name it was captured with, so a replayed event looks the same as
			// one sent directly.
			sender.Send(dt.EventName);
		}
	}

	/// <summary>
	/// Builds a new DtdEventSender per call. Initialize selects this when the new BackOffice
	/// analytics is disabled in the platform settings.
	/// </summary>
	static Func<IAnalyticsCustomEventsSender> DtdEventSenderMethod = () => { return new DtdEventSender(); };
	/// <summary>
	/// Builds a composite of a DevToDev sender and a BackOffice sender per call. The BackOffice
	/// debug flag is read from general settings on every call rather than captured once.
	/// </summary>
	static Func<IAnalyticsCustomEventsSender> CompositeSenderMethod = () => 
	{
		return new CompositeEventSender(new DtdEventSender(), new BoEventSender(ResourceManager.GetGeneralSettings().DebugMode));
	};

	/// <summary>
	/// Sets up both analytics back ends and must run before events can leave the delayed queue. The
	/// order matters: the sender getter is set before SendDelayedEvents runs, DevToDev is
	/// initialized before the replay goes through it, and BackOffice.AppOpen runs before _isAppOpen
	/// is set, so a stored deep link is processed only once the app is open.
	/// </summary>
	public void Initialize(string userId, AnalyticsSettings.PlatformSettings ps)
	{
		// DevToDev logging is only ever switched on here, never off.
		if (ps.enableDevToDevLogs)
		{
			DevToDev.Analytics.SetActiveLog(true);
		}
		// With new BackOffice analytics on, every custom event goes to both DevToDev and
		// BackOffice through the composite; otherwise only to DevToDev.
		if (ps.enabledNewBackOfficeAnalytics)
		{
			_newBackOfficeEnabled = true;
			_eventSenderGetter = CompositeSenderMethod;
			// BackOffice logging is considered only inside this branch, so it stays untouched when
			// the new BackOffice analytics is disabled.
			if (ps.enableNewBackOfficeLogs)
			{
				BackOfficeSDK.BackOffice.LogEnable = true;
			}
		}
		else
		{
			_eventSenderGetter = DtdEventSenderMethod;
		}
		// The Production environment opens BackOffice with the live app id; every other
		// environment uses the test id. AppOpen is called whichever sender was chosen above.
		BackOfficeSDK.BackOffice.AppOpen(
			ResourceManager.GetGeneralSettings().environment == GeneralSettings.Environment.Production
				? ps.newBackOfficeAppId
				: ps.newBackOfficeTestAppId);
		_isAppOpen = true;
		// A null or empty userId leaves any id already set in place; see SetUserId.
		SetUserId(userId);

		DevToDev.Analytics.Initialize(ps.devToDevKey, ps.devToDevSecret);
		// The replay happens after DevToDev.Analytics.Initialize so the queued events reach an
		// initialized SDK.
		SendDelayedEvents();

		var refferer = AppUtils.GetInstallReferrer();
		// The install referrer is passed to BackOffice only when it is non-empty, leaving any
		// earlier value untouched otherwise.
		if (!string.IsNullOrEmpty(refferer))
		{
			BackOfficeSDK.BackOffice.Referrer = refferer;
		}
		// A link stored by InviteReceived before the app was open is processed now. Because
		// _isAppOpen is already true, it goes straight to the regex path instead of being stored
		// again.
		if (!string.IsNullOrEmpty(_deepLink))
		{
			InviteReceived(_deepLink);
		}
	}

	/// <summary>
	/// Keeps the DevToDev and BackOffice user ids in step by setting both together. A null or empty
	/// id is ignored, not cleared.
	/// </summary>
	public void SetUserId(string userId)
	{
		if (!string.IsNullOrEmpty(userId))
		{
			DevToDev.Analytics.UserId = userId;
			BackOfficeSDK.BackOffice.GameUserId = userId;
		}
	}

	/// <summary>
	/// Passes the player's level straight to DevToDev's built-in level tracking; no custom event is
	/// sent.
	/// </summary>
	public void SetLevel(int level)
	{
		DevToDev.Analytics.CurrentLevel(level);
	}

	/// <summary>
	/// Reports the stored day counters from StorageController progress as up to three events. Each
	/// event is skipped when its counter is zero or negative. The date is formatted "M/dd/yyyy", so
	/// the month has no leading zero and the day always has two digits. One sender instance is
	/// reused for all three events.
	/// </summary>
	public void SendPrevDayEvents(DateTime dt)
	{
		string dtStr = dt.ToString("M/dd/yyyy");
		var pd = StorageController.Instance.Progress;
		var sender = GetEventSender();
		// Coins is the current balance, while the next two blocks use the per-day spend and
		// ad-view counters.
		if (pd.Coins > 0)
		{
			sender.AddParam("Coins", pd.Coins);
			sender.AddParam("Date", dtStr);
			sender.Send("Gold Balance");
		}
		if (pd.CoinsSpendCurrentDay > 0)
		{
			sender.AddParam("Coins", pd.CoinsSpendCurrentDay);
			sender.AddParam("Date", dtStr);
			sender.Send("Gold Spent");
		}
		if (pd.AdsViewsCurrentDay > 0)
		{
			sender.AddParam("Views", pd.AdsViewsCurrentDay);
			sender.AddParam("Date", dtStr);
			sender.Send("Video Engaged Users");
		}
	}

	public void GameStarted()
	{
		// This DebugMode check, repeated in many methods below, only writes a console line; the
		// event is sent either way.
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Game Started");
		}

		var eventSender = GetEventSender();
		eventSender.Send("Game Started");
	}

	/// <summary>
	/// Sends the platform type first. For a Facebook login it then also sends the start-of-session
	/// Facebook event with fbId, which stays null when the caller omits it.
	/// </summary>
	public void AccountEntered(bool isFB, string fbId = null)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Account Entered");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam(" Type", AnalyticsConstants.GetPlatformType());
		eventSender.Send("AccountEntered");

		// The Facebook event is sent after AccountEntered, through its own new sender.
		if(isFB)
		{
			ConnectToFacebookAtStart(fbId);
		}
	}

	public void GameLoaded()			
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Game Loaded");
		}

		var eventSender = GetEventSender();
		eventSender.Send("Game Loaded");
	}


	/// <summary>
	/// The single flag switches the event name between the mismatch and plain synchronization
	/// variants.
	/// </summary>
	public void SynchronizationDisplayed(bool mismatch)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Sync displayed");
		}

		var eventSender = GetEventSender();
		eventSender.Send(mismatch ? "Mismatch displayed" : "Synchronization Displayed");
	}

	/// <summary>
	/// Compares the chosen save with the previous one and reports the direction of change. For
	/// example, a previous save at level 10 with 500 coins and a chosen save at level 12 with 300
	/// coins sends "higher level selected" and then "lower coins selected", each prefixed by
	/// Mismatch or Sync.
	/// </summary>
	public void SynchronizationResult(bool mismatch, SavesMainData prevSavesData, SavesMainData currentSavesData)
	{
		var eventSender = GetEventSender();

		// Level and coins are compared independently, so one call sends zero, one or two events.
		// An equal value sends nothing for that field.
		if (currentSavesData.level < prevSavesData.level)
		{
			eventSender.Send(mismatch ? "Mismatch lower level selected" : "Sync lower level selected");
		}
		else if (currentSavesData.level > prevSavesData.level)
		{
			eventSender.Send(mismatch ? "Mismatch higher level selected" : "Sync higher level selected");
		}

		if (currentSavesData.coins < prevSavesData.coins)
		{
			eventSender.Send(mismatch ? "Mismatch lower coins selected" : "Sync lower coins selected");
		}
		else if (currentSavesData.coins > prevSavesData.coins)
		{
			eventSender.Send(mismatch ? "Mismatch higher coins selected" : "Sync higher coins selected");
		}
	}

	/// <summary>
	/// Reports the step twice: as a custom TutorialSequence event and through DevToDev's built-in
	/// tutorial tracking.
	/// </summary>
	public void TutorialSequence(int step)
	{
		var eventSender = GetEventSender();
		eventSender.AddParam("StepId", step);
		eventSender.Send("TutorialSequence");
		DevToDev.Analytics.Tutorial(step);
	}

	/// <summary>
	/// Packs all four values into one space-separated StepId. For example, level 7, key "swap",
	/// index 2 and isDone true give "7 swap 2 Done"; isDone false gives "Seen" instead.
	/// </summary>
	public void Match3FUE(int level, string fueKey, int index, bool isDone)
	{
		var eventSender = GetEventSender();
		eventSender.AddParam("StepId", string.Format("{0} {1} {2} {3}", level, fueKey, index, isDone ? "Done" : "Seen"));
		eventSender.Send("Match3FUE");
	}
	/// <summary>
	/// Shares the Match3FUE event name, but its StepId ends in the literal MoveAfterFUE instead of
	/// an index and Done/Seen. Level 7 with key "swap" gives "7 swap MoveAfterFUE".
	/// </summary>
	public void MoveAfterMatch3FUE(int level, string fueKey)
	{
		var eventSender = GetEventSender();
		eventSender.AddParam("StepId", string.Format("{0} {1} {2}", level, fueKey, "MoveAfterFUE"));
		eventSender.Send("Match3FUE");
	}

	/// <summary>
	/// The bonus day number is sent as RewardId.
	/// </summary>
	public void DailyBonusReceived(int day)
	{
		var eventSender = GetEventSender();
		eventSender.AddParam("RewardId", day);
		eventSender.Send("DailyBonusReceived");
	}

	/// <summary>
	/// Turns a deep link into a BackOffice tracker id once the app is open. A null link, or one
	/// without an utm_campaign entry, is only logged and leaves the tracker id unchanged. Before
	/// the app is open the link, null included, replaces _deepLink for Initialize to handle;
	/// Initialize skips a null or empty stored link.
	/// </summary>
	public void InviteReceived(string deepLink)
	{
		if (_isAppOpen)
		{
			if (deepLink == null)
			{
				Debug.Log("BackOffice Set Tracker Id NULL");
				return;
			}
			var match = _regex.Match(deepLink);
			if (!match.Success)
			{
				Debug.Log("BackOffice Set Tracker Id " + deepLink);
				return;
			}
			// Regex.Match returns the first match, so if the link has several utm_campaign
			// entries, only the first value becomes the tracker id.
			var campName = match.Groups[1].Value;
			Debug.Log("BackOffice Set Tracker Id " + deepLink + " / " + campName);
			BackOfficeSDK.BackOffice.TrackerId = campName;
		}
		else
		{
			_deepLink = deepLink;
		}
	}

	/// <summary>
	/// Success is sent as 1 or 0, and Error is added only when an error string is given. A non-null
	/// token is handed to BackOffice after the event is sent, whatever isReceived is.
	/// </summary>
	public void PushReceived(bool isReceived, string token = null, string error = null)
	{
		var eventSender = GetEventSender();
		eventSender.AddParam("Success", isReceived ? 1 : 0);
		if (error != null)
		{
			eventSender.AddParam("Error", error);
		}
		eventSender.Send("PushReceived");
		if (token != null)
		{
			BackOfficeSDK.BackOffice.PushToken = token;
		}
	}

	/// <summary>
	/// The enabled state is sent as 1 or 0 under the PushesEnabled event name.
	/// </summary>
	public void PushNotificationsAvailability(bool isEnabled)
	{
		var eventSender = GetEventSender();
		eventSender.AddParam("Enabled", isEnabled ? 1 : 0);
		eventSender.Send("PushesEnabled");
	}

	/// <summary>
	/// Optional values are sent only when set: Level and Location when greater than zero, QuestID
	/// when not null. SessionTime is Time.time (seconds since startup) truncated to whole seconds,
	/// so 125.9 becomes 125. SceneName is the scene active at the moment of the call.
	/// </summary>
	public void MemoryWarningReceived(int warningsAmount, int level = 0, string quest = null, int locationIndex = 0)
	{
		var eventSender = GetEventSender();
		eventSender.AddParam("Amount", warningsAmount);
		if (level > 0)
		{
			eventSender.AddParam("Level", level);
		}
		if (quest != null)
		{
			eventSender.AddParam("QuestID", quest);
		}
		eventSender.AddParam("SessionTime", (int)Time.time);
        if (locationIndex > 0)
        {
            eventSender.AddParam("Location", locationIndex);
        }
        eventSender.AddParam("SceneName", SceneManager.GetActiveScene().name);
        eventSender.Send("MemoryWarningReceived");
	}

	/// <summary>
	/// Sends the player's star rating for a level together with the level number.
	/// </summary>
	public void LevelFeedback(int level, int stars)
	{
		var eventSender = GetEventSender();
		eventSender.AddParam("Level", level);
		eventSender.AddParam("Stars", stars);
		eventSender.Send("LevelFeedback");
	}

	#region Level Progression

	/// <summary>
	/// Opens a DevToDev progression event keyed by the level number as a string, with empty
	/// location parameters. ProgressionEndLevel closes it using the same key form.
	/// </summary>
	public void ProgressionStartLevel(int levelID)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Progression Start Level");
		}

		var parameters = new DevToDev.LocationEventParams();

		DevToDev.Analytics.StartProgressionEvent(levelID.ToString(), parameters);
	}

	/// <summary>
	/// Closes the DevToDev progression event with the completion flag, duration, coins earned and a
	/// spent dictionary. That dictionary holds coins plus one entry per booster in data.boostUsage
	/// that GetBoosterParamName knows. For example, coinsSpent 40 with Hammer used 2 times and Swap
	/// once gives {"Coins":40, "Rakes":2, "Swap":1}.
	/// </summary>
	public void ProgressionEndLevel(int levelID, bool complete, LevelEndAnalyticsData data)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Progression End Level");
		}

		var parameters = new DevToDev.LocationEventParams();

		parameters.SetSuccessfulCompletion(complete);
		parameters.SetDuration(data.durationSeconds);
		parameters.SetEarned(new Dictionary<string, int>
		{
			{INTEREST_COINS, data.coinsEarned}
		});

		var coinsSpentDict = new Dictionary<string, int>
		{
			{INTEREST_COINS, data.coinsSpent}
		};

		// Boosters that map to null are left out. Each known BoosterType maps to a different name,
		// none equal to "Coins", so distinct booster keys never collide in coinsSpentDict.Add.
		foreach (var kp in data.boostUsage)
		{
			var boosterName = GetBoosterParamName(kp.Key);
			if (boosterName != null) 
			{
				coinsSpentDict.Add(boosterName, kp.Value);
			}
		}
		
		parameters.SetSpent(coinsSpentDict);

		DevToDev.Analytics.EndProgressionEvent(levelID.ToString(), parameters);
	}

	#endregion

	/// <summary>
	/// Parameter keys shared by several events. LEVEL_ID and INTEREST_LEVEL hold the same text, so
	/// events using either send the same Level key.
	/// </summary>
	const string INTEREST_LEVEL_ID = "LevelId";
	const string LEVEL_ID = "Level";
	const string INTEREST_LEVEL = "Level";
	const string INTEREST_COINS = "Coins";
	const string INTEREST_COINS_BALANCE = "CoinsBalance";
	const string INTEREST_COINS_SPENT = "CoinsSpent";
	const string INTEREST_COINS_EARNED = "CoinsReceived";

	/// <summary>
	/// Keys for coin transactions; SpentCoins and EarnCoins with CoinsTxnData use these.
	/// </summary>
	const string INTEREST_ITEM_ID = "ItemId";
	const string INTEREST_CATEGORY = "Category";
	const string INTEREST_SOURCE_ID = "SourceId";

	/// <summary>
	/// Sends Play Level with the level id, challenge fields for challenge levels, and A/B fields
	/// when abData is given. Only non-challenge levels also open a DevToDev progression event, so
	/// only those have a progression event for ProgressionEndLevel to close.
	/// </summary>
	public void PlayLevel(int levelID, LevelStartAnalyticsData data, ABLevelData abData)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Play Level");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam(INTEREST_LEVEL_ID, levelID);

		if (data.IsChallengeLevel())
		{
			eventSender.AddParam("ChallengeId", data.challengeId);
			eventSender.AddParam("ChallengeResets", data.challengeResets);
		}

		// abData may be null, in which case no A/B keys are sent at all rather than placeholders.
		if (abData != null)
		{
			eventSender.AddParam("ABGroup", abData.ABGroupName);
			eventSender.AddParam("ABVersion", abData.asset.variant);
		}

		eventSender.Send("Play Level");

		if(!data.IsChallengeLevel())
		{
			ProgressionStartLevel(levelID);
		}

	}

	/// <summary>
	/// Failed is sent as 1 or 0. A successful level also reports a DevToDev level-up that carries
	/// the coin balance read from StorageController at that moment.
	/// </summary>
	public void LevelComplete(int levelID, bool failed, ABLevelData abData)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Level Complete");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("LevelID", levelID);
		eventSender.AddParam("Failed", failed ? 1 : 0);

		if (abData != null)
		{
			eventSender.AddParam("ABGroup", abData.ABGroupName);
			eventSender.AddParam("ABVersion", abData.asset.variant);
		}

		eventSender.Send("Level Complete");
		if(!failed)
		{
			DevToDev.Analytics.LevelUp(levelID, new Dictionary<string, int>
			{
				{INTEREST_COINS, StorageController.Instance.Progress.Coins}
			});
		}
	}

	/// <summary>
	/// Reports how hard the level was: completion, duration and moves left out of the limit. The
	/// event name is CompleteNormalLevelEngagement for normal levels and
	/// CompleteChallengeLevelEngagement for challenge levels.
	/// </summary>
	public void LevelEndDifficulty(int levelID, bool success, LevelEndAnalyticsData data, ABLevelData abData)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Level Difficulty");
		}
		
		var eventSender = GetEventSender();
		eventSender.AddParam(LEVEL_ID, levelID);
		eventSender.AddParam("Completed", success ? 1 : 0);
		eventSender.AddParam("Duration", data.durationSeconds);
		eventSender.AddParam("MovesLeft", data.movesLeft);
        eventSender.AddParam("MovesLimit", data.movesTotal);

		if (data.IsChallengeLevel())
		{
			eventSender.AddParam("ChallengeId", data.challengeId);
		}
		
		if (abData != null)
		{
			eventSender.AddParam("ABGroup", abData.ABGroupName);
			eventSender.AddParam("ABVersion", abData.asset.variant);
		}
		var eventName = !data.IsChallengeLevel() ? "CompleteNormalLevelEngagement" : "CompleteChallengeLevelEngagement";
		eventSender.Send(eventName);
	}

	/// <summary>
	/// Analytics names for booster types, returned by GetBoosterParamName. The text differs from
	/// the enum names and is sent as it stands.
	/// </summary>
	const string BOOSTER_DEPTH = "VitaminBomb";
	const string BOOSTER_LIGHTNING = "FruitmixWatermelon";
	const string BOOSTER_TWOBOMBS = "Watermelon";
	const string BOOSTER_HAMMER = "Rakes";
	const string BOOSTER_DYNLIGHT = "PumpkinWatermelon";
	const string BOOSTER_MEGABOMB = "Megagrapefruit";
	const string BOOSTER_SWAP = "Swap";

	/// <summary>
	/// Reports a level's economic outcome: coins spent and earned, move refills, rewarded videos
	/// and deposit figures. The event name is CompleteNormalLevel or CompleteChallengeLevel,
	/// depending on the level kind.
	/// </summary>
	public void LevelEndInventory(int levelId, bool success, LevelEndAnalyticsData data, ABLevelData abData)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Level Inventory");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam(LEVEL_ID, levelId);
		eventSender.AddParam("Completed", success ? 1 : 0);
		eventSender.AddParam("CoinsSpent", data.coinsSpent);
		eventSender.AddParam("AdditionalSteps", data.refillCount);
        eventSender.AddParam("CoinsEarned", data.coinsEarned);
        eventSender.AddParam("RewardedVideo", data.rewardedVideoViews);

        eventSender.AddParam("Deposits", data.depositsCount);
        eventSender.AddParam("NewDepositor", data.newDepositor ? 1 : 0);
        eventSender.AddParam("Gross", data.gross);

        if (data.IsChallengeLevel())
		{
			eventSender.AddParam("ChallengeId", data.challengeId);
		}

		if (abData != null)
		{
			eventSender.AddParam("ABGroup", abData.ABGroupName);
			eventSender.AddParam("ABVersion", abData.asset.variant);
		}

		var eventName = !data.IsChallengeLevel() ? "CompleteNormalLevel" : "CompleteChallengeLevel";
		eventSender.Send(eventName);
	}


	/// <summary>
	/// Reports step and booster usage for a finished level. ChallengeId and ChallengeCompleted are
	/// added only for challenge levels, and LosingStreak only for normal ones. The A/B block here
	/// sends ABTestingId rather than ABVersion.
	/// </summary>
	public void LevelCompleteSteps(int levelId, bool success, LevelEndAnalyticsData data, ABLevelData abData)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Level Steps");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("Level", levelId);
		eventSender.AddParam("Completed", success ? 1 : 0);
		eventSender.AddParam("AdditionalSteps", data.refillCount);
		eventSender.AddParam("BoostsOnLevel", data.BoostUsageOnLevel());
			
		eventSender.AddParam("BoostsBeforeLevel", data.BoostUsageBeforeLevel());
		eventSender.AddParam("UnusedSteps", data.movesLeftTotal);

		if (data.IsChallengeLevel())
		{
			eventSender.AddParam("ChallengeId", data.challengeId);
			eventSender.AddParam("ChallengeCompleted", data.challengeCompleted ? 1 : 0);
		}

		if (abData != null)
		{
			eventSender.AddParam("ABGroup", abData.ABGroupName);
			eventSender.AddParam("ABTestingId", abData.abTestingId);
		}
		eventSender.AddParam("Deposits", data.depositsCount);
		eventSender.AddParam("NewDepositor", data.newDepositor ? 1 : 0);
		eventSender.AddParam("Gross", data.gross);
        eventSender.AddParam("CoinsSpent", data.coinsSpent);
        eventSender.AddParam("AdditionalStepsUsed", data.addMovesSpent);

        if (!data.IsChallengeLevel()) {
		    eventSender.AddParam("LosingStreak", data.losingStreak);
	    } 
        eventSender.AddParam("MechanicId", data.mechString);

    

        var eventName = !data.IsChallengeLevel() ? "CompleteLevelSteps" : "CompleteChallengeLevelSteps";
		eventSender.Send(eventName);
	}

	/// <summary>
	/// Builds the widest level-end event. It carries the major bundle version from general
	/// settings, the server version of the "settings" bundle, level version and type, per-goal
	/// progress, booster flags and spending.
	/// </summary>
	public void LevelAttempts(int levelId, bool success, LevelEndAnalyticsData data, ABLevelData abData)
	{
		var eventSender = GetEventSender();
		eventSender.AddParam("BundleVersion", ResourceManager.GetGeneralSettings().MajorBundleVersionInt);
		eventSender.AddParam("BundleVersionMinor", MonoSingleton<AssetBundlesLoader>.Instance.GetServerBundleParams("settings").version);
		eventSender.AddParam("LevelVersion", data.levelVersion);
		if (abData != null)
		{
			eventSender.AddParam("ABGroup", abData.ABGroupName);
			eventSender.AddParam("ABTestingId", abData.abTestingId);
		}
		eventSender.AddParam("is_tutorial", data.isTutorial ? 1 : 0);
        eventSender.AddParam("type", data.GetLevelType());
		eventSender.AddParam("type_id", data.GetLevelTypeId());
		eventSender.AddParam("level_id", levelId);

        if (data.collectProgress != null)
        {
            // Goals are numbered from 1. Two collect goals produce Goal1, TileRec1, Goal2 and
            // TileRec2, each Goal holding the amount needed and each TileRec the amount collected;
            // a null list adds none.
            for (int i = 0; i < data.collectProgress.Count; i++)
            {
                eventSender.AddParam(string.Format("Goal{0}", i + 1), data.collectProgress[i].need);
                eventSender.AddParam(string.Format("TileRec{0}", i + 1), data.collectProgress[i].collected);
            }
        }
        eventSender.AddParam("XBooster", data.energyCounter);

        eventSender.AddParam("LevelCompleted", success ? 1 : 0);
        eventSender.AddParam("StepsLimit", data.movesTotal);
        eventSender.AddParam("AddMovesPurchased", data.refillCount);
        eventSender.AddParam("BoostsOnLevel", data.BoostUsageOnLevel());
        eventSender.AddParam("BoostsBeforeLevel", data.BoostUsageBeforeLevel());
        eventSender.AddParam("UnusedSteps", data.movesLeftTotal);

        eventSender.AddParam("Deposits", data.depositsCount);
        eventSender.AddParam("CoinsSpent", data.coinsSpent);

        eventSender.AddParam("NewDepositor", data.newDepositor ? 1 : 0);
		eventSender.AddParam("Gross", data.gross);

		// One flag per entry of boosterAnalyticsIds, numbered from 1. If that array has three
		// entries and only the second is a key in boostUsage, the event gets Booster1=0,
		// Booster2=1 and Booster3=0.
		for (int i = 0; i < AnalyticsConstants.boosterAnalyticsIds.Length; i++)
		{
			var booster = AnalyticsConstants.boosterAnalyticsIds[i];
			bool used = data.boostUsage.ContainsKey(booster);
			eventSender.AddParam(string.Format("Booster{0}", i + 1), used ? 1 : 0);
		}

		eventSender.Send("LevelAttempts");

	}

    /// <summary>
    /// Parameter keys for BuyBooster.
    /// </summary>
    private const string TYPE_COINS = "Coins";
    private const string TYPE_AMOUNT = "Amount";
    private const string TYPE_LEVEL = "Level";

	/// <summary>
	/// Maps a booster type to its analytics name and returns null for any type not listed. Callers
	/// treat null as "not reported": ProgressionEndLevel skips the entry and BuyBooster sends
	/// nothing.
	/// </summary>
	string GetBoosterParamName(BoosterType type)
	{
		switch (type)
		{
			case BoosterType.Lightning: return BOOSTER_LIGHTNING;
			case BoosterType.TwoBombs: return BOOSTER_TWOBOMBS;
			case BoosterType.DynamiteAndLightning: return BOOSTER_DYNLIGHT;
			case BoosterType.MegaBomb: return BOOSTER_MEGABOMB;
			case BoosterType.DepthBomb: return BOOSTER_DEPTH;
			case BoosterType.Hammer: return BOOSTER_HAMMER;
            case BoosterType.Swap: return BOOSTER_SWAP;
		}
		return null;
	}

	/// <summary>
	/// Sends the per-level inventory summary from separate arguments under the End Level Inventory
	/// event name.
	/// </summary>
	public void LevelEndInventoryOld(int levelID, int boostersUsed, int countinuePlayCount, int coinsSpent, int coinsEarned)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Level Inventory");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("LevelID", levelID);
		eventSender.AddParam("BoostersUsed", boostersUsed);
		eventSender.AddParam("CountinuePlayNumber", countinuePlayCount);
		eventSender.AddParam("CoinsSpent", coinsSpent);
		eventSender.AddParam("CoinsEarned", coinsEarned);

		eventSender.Send("End Level Inventory");
	}

	/// <summary>
	/// Sends in-app purchase count and transaction amount for a level.
	/// </summary>
	public void LevelEndMonetization(int levelID, int IAPCount, int transactionAmount)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Level Monetization");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("LevelID", levelID);
		eventSender.AddParam("IAPCount", IAPCount);
		eventSender.AddParam("TransactionAmount", transactionAmount);
		
		eventSender.Send("End Level Monetization");
	}

	/// <summary>
	/// Reports a booster use by its name string, not through GetBoosterParamName.
	/// </summary>
	public void UseBooster (int levelID, string nameOfBooster)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Use Booster");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("LevelID", levelID);
		eventSender.AddParam("NameOfBooster", nameOfBooster);
		eventSender.Send("Use Booster");
	}

	/// <summary>
	/// Sends a coin spend tied to a level under the Spent Coins event name.
	/// </summary>
	public void SpentCoins(int levelID, int coinsSpentCount)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Spent Coins");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("LevelID", levelID);
		eventSender.AddParam("CoinsSpentCount", coinsSpentCount);
		eventSender.Send("Spent Coins");
	}

	/// <summary>
	/// Sends coins earned with a free-text source under the Earn In key, which contains a space.
	/// </summary>
	public void EarnCoins(int levelID, int coinsEarnedCount, string earnIn)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Earn Coins");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("LevelID", levelID);
		eventSender.AddParam("CoinsEarnedCount", coinsEarnedCount);
		eventSender.AddParam("Earn In", earnIn);
		eventSender.Send("Earn Coins");
	}
	
	/// <summary>
	/// Reports a coin spend from a transaction record. sourceId goes under ItemId here but under
	/// SourceId in EarnCoins, and the amount key is CoinsSpent here versus CoinsReceived there.
	/// </summary>
	public void SpentCoins(CoinsTxnData ctd)
	{
		var eventSender = GetEventSender();
		eventSender.AddParam(INTEREST_ITEM_ID, ctd.sourceId);
		eventSender.AddParam(INTEREST_CATEGORY, ctd.category);
		eventSender.AddParam(INTEREST_COINS_SPENT, ctd.amount);
        eventSender.AddParam(INTEREST_LEVEL, ctd.level);
        eventSender.AddParam(INTEREST_COINS_BALANCE, ctd.coinsBalance);
		eventSender.Send("CoinsSpent");
	}

	/// <summary>
	/// Counterpart of SpentCoins(CoinsTxnData) for coins received. It sends the same category,
	/// level and balance keys.
	/// </summary>
	public void EarnCoins(CoinsTxnData ctd)
	{
		var eventSender = GetEventSender();
		eventSender.AddParam(INTEREST_SOURCE_ID, ctd.sourceId);
        eventSender.AddParam(INTEREST_CATEGORY, ctd.category);
        eventSender.AddParam(INTEREST_COINS_EARNED, ctd.amount);
        eventSender.AddParam(INTEREST_LEVEL, ctd.level);
        eventSender.AddParam(INTEREST_COINS_BALANCE, ctd.coinsBalance);
        eventSender.Send("CoinsReceived");
	}

	/// <summary>
	/// Sends lives earned with a free-text source under the Earn In key.
	/// </summary>
	public void EarnLives (int levelID, int livesEarnedCount, string earnIn)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Earn Lives");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("LevelID", levelID);
		eventSender.AddParam("LivesEarnedCount", livesEarnedCount);
		eventSender.AddParam("Earn In", earnIn);
		eventSender.Send("Earn Lives");
	}


	/// <summary>
	/// Records a real-money purchase in several places: a custom Buy IAP event, a DevToDev real
	/// payment, and a DevToDev coin accrual of type Purchased. When the composite sender is active,
	/// it also makes a direct BackOffice purchase call.
	/// </summary>
	public void BuyIAP(string transactionId, float price, string purchaseKey, string ISOCode, int coins)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Buy IAP");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("Price", price);
		eventSender.AddParam("Purchase Name", purchaseKey);
		eventSender.AddParam("ISO Code", ISOCode);
		eventSender.Send("Buy IAP");

		// The transaction id is passed only to DevToDev's payment call, not to the custom event.
		DevToDev.Analytics.RealPayment(transactionId, price, purchaseKey, ISOCode);

		DevToDev.Analytics.CurrencyAccrual(coins, "Coins", DevToDev.AccrualType.Purchased);
		if (_newBackOfficeEnabled)
		{
			BackOfficeSDK.BackOffice.Purchase(price, ISOCode, purchaseKey);
		}

	}

	/// <summary>
	/// Sends only a custom BuyIAP event, with the currency fixed to USD and the price taken from
	/// iapParams.usdPrice. Unlike the other overload, it records no DevToDev payment, currency
	/// accrual or BackOffice purchase.
	/// </summary>
	public void BuyIAP(string transactionId, string purchaseKey, IAPParameters iapParams)
	{
		var eventSender = GetEventSender();
		eventSender.AddParam("PurchaseName", purchaseKey);
		eventSender.AddParam("Price", iapParams.usdPrice);
		eventSender.AddParam("ISOCode", "USD");

		eventSender.Send("BuyIAP");
	}

	/// <summary>
	/// Records earned coins only through DevToDev's currency accrual; no custom event is sent.
	/// </summary>
	public void EarnCoins(int amount)
	{
		DevToDev.Analytics.CurrencyAccrual(amount, "Coins", DevToDev.AccrualType.Earned);
	}

	/// <summary>
	/// Sends a quest start under Play Quest; the overload with coinsCount uses a different event
	/// name.
	/// </summary>
	public void PlayQuest(string questID)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Play Quest");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("QuestID", questID);
		eventSender.Send("Play Quest");
	}

	/// <summary>
	/// Adds QuestCoins and sends under Play Quest For Coins, so the two quest-start variants can be
	/// told apart.
	/// </summary>
	public void PlayQuest (string questID, int coinsCount)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Play Quest For Coins");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("QuestID", questID);
		eventSender.AddParam("QuestCoins", coinsCount);
		eventSender.Send("Play Quest For Coins");
	}

	/// <summary>
	/// Sends a quest start paid with frendies, with the amount under the Frendies key.
	/// </summary>
	public void PlayQuestByFrendies(string questId, int frendiesAmount)
	{
		if (ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Play Quest For Frendies");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("QuestID", questId);
		eventSender.AddParam("Frendies", frendiesAmount);
		eventSender.Send("PlayQuestForFrendies");
	}

	/// <summary>
	/// Sends a quest completion identified only by its quest id.
	/// </summary>
	public void CompleteQuest (string questID)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Complete Quest");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("QuestID", questID);
		eventSender.Send("Complete Quest");
	}

	/// <summary>
	/// Sends a building skin change under the BuildingCustomized event name, including the quest it
	/// belongs to.
	/// </summary>
	public void CustomizeQuest (string buildingId, string skinId, string questId)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Customize Quest");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("BuildingID", buildingId);
		eventSender.AddParam("SkinID", skinId);
		eventSender.AddParam("QuestID", questId);
		eventSender.Send("BuildingCustomized");
	}

	/// <summary>
	/// Sends the level and location id when a location is unlocked.
	/// </summary>
	public void LocationUnlocked(int levelID, string locationID)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Location Unlocked");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("Level", levelID);
		eventSender.AddParam("Location", locationID);
		eventSender.Send("LocationUnlocked");
	}

	/// <summary>
	/// Adds the day number to the level and location.
	/// </summary>
	public void DayFinished(int levelID, string locationID, int day)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Day Finished");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("Level", levelID);
		eventSender.AddParam("Location", locationID);
		eventSender.AddParam("Day", day);
		eventSender.Send("DayFinished");
	}

	/// <summary>
	/// Sends the level and location id when a location is restored.
	/// </summary>
	public void LocationRestored(int levelID, string locationID)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Location Restored");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("Level", levelID);
		eventSender.AddParam("Location", locationID);
		eventSender.Send("LocationRestored");
	}

	/// <summary>
	/// Unknown booster types are dropped before any sender is created. Hammer and Swap are reported
	/// as BuyBoostOnLevel, every other mapped type as BuyBoostBeforeLevel.
	/// </summary>
	public void BuyBooster(BoosterType type, int coins, int amount, int levelId)
	{
		string boosterName = GetBoosterParamName(type);
		if (boosterName == null)
		{
			return;
		}
		
		var eventSender = GetEventSender();
		eventSender.AddParam("Booster", boosterName);
		eventSender.AddParam(TYPE_COINS, coins);
		eventSender.AddParam(TYPE_AMOUNT, amount);
		eventSender.AddParam(TYPE_LEVEL, levelId);

		string name = (type == BoosterType.Hammer || type == BoosterType.Swap) ? "BuyBoostOnLevel" : "BuyBoostBeforeLevel";
		eventSender.Send(name);
	}

	/// <summary>
	/// Sends the number of friends and the frendies received for them.
	/// </summary>
	public void FrendiesForFriendsReceived(int friendsAmount, int frendiesAmount)
	{
		if (ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Frendies For Friends Received");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("Friends", friendsAmount);
		eventSender.AddParam("Frendies", frendiesAmount);
		eventSender.Send("FrendiesForFriendsReceived");
	}

    /// <summary>
    /// Fills the day, week and month parameter groups in a single event. Only the group matching
    /// trd.type receives trd; the other two get null and send placeholders. A weekly result, for
    /// example, sends tour_fin_w=1 with its real values and tour_fin_d=0 and tour_fin_m=0.
    /// </summary>
    public void TournamentResult(TournamentResultData trd)
	{
		string typeStr = GetTypeString(trd.type);
		var eventSender = GetEventSender();
		eventSender.AddParam("LevelId", trd.level);
		AddParams(eventSender, M3TournamentType.Day, trd.type == M3TournamentType.Day ? trd : null);
		AddParams(eventSender, M3TournamentType.Week, trd.type == M3TournamentType.Week ? trd : null);
		AddParams(eventSender, M3TournamentType.Month, trd.type == M3TournamentType.Month ? trd : null);
		eventSender.AddParam("is_depositor", trd.isDepositor ? 1 : 0);
		eventSender.Send("TournamentResults");
	}
	
	/// <summary>
	/// Writes seven keys suffixed with the letter from GetTypeString. A null result gives 0 for
	/// numbers and "none" for strings. winner_X_rank carries the rank only for winners, so a
	/// non-winner ranked 4 sends ranking 4 but a winner rank of 0.
	/// </summary>
	private void AddParams(IAnalyticsCustomEventsSender es, M3TournamentType type, TournamentResultData trd)
	{
		string typeStr = GetTypeString(type);
		es.AddParam(string.Format("tour_fin_{0}", typeStr), trd == null ? 0 : 1);
		es.AddParam(string.Format("group_id_{0}", typeStr), trd == null ? "none" : trd.groupId);
		es.AddParam(string.Format("score_{0}", typeStr), trd == null ? 0 : trd.score);
		es.AddParam(string.Format("ranking_{0}", typeStr), trd == null ? 0 : trd.rank);
		es.AddParam(string.Format("winner_{0}", typeStr), trd == null || !trd.isWinner ? 0 : 1);
		es.AddParam(string.Format("winner_{0}_rank", typeStr), trd == null || !trd.isWinner ? 0 : trd.rank);
		es.AddParam(string.Format("reward_id_{0}", typeStr), trd == null || trd.rewardsList == null ? "none" : trd.rewardsList.GetFullAnalyticsName());
	}

	/// <summary>
	/// Reports a score gain within the tournaments. abgroup and type_id fall back to "none" when
	/// missing. The three intermediate results go through the second AddParams overload, and any of
	/// them may be null.
	/// </summary>
	public void TournamentScore(int levelId, LevelEndAnalyticsData data, ABLevelData abData, TournamentScoreData tsd)
    {
		var eventSender = GetEventSender();
		eventSender.AddParam("bundle_ver", ResourceManager.GetGeneralSettings().MajorBundleVersionInt);
		eventSender.AddParam("abgroup", abData == null ? "none" : abData.ABGroupName);
		eventSender.AddParam("type", data.GetLevelType());
		var type_id = data.GetLevelTypeId();
		eventSender.AddParam("type_id", string.IsNullOrEmpty(type_id) ? "none" : type_id);
		eventSender.AddParam("level_id", levelId);
		eventSender.AddParam("score_rec", tsd.scoreReceived);
		AddParams(eventSender, M3TournamentType.Day, tsd.DayIntermediateRD);
		AddParams(eventSender, M3TournamentType.Week, tsd.WeekIntermediateRD);
		AddParams(eventSender, M3TournamentType.Month, tsd.MonthIntermediateRD);
		eventSender.AddParam("is_depositor", tsd.isDepositor ? 1 : 0);
		eventSender.Send("TournamentScore");
	}

	/// <summary>
	/// Writes the same suffixed keys as the result overload except tour_fin, which this event does
	/// not carry. Null input gives 0 or "none", as in the other overload.
	/// </summary>
	private void AddParams(IAnalyticsCustomEventsSender es, M3TournamentType type, TournamentIntermediateResultData tisd)
	{
		string typeStr = GetTypeString(type);
		es.AddParam(string.Format("group_id_{0}", typeStr), tisd == null ? "none" : tisd.groupId);
		es.AddParam(string.Format("ranking_{0}", typeStr), tisd == null ? 0 : tisd.rank);
		es.AddParam(string.Format("winner_{0}", typeStr), tisd == null || !tisd.isWinner ? 0 : 1);
		es.AddParam(string.Format("winner_{0}_rank", typeStr), tisd == null || !tisd.isWinner ? 0 : tisd.rank);
		es.AddParam(string.Format("reward_id_{0}", typeStr), tisd == null || tisd.rewardsList == null ? "none" : tisd.rewardsList.GetFullAnalyticsName());
		es.AddParam(string.Format("score_{0}", typeStr), tisd == null ? 0 : tisd.score);
	}

	/// <summary>
	/// Sends a one-hot set of flags: the key equal to screenName gets 1 and the others 0. An
	/// unrecognised screenName sends all four as 0.
	/// </summary>
	public void TournamentScreen(string screenName, int levelId)
	{
		var eventSender = GetEventSender();
		eventSender.AddParam("tour_start_1", "tour_start_1".Equals(screenName) ? 1 : 0);
		eventSender.AddParam("tour_start_2", "tour_start_2".Equals(screenName) ? 1 : 0);
		eventSender.AddParam("tour_reward",  "tour_reward".Equals(screenName) ? 1 : 0);
		eventSender.AddParam("tour_fin",     "tour_fin".Equals(screenName) ? 1 : 0);
		eventSender.AddParam("level_id", levelId);
		eventSender.Send("TournamentScreen");
	}

	/// <summary>
	/// One-hot flags like TournamentScreen: leaderboard or hint is 1, and any other name leaves
	/// both at 0.
	/// </summary>
	public void TournamentClickOn(string screenName, int levelId)
	{
		var eventSender = GetEventSender();
		eventSender.AddParam("tour_leaderb", "tour_leaderb".Equals(screenName) ? 1 : 0);
		eventSender.AddParam("hint",         "hint".Equals(screenName) ? 1 : 0);
		eventSender.AddParam("level_id", levelId);
		eventSender.Send("TournamentClickOn");
	}

	/// <summary>
	/// Sends the tournament tutorial step under tutorial_step_id.
	/// </summary>
	public void TournamentTutorSequence(int stepId)
    {
		var eventSender = GetEventSender();
		eventSender.AddParam("tutorial_step_id", stepId);
		eventSender.Send("TournamentTutorSequence");
	}

	/// <summary>
	/// Week and Month map to "w" and "m"; Day and any other value fall through to "d".
	/// </summary>
	private string GetTypeString(M3TournamentType type)
	{
		switch (type)
		{
			case M3TournamentType.Week: return "w";
			case M3TournamentType.Month: return "m";
		}
		return "d";
	}

	/// <summary>
	/// Sends an ad watched for coins, with the level id.
	/// </summary>
	public void WatchAdForCoins(int levelID)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Watch Ad for Coins");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("LevelID", levelID);
		eventSender.Send("Watch Ad For Coins");
	}

	/// <summary>
	/// Sends an ad watched for a life, with the level id.
	/// </summary>
	public void WatchAdForLife(int levelID)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Watch Ad For Life");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("LevelID", levelID);
		eventSender.Send("Watch Ad For Life");
	}

	/// <summary>
	/// Picks the event name from the ad location. Any location other than the three listed is
	/// reported as AdForCoinsOpened.
	/// </summary>
	public void AdOpened(int levelId, AdLocation location)
	{
		var eventSender = GetEventSender();
		eventSender.AddParam(LEVEL_ID, levelId);
		switch (location)
		{
			case AdLocation.NoLives: eventSender.Send("AdForLivesOpened"); break;
			case AdLocation.LostOneLife: eventSender.Send("AdForLostLiveOpened"); break;
			case AdLocation.Journal: eventSender.Send("AdFromJournalOpened"); break;
			default: eventSender.Send("AdForCoinsOpened"); break;
        };
	}

	/// <summary>
	/// Closing counterpart of AdOpened with the same mapping; any unlisted location is reported as
	/// AdForCoinsClosed.
	/// </summary>
	public void AdClosed(int levelId, AdLocation location)
	{
		var eventSender = GetEventSender();
		eventSender.AddParam(LEVEL_ID, levelId);
		switch (location)
		{
			case AdLocation.NoLives: eventSender.Send("AdForLivesClosed"); break;
			case AdLocation.LostOneLife: eventSender.Send("AdForLostLiveClosed"); break;
			case AdLocation.Journal: eventSender.Send("AdFromJournalClosed"); break;
			default: eventSender.Send("AdForCoinsClosed"); break;
        };
	}

	/// <summary>
	/// Called from AccountEntered on a Facebook login. fbId may be null when the caller did not
	/// pass one.
	/// </summary>
	public void ConnectToFacebookAtStart(string fbId)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Connect To Facebook At Start");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("FacebookID", fbId);
		eventSender.Send("Connect To Facebook At Start");
	}

	/// <summary>
	/// Sends a Facebook connection made during play, with the level at which it happened.
	/// </summary>
	public void ConnectToFacebook(int levelID, string fbId)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Connect To Facebook");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("LevelID", levelID);
		eventSender.AddParam("FacebookID", fbId);
		eventSender.Send("Connect To Facebook");
	}

	/// <summary>
	/// Sends an event with no parameters when the ask-for-lives feature is used.
	/// </summary>
	public void AskForLivesUsed()
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Ask For Lives Used");
		}

		var eventSender = GetEventSender();
		eventSender.Send("Ask For Lives Used");
	}

	/// <summary>
	/// Sends the number of friends picked one by one for a lives request.
	/// </summary>
	public void AskForLivesFriendsSelected(int numberOfFriends)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Ask For Lives Friends Selected");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("NumberOfFriends", numberOfFriends);
		eventSender.Send("Ask For Lives Friends Selected");
	}

	/// <summary>
	/// Like the selected-friends variant, but for a request sent to all friends.
	/// </summary>
	public void AskForLivesAllFriends(int numberOfFriends)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Ask For Lives All Friends");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("NumberOfFriends", numberOfFriends);
		eventSender.Send("Ask For Lives All Friends");
	}

	/// <summary>
	/// Sends an event with no parameters when the send-lives feature is used.
	/// </summary>
	public void SendLivesUsed()
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Send Lives Used");
		}

		var eventSender = GetEventSender();
		eventSender.Send("Send Lives Used");
	}

	/// <summary>
	/// Sends the number of friends picked one by one when sending lives.
	/// </summary>
	public void SendLivesFriendsSelected(int numberOfFriends)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Send Lives Friends Selected");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("NumberOfFriends", numberOfFriends);
		eventSender.Send("Send Lives Friends Selected");
	}

	/// <summary>
	/// Like the selected-friends variant, but for lives sent to all friends.
	/// </summary>
	public void SendLivesAllFriends(int numberOfFriends)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Send Lives All Friends");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("NumberOfFriends", numberOfFriends);
		eventSender.Send("Send Lives All Friends");
	}

	/// <summary>
	/// Every location other than FromSettings is labelled RateAppFromPopup. Level is read from
	/// GameController at the moment of the call.
	/// </summary>
	public void RateApp(RateUsLocation location, int stars)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Rate App");
		}
		var eventSender = GetEventSender();
		eventSender.AddParam("Location", location == RateUsLocation.FromSettings ? "RateAppFromSettings" : "RateAppFromPopup");
		eventSender.AddParam("Level", MonoSingleton<GameController>.Instance.GetMatch3Level());
		eventSender.AddParam("Stars", stars);

		eventSender.Send("ReateUs");
	}

	/// <summary>
	/// Maps the invitation type to a label. Any type not listed is reported as MainScene.
	/// </summary>
	public void SendInvite(InvitationType type, int amount, bool isAll)
	{
		var eventSender = GetEventSender();
		switch (type)
		{
			case InvitationType.ReminderBetweenLevels:
				eventSender.AddParam(" Type", "ReminderBetweenLevels");
				break;
			case InvitationType.Reward:
				eventSender.AddParam(" Type", "Reward");
				break;
			case InvitationType.ReminderLivesPopup: 
				eventSender.AddParam(" Type", "ReminderLivesPopup");
				break;
			default: 
				eventSender.AddParam(" Type", "MainScene");
				break;
		}
		eventSender.AddParam("Amount", amount);
		eventSender.AddParam("All", isAll ? 1 : 0);
		eventSender.Send("InviteFriendsSent");
	}

    /// <summary>
    /// The share type is sent as the enum's integer value, not its name.
    /// </summary>
    public void Share(SocialShareType type, string id, bool success)
    {
        var eventSender = GetEventSender();
        eventSender.AddParam("Type", (int)type);
        eventSender.AddParam("Item", id);
        eventSender.AddParam("Success", success ? 1 : 0);
        eventSender.Send("ShareMade");
    }

	/// <summary>
	/// Sends the chosen move-refill package index and its price.
	/// </summary>
	public void UseTurnsRefill(int packageIndex, float price)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Use Turns Refill");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("PackageIndex", packageIndex);
		eventSender.AddParam("Price", price);
		eventSender.Send("Use Turns Refill");
	}

	/// <summary>
	/// Sends only the price, with no level or item id.
	/// </summary>
	public void UseReturnLizard(float price)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Use Return Lizard");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("Price", price);
		eventSender.Send("Use Return Lizard");
	}

	/// <summary>
	/// Sends the count held before the item was used.
	/// </summary>
	public void ItemUsed(string itemName, int beforeUsingCount)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Item Used");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("ItemName", itemName);
		eventSender.AddParam("BeforeUsingCount", beforeUsingCount);
		eventSender.Send("Item Used");
	}

	/// <summary>
	/// Sends the total build time and the time at which the speed-up was bought, together with its
	/// coin cost.
	/// </summary>
	public void BuildingSpeedUp(string questId, int totalTime, int timeWhenSpeedUpHappened, int coinsSpent)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Building SpeedUp");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("QuestID", questId);
		eventSender.AddParam("totalTime", totalTime);
		eventSender.AddParam("TimeWhenSpeedUpHappened", timeWhenSpeedUpHappened);
		eventSender.AddParam("CoinsSpent", coinsSpent);
		eventSender.Send("Building SpeedUp");
	}

	/// <summary>
	/// Sends the booster type as a string and whether it was bought inside a match-3 level, as 1 or
	/// 0.
	/// </summary>
	public void BuyPowerUp(string boosterType, int boosterPrice, bool fromMatch3)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Buy PowerUp");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("BoosterType", boosterType);
		eventSender.AddParam("BoosterPrice", boosterPrice);
		eventSender.AddParam("FromMatch3", fromMatch3 ? 1 : 0);
		eventSender.Send("Buy PowerUp");
	}

	/// <summary>
	/// Sends only the coin price of the lives refill.
	/// </summary>
	public void LivesRefillForCoins(int refillPrice)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Lives Refill For Coins");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("RefillPrice", refillPrice);
		eventSender.Send("Lives Refill For Coins");
	}

	/// <summary>
	/// UseRealMoney is sent as 1 or 0, and CoinsAfterBuy is the balance after the purchase.
	/// </summary>
	public void ItemPurchase(string itemName, float itemPrice, bool useRealMoney, int coinsAfterBuy)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Item Purchase");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("ItemName", itemName);
		eventSender.AddParam("ItemPrice", itemPrice);
		eventSender.AddParam("UseRealMoney", useRealMoney ? 1 : 0);
		eventSender.AddParam("CoinsAfterBuy", coinsAfterBuy);
		eventSender.Send("Item Purchase");
	}

	/// <summary>
	/// The receipt is sent as a parameter and also used as the transaction id for DevToDev's real
	/// payment, which is always recorded in USD. The purchased coins are then credited as a
	/// Purchased accrual.
	/// </summary>
	public void FBPurchase(string itemName, string receipt, float itemPrice, bool testing, int coins)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: FB Purchase");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("ItemName", itemName);
		eventSender.AddParam("Recept", receipt);
		eventSender.AddParam("ItemPrice", itemPrice);
		eventSender.AddParam("Testing", testing ? 1 : 0);
		eventSender.Send("FB Purchase");
		DevToDev.Analytics.RealPayment(receipt, itemPrice, itemName, "USD");
        DevToDev.Analytics.CurrencyAccrual(coins, "Coins", DevToDev.AccrualType.Purchased);
    }

	public void FacebookDisconnect(string fbId)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Facebook Disconnect");
		}

		var eventSender = GetEventSender();
		eventSender.AddParam("FacebookID", fbId);
		eventSender.Send("Facebook Disconnect");
	}

	/// <summary>
	/// Passes straight to DevToDev without a custom event. The call there takes purchaseAmount
	/// before purchasePrice; the defaults describe one item paid in Coins.
	/// </summary>
	public void InGamePurchase(string itemName, string purchaseType, int purchasePrice, string purchaseCurrency = "Coins", int purchaseAmount = 1)
	{
		DevToDev.Analytics.InAppPurchase(itemName, purchaseType, purchaseAmount, purchasePrice, purchaseCurrency);
	}

	/// <summary>
	/// Sends the challenge level id and its index in the level list.
	/// </summary>
	public void ChallengeLevelCompleted(string challangeLevelId, int indexInLevelList)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Complete Challange Level");
		}
		var eventSender = GetEventSender();
		eventSender.AddParam("ChallangeLevelId", challangeLevelId);
		eventSender.AddParam("ChallangeLevelIndex", indexInLevelList);
		eventSender.Send("Complete Challange Level");
	}

	/// <summary>
	/// RewardId is added only when the reward has an analytics name. The Row type sends
	/// StartChallengeRow, and any other type sends StartChallengeCont.
	/// </summary>
	public void ChallengeStarted(DailyChallenge dch, int levelNumber)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Start Challange");
		}
		var eventSender = GetEventSender();
		eventSender.AddParam("Level", levelNumber);
		eventSender.AddParam("ChallengeId", dch.Id);
		var reward = dch.Reward.GetAnalyticsName();
		if (reward != null)
		{
			eventSender.AddParam("RewardId", reward);
		}
		
		
		string type;
		switch (dch.Type)
		{
			case DailyChallengeType.Row: type = "StartChallengeRow"; break;
			default: type = "StartChallengeCont"; break;
		}
	
		eventSender.Send(type);
	}

	/// <summary>
	/// Attempts carries failsCount, and FailedId is added only when failedLevel has a value. The
	/// event name follows the same Row versus other split as ChallengeStarted.
	/// </summary>
	public void ChallengeCompleted(DailyChallenge dch, int levelNumber, int failsCount, int? failedLevel = null)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Complete Challange");
		}
		var eventSender = GetEventSender();
		eventSender.AddParam("Level", levelNumber);
		eventSender.AddParam("ChallengeId", dch.Id);
		var reward = dch.Reward.GetAnalyticsName();
		if (reward != null)
		{
			eventSender.AddParam("RewardId", reward);
		}
		eventSender.AddParam("Attempts", failsCount);
		if (failedLevel.HasValue)
		{
			eventSender.AddParam("FailedId", failedLevel.Value);
		}
		
		string type;
		switch (dch.Type)
		{
			case DailyChallengeType.Row: type = "CompleteChallengeRow"; break;
			default: type = "CompleteChallengeCont"; break;
		}
	
		eventSender.Send(type);
	}

	/// <summary>
	/// Sends the skin id when a challenge skin is unlocked.
	/// </summary>
	public void ChallengeSkinUnlocked(string skinId)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Skin Unlocked");
		}
		var eventSender = GetEventSender();
		eventSender.AddParam("SkinID", skinId);
		eventSender.Send("Skin Unlocked");
	}

	/// <summary>
	/// Sends the skin id when a challenge skin is used.
	/// </summary>
	public void ChallengeSkinUsed(string skinId)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Skin Used");
		}
		var eventSender = GetEventSender();
		eventSender.AddParam("SkinID", skinId);
		eventSender.Send("Skin Used");
	}

	/// <summary>
	/// Sends the pet id when a challenge pet is unlocked.
	/// </summary>
	public void ChallengePetUnlocked(string petId)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Pet Unlocked");
		}
		var eventSender = GetEventSender();
		eventSender.AddParam("PetID", petId);
		eventSender.Send("Pet Unlocked");
	}

	/// <summary>
	/// Sends the pet id when a challenge pet is used.
	/// </summary>
	public void ChallengePetUsed(string petId)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Pet Used");
		}
		var eventSender = GetEventSender();
		eventSender.AddParam("PetID", petId);
		eventSender.Send("Pet Used");
	}

	/// <summary>
	/// Sends how many times the pet was fed.
	/// </summary>
	public void ChallengePetFed(string petId, int amountOfTimes)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Pet Fed");
		}
		var eventSender = GetEventSender();
		eventSender.AddParam("PetID", petId);
		eventSender.AddParam("AmountOfTimes", amountOfTimes);
		eventSender.Send("Pet Fed");
	}

	/// <summary>
	/// Sends the reward a pet gave and its amount.
	/// </summary>
	public void ChallengePetReward(string rewardId, int rewardAmount)
	{
		if(ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("DevToDev: Pet Gave Reward");
		}
		var eventSender = GetEventSender();
		eventSender.AddParam("RewardId", rewardId);
		eventSender.AddParam("RewardAmount", rewardAmount);
		eventSender.Send("Pet Gave Reward");
	}

	/// <summary>
	/// QuestID is added only when questId is neither null nor empty.
	/// </summary>
	public void MyShopOpened(int levelId, string questId)
	{
		var eventSender = GetEventSender();
		eventSender.AddParam("Level", levelId);
		if (!string.IsNullOrEmpty(questId))
		{
			eventSender.AddParam("QuestID", questId);
		}
		eventSender.Send("MyShopOpened");
	}

	/// <summary>
	/// Sends the item bought with its coin and key prices and the player's level.
	/// </summary>
	public void MyShopPurchaseMade(string itemId, int coinsAmount, int keysAmount, int levelId)
	{
		var eventSender = GetEventSender();
		eventSender.AddParam("ItemId", itemId);
		eventSender.AddParam("Coins", coinsAmount);
		eventSender.AddParam("Keys", keysAmount);
		eventSender.AddParam("Level", levelId);
		eventSender.Send("MyShopPurchased");
	}

	/// <summary>
	/// Sends the level and plant id when a plant is unlocked.
	/// </summary>
	public void PlantUnlocked(int levelId, string plantId)
	{
		var eventSender = GetEventSender();
		eventSender.AddParam("Level", levelId);
		eventSender.AddParam("PlantId", plantId);
		eventSender.Send("PlantUnlocked");
	}

	/// <summary>
	/// Sends the level and plant id when a plant is watered.
	/// </summary>
	public void PlantWatered(int levelId, string plantId)
	{
		var eventSender = GetEventSender();
		eventSender.AddParam("Level", levelId);
		eventSender.AddParam("PlantId", plantId);
		eventSender.Send("PlantWatered");
	}

	/// <summary>
	/// Sends the level and the reward a plant gave.
	/// </summary>
	public void PlantGaveReward(int levelId, string rewardId)
	{
		var eventSender = GetEventSender();
		eventSender.AddParam("Level", levelId);
		eventSender.AddParam("RewardId", rewardId);
		eventSender.Send("PlantGaveReward");
	}

	/// <summary>
	/// Reports the roulette under chest-named keys: ChestId and OpenChestsPopup.
	/// </summary>
	public void OpenRouletteWindow(Roulette r)
	{
		var eventSender = GetEventSender();
		eventSender.AddParam("ChestId", r.Id);
		eventSender.Send("OpenChestsPopup");
	}

	/// <summary>
	/// Sends the roulette id, the index of the sector landed on and the spins used, under
	/// PlayChests.
	/// </summary>
	public void PlayRoulette(Roulette r, RouletteSector s, int spinsUsed)
	{
		var eventSender = GetEventSender();
		eventSender.AddParam("ChestId", r.Id);
		eventSender.AddParam("Sector", s.Index);
		eventSender.AddParam("Spins", spinsUsed);
		eventSender.Send("PlayChests");
	}
}
