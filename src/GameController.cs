/*
 * Acts as the game's long-lived coordinator. It is a singleton that persists across scene loads,
 * rebuilds every per-session controller in Reset, registers most of them as game units, and ticks
 * them each frame once GameStarted is true. Scene changes reported by SceneLoader go to every
 * unit. Arriving in the garden from anywhere other than GameStart spawns saved characters, runs
 * queued garden actions, reloads location assets and queues popups. Coins, stars, hearts,
 * frendies, silver keys and boosters are held in StorageController's progress and save data; the
 * methods here change them, save, and notify open UI windows. Init must run first, then FullReset
 * (which calls Reset), before Update does anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.AI;
using UnityEngine;
using UnityEngine.Events;
using Assets.Scripts.Core;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;

/// <summary>
/// Singleton entry point reached through Instance by the rest of the game; Init below replaces
/// construction.
/// </summary>
public class GameController : MonoSingleton<GameController>
{
    /// <summary>
    /// Invoked by RemoveOneHeart each time a heart is actually removed.
    /// </summary>
    public UnityEvent OnLoseLife;
	/// <summary>
	/// One-shot callback: the next garden arrival invokes it and then clears it. When it is null,
	/// that arrival saves all progress instead.
	/// </summary>
	public Action OnGardenLoaded;
	/// <summary>
	/// Init attaches OnLocationAssetsLoaded to this delegate, so invoking it spawns saved
	/// characters, refreshes pets and initializes passers and animals.
	/// </summary>
	public Action OnLocationAssetsLoad;

	/// <summary>
	/// Filled by AddActionOnGardenLoad. On the next garden arrival the actions run in insertion
	/// order and the list is then cleared.
	/// </summary>
	private List<Action> _actionsOnGardenLoad = new List<Action>();

	private AIActions _aiActions;

	private GameSettings _settings;

	/// <summary>
	/// Time.time of the last one-second decrement of the infinity-hearts duration in UpdateHearts;
	/// it limits that countdown to one step per second.
	/// </summary>
	private float _tempInfinityTimer;

	/// <summary>
	/// Registry searched by GetAnimationObjectByName. AddAnimationObject keeps one entry per
	/// object, and the list is emptied on garden arrival once storage is ready.
	/// </summary>
	private List<AnimationObject> _animationObjects = new List<AnimationObject>();
	/// <summary>
	/// Holds no duplicates because SelectBooster checks before adding; it is emptied on every
	/// garden arrival.
	/// </summary>
	private List<BoosterType> _selectedBoosters = new List<BoosterType>();

	/// <summary>
	/// Every unit passed to AddGameUnit, kept in registration order; each receives OnLevelChanged
	/// when the scene changes. Reset replaces the list.
	/// </summary>
	private List<IGameUnit> _units = new List<IGameUnit>();
	/// <summary>
	/// The subset of _units that implement IUpdateableUnit, ticked each frame in registration
	/// order.
	/// </summary>
	private List<IUpdateableUnit> _updateableUnits = new List<IUpdateableUnit>();

	/// <summary>
	/// Instance of the navigation prefab. LoadNavigationPointsToScene creates a new one only while
	/// this is null, which includes after Unity has destroyed it.
	/// </summary>
	private GameObject _cashedWaypoints;
	/// <summary>
	/// Filled lazily by GetMainCamera; Unity's null check on a destroyed camera makes the next call
	/// search the scene again.
	/// </summary>
	private CameraController _cachedCameraController;

	public AIActions Actions;
	/// <summary>
	/// True only while PlayQuests is forcing quests through; it is reset to false before PlayQuests
	/// saves.
	/// </summary>
	public bool isQuestsPassImmediately;

	public MailSystem MailSystem { get; private set; }
	/// <summary>
	/// Set in Reset as seconds since the last session divided by 60; a 7200-second gap gives 120.
	/// ResetAbsenceTime sets it to zero.
	/// </summary>
	public float AbsenceTimeInMinutes { get; private set; }
	/// <summary>
	/// Gates Update and OnApplicationPause. Reset sets it to false at its start and back to true
	/// near its end.
	/// </summary>
	public bool GameStarted { get; private set; }
    public bool IsRestrictedPopUpShownOneTime { get; set; }
    #region Controllers	
	/// <summary>
	/// Controllers are created in Reset, except SpecialOffers and Ads, which only FullReset
	/// creates. Entries with private setters are assigned only inside this class.
	/// </summary>
	public JournalController Journal { get; private set; }
	public MagicBoxController MagicBox { get; private set; }
	public NotificationsController Notifications { get; private set; }
	public LocationController Locations { get; set; }
    public FUEController FUE { get; set; }
	public SpecialOffersController SpecialOffers { get; set; }
	public AdsController Ads { get; set; }
	public DailyChallengeSystem DailyChallenges { get; set; }
	public GameEventsQueue GardenSceneGameEventsQueue { get; set; }
	public InvitationController Invitation { get; set; }
	public PlantationController Plantation { get; set; }
	public MyShopController MyShop { get; set; }
	public EnvInteractionController EnvironmentInterection {get; set;}
	public ABController AB { get; set; }
    public UINotificationsController UINotifications { get; set; }
	public RouletteController Roulette { get; set; }
	public DailyBonusController DailyBonus { get; set; }
	public RemindersController Reminders { get; set; }
	public UserFeedbackController UserFeedback { get; set; }
	public PetsController MyPets { get; set; }
	public CharactersController Characters { get; set; }
    /// <summary>
    /// Reset picks the implementation from the tournament settings.
    /// </summary>
    public IMatch3TournamentController M3Tournaments { get; set; }
	public PNController PN { get; set; }
	#endregion
	
    /// <summary>
    /// Marks the object as persistent, creates the Storage and Social singletons if they are
    /// missing, and hooks the location-asset handler. No controllers exist until FullReset or Reset
    /// runs.
    /// </summary>
    protected override void Init()
    {
        base.Init();
		// Keeps this object, and with it the unit lists and controllers, alive through garden and
		// match-3 scene switches.
		DontDestroyOnLoad(gameObject);
        Actions = new AIActions();
		if (!StorageController.HasInstance)
		{
			StorageController.CreateInstance(false);
		}
		if (!SocialController.HasInstance) 
		{
			SocialController.CreateInstance(false);
		}
		OnLocationAssetsLoad += OnLocationAssetsLoaded;
    }

    /// <summary>
    /// Reset must run first because it creates Locations, Plantation and Characters, which the
    /// lines below use. SpecialOffers and Ads are created only here, so a later plain Reset keeps
    /// the existing instances and leaves Ads out of the new unit list.
    /// </summary>
    public void FullReset()
	{
		Reset();
		IapController.CreateInstance(true);
		SpecialOffers = new SpecialOffersController();
		Ads = new AdsController();
	    AddGameUnit(Ads);
		Locations.LoadLocationAssets();
		// From here on, every scene change reaches SceneManager_activeSceneChanged.
		SceneLoader.Instance.OnSceneChanged += SceneManager_activeSceneChanged;
		Plantation.Init();
        Characters.LoadStartCharactersIdles();
    }

	/// <summary>
	/// Rebuilds every session controller in a fixed order. Saved progress is read midway, so
	/// controllers built before LoadProgress do not yet see saved data, while the steps after it
	/// rely on it.
	/// </summary>
	public void Reset()
	{
		// Holds off Update and pause handling while the controllers are being rebuilt.
		GameStarted = false;

		if (ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("GameController reset");
		}

		// Fresh lists drop the units from any earlier session, so those units stop receiving ticks
		// and scene-change calls.
		_units = new List<IGameUnit>();
		_updateableUnits = new List<IUpdateableUnit>();

	    GardenSceneGameEventsQueue = new GameEventsQueue();
	    // AddGameUnit calls OnGameReset on each unit straight away, so units are reset in the
	    // order they are registered here.
	    AddGameUnit(GardenSceneGameEventsQueue);

        Characters = new CharactersController();
        AddGameUnit(Characters);

		MailSystem = new MailSystem();
		Journal = new JournalController();
		// Journal and MagicBox read their data here; MagicBox applies saved state only after
		// LoadProgress below has read storage.
		Journal.ReadXml();
		MagicBox = new MagicBoxController();
		MagicBox.ReadXml();
		MagicBox.ReadShopElementsData();
		MagicBox.ReadPlantElementsData();
		
	    Plantation = new PlantationController();
        AddGameUnit(Plantation);

        MyPets = new PetsController();
        AddGameUnit(MyPets);


        EnvironmentInterection = new EnvInteractionController();
		AddGameUnit(EnvironmentInterection);

		Notifications = new NotificationsController();
		FUE = new FUEController();

		DailyChallenges = new DailyChallengeSystem();
	    AddGameUnit(DailyChallenges);

        Invitation = new InvitationController();
        AddGameUnit(Invitation);

        // Reads all saved data. Everything below that reads Progress depends on this call having
        // happened first.
        LoadProgress();
        MagicBox.ApplyProgress();

		SocialServices.Init();
		Achievements.CreateInstance(true);
		AB = new ABController();
        AB.Initialize();

        UINotifications = new UINotificationsController();
        UINotifications.Init();
        AddGameUnit(UINotifications);

		Locations = new LocationController();

		// If a level is still flagged as started (the flag is cleared only by quitting or losing),
		// startup counts it as lost. That clears the flag and may take a heart.
		if (IsMatch3LevelWasStarted())
		{
			LoseMatch3Level("On game start");
		}
		
		StorageController.Instance.ApplyLocationProgress();
		QuestSystem.Instance.Initialize();

        UIMainController.Instance.NotifyActiveWindows(new UIEventsArgs {eventType = UIEventType.UpdateFrendiesIcon});
        Roulette = new RouletteController();
	    AddGameUnit(Roulette);

		DailyBonus = new DailyBonusController();
		AddGameUnit(DailyBonus);

        // Disabled tournaments get the idle controller. Otherwise the real controller is used
        // unless the fake-server flag selects the mock.
        if (ResourceManager.GetTournamentSettings().disableTournaments)
            M3Tournaments = new IdleM3TournamentController();
        else
        {
            if (!ResourceManager.GetTournamentSettings().useFakeTournamentServer)
                M3Tournaments = new Match3TournamentsController();
            else
                M3Tournaments = new MockMatch3TournamentController();
        }
        AddGameUnit(M3Tournaments);

	    Reminders = new RemindersController();
	    AddGameUnit(Reminders);

        UserFeedback = new UserFeedbackController();
        AddGameUnit(UserFeedback);

	    PN = new PNController();
	    AddGameUnit(PN);

        LoadNavigationPointsToScene();

        // Characters are spawned before the camera move, which needs Characters.mainCharacter and
        // does nothing when it is null.
        StorageController.Instance.SpawnSavedCharacters(true);
        MoveCameraToMainCharacter();

		MyShop = new MyShopController();
	    AddGameUnit(MyShop);

        MyPets.RefreshPets();
		
		GameStarted = true;
		MonoSingleton<AnalyticsController>.Instance.TrackGameLoaded();
		// Journal progress is applied only when storage reports it is ready.
		if (StorageController.Instance.isReady)
		{
			StorageController.Instance.ApplyJournalProgress();
		}
		// GetCurrentTime and the last session time are both counted in seconds, so dividing by 60
		// gives minutes.
		AbsenceTimeInMinutes = (DateTimeUtils.GetCurrentTime() - StorageController.Instance.GetLastSessionTime()) / 60f;
        CheckReliableInfinityHearts();
        CheckForReturnBonus();
		SimpleMonoSingleton<MessagesManager>.Instance.Init();
		// Records a Facebook login now if already logged in; otherwise subscribes OnFbLogin so a
		// later successful login is recorded.
		if (SocialController.Instance.FriendsPlatform.IsLoggedIn())
		{
			StorageController.Instance.Progress.EverLoginToFacebook = true;
		}
		else
		{
			SocialController.Instance.FriendsPlatform.OnFbLogin += OnFbLogin;
		}
	    FUE.ShowGardenSceneFUE();
		// May enqueue the update-reward popup, which is why the event queue must already exist.
		CheckForGameUpdates();
		IsRestrictedPopUpShownOneTime = false;
        UIMainController.Instance.NotifyActiveWindows(new UIEventsArgs {eventType = UIEventType.Match3LevelUpdated});
    }

	/// <summary>
	/// Sets the flag only on success; a failed login leaves the flag as it was.
	/// </summary>
	private void OnFbLogin(bool succes)
	{
		if (succes)
		{
			StorageController.Instance.Progress.EverLoginToFacebook = true;
		}
	}

	/// <summary>
	/// Uses MyPets, so it assumes Reset has already run.
	/// </summary>
	private void OnLocationAssetsLoaded()
	{
        StorageController.Instance.SpawnSavedCharacters(false);
        MyPets.RefreshPets();
        MonoSingleton<PassersController>.Instance.Initialize();
        MonoSingleton<AnimalsController>.Instance.Initialize();
    }


	/// <summary>
	/// Calls OnGameReset as soon as the unit is registered. Registration order is the order units
	/// are ticked and told about scene changes.
	/// </summary>
	private void AddGameUnit(IGameUnit gameUnit)
	{
		_units.Add(gameUnit);
		gameUnit.OnGameReset();
	    IUpdateableUnit updateableUnit = gameUnit as IUpdateableUnit;
	    if (updateableUnit != null)
	    {
	        _updateableUnits.Add(updateableUnit);
	    }
    }

	/// <summary>
	/// arg0 is the scene being left and arg1 the one entered. In order: garden setup, then every
	/// unit's OnLevelChanged, then garden or match-3 work, then ads, then post-win reminders.
	/// </summary>
	private void SceneManager_activeSceneChanged(string arg0, string arg1)
    {
	    // Arrivals from GameStart skip this block, because Reset itself loads the navigation
	    // points and spawns characters.
	    if (arg1 == "GardenScene" && arg0 != "GameStart")
	    {
            if (StorageController.Instance.isReady)
            {
                LoadNavigationPointsToScene();
                StorageController.Instance.SpawnSavedCharacters(false);
            }
        }

        // Units are told about the new scene after characters have been spawned and before the
        // garden-specific steps below.
        foreach (IGameUnit unit in _units)
        {
	        unit.OnLevelChanged(arg1);
        }

        if (arg1 == "GardenScene" && arg0 != "GameStart")
        {
	        if (StorageController.Instance.isReady)
			{
				ClearAnimationObjList();
			}
			foreach (Action action in _actionsOnGardenLoad)
			{
				action();
			}
			_actionsOnGardenLoad.Clear();
			// Locations is null until Reset has run, so asset loading, plantation init and the
			// camera move are skipped before then.
			if (Locations != null)
			{
				Locations.LoadLocationAssets();
				Plantation.Init();
			    MoveCameraToMainCharacter();
			}
			SimpleMonoSingleton<MessagesManager>.Instance.Init();
            ClearSelectedBoosters();
            // The one-shot callback replaces the save on this arrival; a save happens only when no
            // callback is pending.
            if (OnGardenLoaded != null)
            {
                OnGardenLoaded();
				OnGardenLoaded = null;
			}
            else
            {
                StorageController.Instance.SaveAll(false);
            }

            if (FUE != null)
            {
                FUE.ShowGardenSceneFUE();
            }
            if (SpecialOffers != null)
			{
				SpecialOffers.UpdateSpecialOfferNotificationOnDefaultLocation();
			}
			if (DailyChallenges != null)
			{
				DailyChallenges.LoadDailyChallengesFromServer();
			}
			// A zero-quests event is queued on every garden arrival.
			GardenSceneGameEventsQueue.Enqueue(new RunZeroQuestsGameEvent());
            UIMainController.Instance.NotifyActiveWindows(new UIEventsArgs {eventType = UIEventType.UpdateFrendiesIcon});
            UIMainController.Instance.NotifyActiveWindows(new UIEventsArgs {eventType = UIEventType.Match3LevelUpdated});
        }
        else if (arg1 == "Match3Scene")
        {
			// Entering match-3 pauses passers and animals.
			MonoSingleton<PassersController>.Instance.PauseSystem(true);
			MonoSingleton<AnimalsController>.Instance.PauseSystem(true);

        } 
		
		if (Ads != null)
		{
			Ads.OnLevelChanged(arg1);
		}

        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.Log("is after winning: " + StorageController.Instance.Progress.WinningStreak);
        }

        // WinningStreak is positive only after CompleteMatch3Level, because a loss that takes a
        // heart resets it to 0. Reminders therefore run only when returning to the garden from
        // match-3 after a win.
        if (StorageController.Instance.Progress.WinningStreak > 0 && arg0 == "Match3Scene" && arg1 == "GardenScene")
        {
            CheckForLevelCompletedReminders();
			if (FUE.ShouldShowCompleteQuestFUE())
			{
				// Queued at the lowest priority, so other queued popups show before the journal.
				GardenSceneGameEventsQueue.Enqueue(new ShowPopupGameEvent<UIQuestJournalWindow>("Journal", x => UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").OpenJournal(), GameEventsPriority.Lowest));
			}		 
        } 
    }

    /// <summary>
    /// Searches the scene once and reuses the result until Unity destroys that camera.
    /// </summary>
    public CameraController GetMainCamera()
    {
        if (_cachedCameraController == null)
        {
            _cachedCameraController = FindObjectOfType<CameraController>();
        }
        return _cachedCameraController;
    }

    public void MoveCameraToMainCharacter()
    {
        if (Characters.mainCharacter != null)
        {
            CameraController camera = GetMainCamera();
            if (camera != null)
            {
                camera.MoveCameraByTargetPosition(Characters.mainCharacter.transform.position, camera.defaultLerpValue, CameraController.CommandPriority.Default);
            }
        }
    }

	/// <summary>
	/// Persistent flag: Reset treats a value left at true as a lost level.
	/// </summary>
	public void Match3LevelStarted(bool started)
	{
		StorageController.Instance.Progress.Match3LevelStarted = started;
	}

	public bool IsMatch3LevelWasStarted()
	{
		return StorageController.Instance.Progress.Match3LevelStarted;
	}

	/// <summary>
	/// Clears the level state, saves with true and returns to the garden. Unlike LoseMatch3Level,
	/// it takes no heart and leaves the streaks untouched.
	/// </summary>
	public void QuitMatch3Level()
	{
		DailyChallenges.StartMatch3Level(false);
		Match3LevelStarted(false);
		StorageController.Instance.SaveAll(true);
		SceneLoader.Instance.LoadGarden();
    }

    /// <summary>
    /// Prompts are chained: if the feedback window shows, nothing else in the chain does; otherwise
    /// the push-permission window is tried, and rate-us is checked only if that one also does not
    /// show. The invite check, Facebook reminder and follow-us run every time. Exceptions are
    /// logged and swallowed so the scene-change handler can carry on.
    /// </summary>
    public void CheckForLevelCompletedReminders()
    {
        try
        {
            bool feedback = UserFeedback != null && UserFeedback.TryDisplayLevelFeedbackWindow();

            SocialController.Instance.FriendsPlatform.CheckForInviteFriendsByLevelCompleted();
            SocialController.Instance.FriendsPlatform.TryOpenFacebookReminder();
            
	        if (!feedback)
	        {
                bool respondForPushes = RemoteNotifications.Instance.TryDisplayRespondForPushesWindow(GetMatch3Level());
		        if (!respondForPushes)
		        {
			        GameReminders.CheckForRateUs();
		        }			        
	        }
	        GameReminders.CheckForFollowUs();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

	public void OnPNReceived()
	{
	    if (PN != null)
	    {
	        PN.ReadRewardTokens();
	    }
	}

    /// <summary>
    /// Runs nothing until Reset finishes. Each frame the order is hearts and timers, offers,
    /// challenges, units, then the popup queue.
    /// </summary>
    private void Update()
	{
		if (!GameStarted)
		{
			return;
		}
		UpdateGame();
		UpdateTimedOffers();
	    UpdateTimedChallenges();
        UpdateGameUnits();
	    UpdateGameEventsQueue();
	}

    private void UpdateGameUnits()
    {
        for (int i = 0; i < _updateableUnits.Count; i++)
        {
            _updateableUnits[i].Update();
        }
    }

	/// <summary>
	/// Only the Android version is compared. Example: stored 41, settings 42 → the reward is
	/// flagged and the popup queued. Both stored versions are then overwritten, so the next start
	/// sees 42 against 42 and does not flag again. A settings value of 0 never counts as an update.
	/// </summary>
	private void CheckForGameUpdates()
	{
		GameSettings settings = ResourceManager.GetGameSettings();
		ProgressData progress = GetProgress();
		if (settings.getRewardForUpdate)
		{
			bool isUpdated = false;
			if (settings.actualAndroidVersion != 0 && settings.actualAndroidVersion > progress.CurrentAndroidVersion)
			{
				isUpdated = true;
				progress.UpdRewardRecieved = false;
			}
			if (isUpdated && !progress.UpdRewardRecieved)
			{
				progress.GetRewardForUpdate = true;
			}
			// The popup is queued whenever this flag is set, even if it was set in an earlier
			// session.
			if (progress.GetRewardForUpdate)
			{
				GardenSceneGameEventsQueue.Enqueue(new ShowPopupGameEvent<UIGameUpdatedPopUp>("GameUpdated", x => { x.OpenWindow(); }, GameEventsPriority.High));
			}
		}
		progress.CurrentAndroidVersion = settings.actualAndroidVersion;
		progress.CurrentIOSVersion = settings.actualIOSVersion;
    }

    /// <summary>
    /// Example: level 10 with a minimum of 12 returns false. Missing or disabled settings also
    /// return false.
    /// </summary>
    public bool IsUserReadyForTournaments()
    {
        int level = GetMatch3Level();
        var settings = ResourceManager.GetTournamentSettings();
        return settings != null && !settings.disableTournaments && (level >= settings.minM3LevelForTournaments);
    }

	public string GetUserInput(string key)
	{
		return StorageController.Instance.SavesData.GetUserInput(key);
	}

	/// <summary>
	/// Only the exact empty string is rejected; null does not match string.Empty and passes
	/// through. Each accepted change is saved at once.
	/// </summary>
	public void SetUserInput(string key, string value)
	{
		if (key == string.Empty) return;
		StorageController.Instance.SavesData.SetUserInput(key, value);
		StorageController.Instance.SaveAll(false);
	}

	public void ResetAbsenceTime()
	{
		AbsenceTimeInMinutes = 0;
	}
	/// <summary>
	/// Reads all storage, tells windows that progress is loaded, refreshes analytics user info and
	/// level if analytics exists, and informs the session tracker.
	/// </summary>
	public void LoadProgress()
	{
        StorageController.Instance.ReadAll();
		UIMainController.Instance.NotifyActiveWindows(new UIEventsValueChangedArgs{ eventType = UIEventType.ProgressLoaded});
        if (AnalyticsController.HasInstance)
        {
            AnalyticsController.Instance.UpdateUserInfo();
            AnalyticsController.Instance.SetLevel(StorageController.Instance.Progress.Match3Level);
        }
        GameServer.Instance.SessionTracker.OnReadSave();
    }

	/// <summary>
	/// The level goes up first, unless dontAddLevel is set, so AddBoostersReward checks unlocks
	/// against the new level. Stars and coins each trigger a save. The streak changes that follow
	/// are not saved here.
	/// </summary>
	public void CompleteMatch3Level(int starsReward, int coinsReward, bool dontAddLevel = false)
	{
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.LogWarning("Complete Match3 Level");
        }

        if (!dontAddLevel)
        {
            AddMatch3Level();
        }
		AddBoostersReward();
		// Static values recorded for the game window to show the latest coin and key changes.
		UIGameWindow.LastMoneyChange = coinsReward;
		UIGameWindow.LastKeysChange = starsReward;
		AddStars(starsReward, false);
		AddCoins(coinsReward, true, false);
	    StorageController.Instance.Progress.WinningStreak += 1;
        StorageController.Instance.Progress.LosingStreak = 0;
	    FUE.TryScheduleNewFUE();
    }

	/// <summary>
	/// The streaks change only if a heart was actually taken. With zero hearts or infinity active,
	/// they stay as they are.
	/// </summary>
	public void LoseMatch3Level(string type = "")
	{
		DailyChallenges.StartMatch3Level(false);
		Match3LevelStarted(false);
		if (TrySubstractHeart(type))
		{
			StorageController.Instance.Progress.WinningStreak = 0;
		    StorageController.Instance.Progress.LosingStreak += 1;
		}
	}

	/// <summary>
	/// Runs the action now when the garden is the active scene; otherwise it is deferred to the
	/// next garden arrival.
	/// </summary>
	public void AddActionOnGardenLoadOrInvoke(Action action)
	{
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "GardenScene")
		{
			AddActionOnGardenLoad(action);
		}
		else
		{
			action();
		}
	}

    public void AddActionOnGardenLoad(Action action)
	{
		_actionsOnGardenLoad.Add(action);
    }

    /// <summary>
    /// Pausing saves and schedules local notifications. Resuming checks for a return bonus and
    /// cancels them. Nothing happens before Reset finishes or without progress.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
		if (!GameStarted)
		{
			return;
		}
	    if (StorageController.Instance.Progress == null)
	    {
	        return;
	    }
        if (pauseStatus)
        {
            StorageController.Instance.SaveAll(true);
            Notifications.ScheduleAllLocalNotifications();
        }
        else
        {
            CheckForReturnBonus();
            Notifications.CancelAllLocalNotifications();
        }
    }

    /// <summary>
    /// Unlike the pause handler, this one does not check GameStarted.
    /// </summary>
    public void OnApplicationQuit()
    {
        StorageController.Instance.SaveAll(true);
		Notifications.ScheduleAllLocalNotifications();
	}

    public bool IsProgressLoaded()
    {
        return StorageController.Instance.isReady;
    }

	/// <summary>
	/// Granted once per progress. It is not counted as earned coins, but AddCoins still saves.
	/// </summary>
	public void AddFbRewardCoins(int amount)
	{
		if (!StorageController.Instance.Progress.FbRewardReceived)
		{
			StorageController.Instance.Progress.FbRewardReceived = true;
			AddCoins(amount, false, false);
			if (AnalyticsController.HasInstance)
			{
				AnalyticsController.Instance.TrackCoinsEarned(amount, "FBReward", "FBReward");
			}
		}
	}

    /// <summary>
    /// Negative amounts and amounts above the balance are refused. With 30 coins, spending 50
    /// returns false and nothing changes; spending 30 leaves 0. With ignoreSave set, neither the
    /// coins nor the daily counter are saved here.
    /// </summary>
    public bool TrySpendCoins(int amount, bool ignoreSave = false)
	{
		if (amount >= 0 && amount <= StorageController.Instance.Progress.Coins)
		{
			AddCoins(-amount, false, ignoreSave);
            StorageController.Instance.Progress.CoinsSpendCurrentDay += amount;
			return true;
		}
		return false;
	}
	/// <summary>
	/// Windows are notified only when spending succeeds.
	/// </summary>
	public bool TrySpendFrendies(int amount)
	{
		bool result = StorageController.Instance.SavesData.GR.UseResource(GameResourceType.Frendies, amount);
		if (result) UIMainController.Instance.NotifyActiveWindows(new UIEventsValueChangedArgs() { eventType = UIEventType.FrendiesUpdated, NewValue = GetFrendies() });
		return result;
	}

	/// <summary>
	/// Does not save here, unlike AddCoins.
	/// </summary>
	public void AddFrendies(int amount)
	{
		StorageController.Instance.SavesData.GR.AddResources(GameResourceType.Frendies, amount);
		UIMainController.Instance.NotifyActiveWindows(new UIEventsValueChangedArgs() { eventType = UIEventType.FrendiesUpdated, NewValue = GetFrendies() });
	}

	public bool TrySpendSilverKeys(int amount)
	{
		bool result = StorageController.Instance.SavesData.GR.UseResource(GameResourceType.SilverKeys, amount);
		if (result) UIMainController.Instance.NotifyActiveWindows(new UIEventsValueChangedArgs() { eventType = UIEventType.SilverKeysUpdated, NewValue = StorageController.Instance.SavesData.GR.GetResourceAmmount(GameResourceType.SilverKeys) });
		return result;
	}

	public void AddSilverKeys(int amount)
	{
		StorageController.Instance.SavesData.GR.AddResources(GameResourceType.SilverKeys, amount);
		UIMainController.Instance.NotifyActiveWindows(new UIEventsValueChangedArgs() { eventType = UIEventType.SilverKeysUpdated, NewValue = StorageController.Instance.SavesData.GR.GetResourceAmmount(GameResourceType.SilverKeys) });
	}

	public int GetHearts()
	{
		return StorageController.Instance.Progress.Hearts;
	}

	public int GetStars()
	{
		return StorageController.Instance.Progress.Stars;
	}

	public int GetCoins() 
	{
		return StorageController.Instance.Progress.Coins;
	}
	public int GetFrendies()
	{
		return StorageController.Instance.SavesData.GR.GetResourceAmmount(GameResourceType.Frendies);
	}

	public int GetMatch3Level()
	{
		return StorageController.Instance.Progress.Match3Level;
	}

	#region public methods for heart and star managing

	/// <summary>
	/// A heart is removed only when at least one is left and no infinity time is running.
	/// </summary>
	public bool TrySubstractHeart(string type = "")
	{
		if (StorageController.Instance.Progress.Hearts > 0 && CanSubstractHeart())
		{
			RemoveOneHeart(type);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns false while any infinity duration remains and true once it reaches 0 or below.
	/// </summary>
	public bool CanSubstractHeart()
	{
		return Convert.ToBoolean(StorageController.Instance.Progress.InfLeftDuration > 0 ? 0 : 1);
	}

	public int GetTimeLeftNotLoseHearts()
	{
		return StorageController.Instance.Progress.InfLeftDuration;
	}

	/// <summary>
	/// Reconciles the in-game countdown with wall-clock time. timeDiff is the seconds elapsed since
	/// InfEndTime was set that have not yet been counted down. Example: end 13600 (set at 10000
	/// with 3600), left 3000, now 11000 → timeDiff 400 → left becomes 2600, which matches 13600 −
	/// 11000. If timeDiff is −2 or less, or at least the remaining duration, infinity is cleared
	/// and saved.
	/// </summary>
	public void CheckReliableInfinityHearts()
	{
		StorageController sc = StorageController.Instance;
		if ((sc.Progress.InfEndTime > 0) && (sc.Progress.InfLeftDuration > 0))
		{   
			int timeNow = DateTimeUtils.GetCurrentTime();
			int timeDiff = timeNow + sc.Progress.InfLeftDuration - sc.Progress.InfEndTime;
			if ((timeDiff > -2) && (timeDiff < (sc.Progress.InfLeftDuration)))
			{
				// This path returns early: it neither saves nor notifies windows.
				sc.Progress.InfLeftDuration -= timeDiff;
				return;
			}
			else
			{
				sc.Progress.InfLeftDuration = 0;
				sc.Progress.InfEndTime = 0;
				sc.SaveAll(false);
			}
		}
		else
		{
			sc.Progress.InfLeftDuration = 0;
			sc.Progress.InfEndTime = 0;
			sc.SaveAll(false);
		}
		UIMainController.Instance.NotifyActiveWindows(new UIEventsValueChangedArgs { eventType = UIEventType.HeartsUpdated, NewValue = GetHearts() });
   }

    /// <summary>
    /// Adds extra second not to lose hearts
    /// </summary>
    public void AddHoursNotLoseHearts(int sec, int coef = 3600)
    {
        // sec is multiplied by coef, which defaults to 3600, so by default sec counts hours; 2
        // adds 7200 seconds. The end time is recomputed from now plus the whole remaining
        // duration.
        StorageController sc = StorageController.Instance;
        // Hearts are set straight to 5, whatever maxHearts is.
        sc.Progress.Hearts = 5;
        sc.Progress.InfLeftDuration += sec * coef;
        sc.Progress.InfLeftDuration = Mathf.Clamp(sc.Progress.InfLeftDuration, 0, Int32.MaxValue); //zero to max
        sc.Progress.InfEndTime = (DateTimeUtils.GetCurrentTime() + sc.Progress.InfLeftDuration);
        sc.SaveAll(false);
        UIMainController.Instance.NotifyActiveWindows(new UIEventsValueChangedArgs { eventType = UIEventType.HeartsUpdated, NewValue = GetHearts() });
    }

    /// <summary>
    /// A negative argument throws. A successful subtraction does not save, because AddStars is
    /// called with ignoreSave set.
    /// </summary>
    public bool TrySubstractStars(int starsToSubstract)
	{
		if (starsToSubstract < 0)
		{
			throw new Exception("stars to substract must be greater or equal than zero");
		}
		if (StorageController.Instance.Progress.Stars >= starsToSubstract)
		{
			AddStars(-starsToSubstract, true);
			return true;
		}
		return false;
	}

    /// <summary>
    /// Adds without any check and saves.
    /// </summary>
    public void TryAddStars(int starsReward)
    {
		AddStars(starsReward, false);
	}

    public int GetWinningStreakValue()
    {
        return StorageController.Instance.Progress.WinningStreak;
    }

	public int GetLosingStreakValue()
	{
		return StorageController.Instance.Progress.LosingStreak;
	}

	public bool IsHeartsLimitReached()
	{
		return StorageController.Instance.Progress.Hearts >= ResourceManager.GetGameSettings().maxHearts;
	}

	/// <summary>
	/// Becomes negative once the recovery time has passed and UpdateHearts has not yet granted the
	/// heart.
	/// </summary>
	public int GetHeartRecoveryTimeLeft()
	{
		return StorageController.Instance.Progress.NextHeartRecoveryTime - DateTimeUtils.GetCurrentTime();
	}

	public void OnChapterSwitch()
	{
        Locations.LoadLocationAssets();
	}

	#endregion

	#region booster methods

	/// <summary>
	/// Example: a price of 100 and an amount of 3 cost 300. A negative amount gives a negative
	/// total, which TrySpendCoins refuses.
	/// </summary>
	public bool TryBuyBoosters(BoosterType boosterType, int amount, bool fromMatch3 = false)
	{
		int price = ResourceManager.GetGameSettings().GetBoosterPrice(boosterType);
		int totalPrice = price * amount;
		bool result = TrySpendCoins(totalPrice);
		if (result)
		{
			AddBooster(boosterType, amount);
			if (AnalyticsController.HasInstance)
			{
				AnalyticsController.Instance.TrackBuyPowerUp(boosterType, totalPrice, amount, fromMatch3);
			}
		}
		return result;
	}

	public void AddBooster(BoosterType type, int amount)
	{
		StorageController.Instance.SavesData.AddBooster(type, amount);
	}

	/// <summary>
	/// Saves only when a booster was actually used.
	/// </summary>
	public bool UseBooster(BoosterType type)
	{
		bool result = StorageController.Instance.SavesData.UseBooster(type);
		if (result)
		{
			StorageController.Instance.SaveAll(true);
		}

		return result;
	}

	public int GetBoosterCount(BoosterType type)
	{
		return StorageController.Instance.SavesData.GetBoosterCount(type);
	}

	public void ClearSelectedBoosters()
	{
		_selectedBoosters.Clear();
	}

	/// <summary>
	/// Hides the HUD booster buttons first. A type is added to the list only once.
	/// </summary>
	public void SelectBooster(BoosterType type)
	{
		if (HUDController.HasInstance)
		{
			HUDController.Instance.HideBoosterButtons();
			HUDController.Instance.UpdateSelectedBoosterPanel(false);
		}
		if (!_selectedBoosters.Contains(type))
		{
			_selectedBoosters.Add(type);
		}
	}

	/// <summary>
	/// When a HUD exists and cancelling is not disabled, only the panel is updated and the type
	/// stays selected. Removal happens when there is no HUD or cancelling is disabled.
	/// </summary>
	public void DeselectBooster(BoosterType type)
	{
		if (HUDController.HasInstance && !HUDController.Instance.cancelDisabled)
		{
			HUDController.Instance.UpdateSelectedBoosterPanel(true);
		}
		else
		{
			_selectedBoosters.Remove(type);
		}
	}

	public bool IsBoosterSelected(BoosterType type)
	{
		return _selectedBoosters.Contains(type);
	}

	/// <summary>
	/// DepthBomb and MegaBomb stay locked while their unlock FUE is scheduled. Otherwise a booster
	/// is locked below its minimum match-3 level.
	/// </summary>
	public bool IsBoosterLocked(BoosterType type)
	{
		if (type == BoosterType.DepthBomb || type == BoosterType.MegaBomb)
		{
			if (FUE.IsFUEScheduled(FUE.GetUnlockBoosterFUEKey(type))) return true;
		}
		return GetMatch3Level() < ResourceManager.GetGameSettings().GetBoosterMinMatch3Level(type);
	}

	public bool IsAnyBoosterExists()
	{
		return StorageController.Instance.SavesData.IsAnyBoosterExists();
	}
	#endregion

	#region Animations handle
	public void ClearAnimationObjList()
	{
		_animationObjects.Clear();
	}

	/// <summary>
	/// An object added twice is removed, logged and added again, so it ends up once at the end of
	/// the list.
	/// </summary>
	public void AddAnimationObject(AnimationObject animationObject)
    {
		if (_animationObjects.Contains(animationObject))
		{
			_animationObjects.Remove(animationObject);
			Debug.LogErrorFormat("This object already present in dictionary _animationObjects. ObjectName: {0}", animationObject.ObjectName);
		}
		_animationObjects.Add(animationObject);
		
    }

	private void RemoveAnimationObject(AnimationObject animationObject)
	{
		if (_animationObjects.Contains(animationObject))
		{
			_animationObjects.Remove(animationObject);
		}
    }

	/// <summary>
	/// Returns null for a null or empty name and an empty list when nothing matches. Null entries
	/// are skipped.
	/// </summary>
	public List<AnimationObject> GetAnimationObjectByName(string objName)
    {
		if (string.IsNullOrEmpty(objName))
		{
			return null;
		}
		List<AnimationObject> objList = new List<AnimationObject>();
		foreach (AnimationObject item in _animationObjects)
		{
			if (item != null && item.ObjectName == objName)
			{
				objList.Add(item);
			}
		}
		return objList;
    }

	#endregion

	public void LoadNavigationPointsToScene()
	{
		GameObject navigationGameObject = ResourceManager.GetNavigationPoints();
		if (_cashedWaypoints == null)
		{
			_cashedWaypoints = Instantiate(navigationGameObject, Vector3.zero, Quaternion.identity) as GameObject;
		}
	}

	/// <summary>
	/// Reports when hearts will be full. Example: max 5, 2 hearts, 1800-second recovery, next heart
	/// at T → T + 1800 × (5 − 2 − 1) = T + 3600.
	/// </summary>
	public bool IsWaitingForNextHeart(out int scheduledFillingTime)
	{
		if (!StorageController.Instance.Progress.WaitingForNextHeart)
		{
			scheduledFillingTime = 0;
			return false;
		}
		scheduledFillingTime = StorageController.Instance.Progress.NextHeartRecoveryTime;
		scheduledFillingTime += ResourceManager.GetGameSettings().heartRecoveryTime * (ResourceManager.GetGameSettings().maxHearts - StorageController.Instance.Progress.Hearts - 1);
		return true;
	}

	/// <summary>
	/// Every per-frame progress update is skipped until progress exists.
	/// </summary>
	private void UpdateGame()
	{
		if(StorageController.Instance.Progress != null)
		{
			UpdateHearts();
			UpdateSecondsInGame();
			UpdateRetention();
			UpdateSignInCount();
        }
	}

	private void UpdateTimedOffers()
    {
		if (SpecialOffers != null)
		{
			SpecialOffers.UpdateTimedOffers();
		}
    }

	private void UpdateTimedChallenges()
    {
		if (DailyChallenges != null)
		{
			DailyChallenges.UpdateTimedChallenges();
		}
    }
    
	private void UpdateGameEventsQueue()
	{
        GardenSceneGameEventsQueue.Update();
	}
    
	/// <summary>
	/// A pending recovery time is capped at now plus maxHeartRecoveryTime when that setting is
	/// positive. Each overdue heart is granted, and the method recurses so a long absence grants
	/// several at once. Example: recovery 1800, due 4000 seconds ago, 2 hearts → 3 hearts (due 2200
	/// ago) → 4 (due 400 ago) → 5, at the limit, where waiting stops.
	/// </summary>
	private void UpdateHearts()
	{
		if (StorageController.Instance.Progress.WaitingForNextHeart)
		{
			int maxRecoveryTime = ResourceManager.GetGameSettings().maxHeartRecoveryTime;
			if(maxRecoveryTime > 0 && (StorageController.Instance.Progress.NextHeartRecoveryTime - DateTimeUtils.GetCurrentTime() > maxRecoveryTime))
			{
				StorageController.Instance.Progress.NextHeartRecoveryTime = DateTimeUtils.GetCurrentTime() + maxRecoveryTime;
			}
			if (StorageController.Instance.Progress.NextHeartRecoveryTime < DateTimeUtils.GetCurrentTime())
			{
				AddHearts(1);
				if (!IsHeartsLimitReached())
				{
					StorageController.Instance.Progress.NextHeartRecoveryTime += ResourceManager.GetGameSettings().heartRecoveryTime;
					UpdateHearts();
				}
			}
			if (IsHeartsLimitReached())
			{
				StorageController.Instance.Progress.WaitingForNextHeart = false;
			}
		}
		else
		{
			// Below the limit and not waiting, a new recovery timer starts one recovery period
			// from now.
			if (!IsHeartsLimitReached())
			{
				StorageController.Instance.Progress.WaitingForNextHeart = true;
				StorageController.Instance.Progress.NextHeartRecoveryTime = DateTimeUtils.GetCurrentTime() + ResourceManager.GetGameSettings().heartRecoveryTime;
			}
		}
		//infinity code
		if (!CanSubstractHeart())
		{
			// Infinity counts down one second per second of Time.time. Windows are notified in the
			// frame it reaches zero.
			if ((_tempInfinityTimer + 1) < Time.time)
			{
				_tempInfinityTimer = Time.time;
				StorageController.Instance.Progress.InfLeftDuration -= 1;
			}
			if (CanSubstractHeart())
			{
				UIMainController.Instance.NotifyActiveWindows(new UIEventsValueChangedArgs { eventType = UIEventType.HeartsUpdated, NewValue = GetHearts() });
			}
		}
    }

	/// <summary>
	/// Accumulates play time from Time.deltaTime. Each milestone fires once, in the frame the total
	/// first reaches 300 or 600 seconds.
	/// </summary>
	private void UpdateSecondsInGame()
	{
		float prevPlayTime = StorageController.Instance.Progress.PlayDuration;
		float currentPlayTime = prevPlayTime + Time.deltaTime;
		StorageController.Instance.Progress.PlayDuration = currentPlayTime;
        if (CheckMilestonePlayTime(prevPlayTime, currentPlayTime, 300))
        {
            if (AnalyticsController.HasInstance)
            {
                AnalyticsController.Instance.TrackMilestoneSeconds(300);
            }
        }
        if (CheckMilestonePlayTime(prevPlayTime, currentPlayTime, 600))
        {
            if (AnalyticsController.HasInstance)
            {
                AnalyticsController.Instance.TrackMilestoneSeconds(600);
            }
        }
    }

	/// <summary>
	/// Retention is the number of whole days since the progress was created. Example: 200000
	/// seconds with Retention 0 exceeds 86400, so Retention becomes 2 and the next update happens
	/// after 3 days.
	/// </summary>
	private void UpdateRetention()
    {
		int currTime = DateTimeUtils.GetCurrentTime() - StorageController.Instance.Progress.CreateTime;
		if (currTime > (StorageController.Instance.Progress.Retention + 1) * 60 * 60 * 24)
        {
			StorageController.Instance.Progress.Retention = currTime / (60 * 60 * 24);
            if (AnalyticsController.HasInstance)
            {
                AnalyticsController.Instance.TrackRetention(StorageController.Instance.Progress.Retention);
            }
            
        }
    }

	/// <summary>
	/// LastUpdateTime is rewritten every frame, so a sign-in is counted when more than 15 minutes
	/// pass between frames, for example across a suspension. A new calendar date sends the previous
	/// day's events and resets the daily values. A lastTime of 0 skips the date check.
	/// </summary>
	private void UpdateSignInCount()
	{
		int nowTime = DateTimeUtils.GetCurrentTime();
		int lastTime = StorageController.Instance.Progress.LastUpdateTime;

		if (nowTime > lastTime + 60 * 15)
		{
			StorageController.Instance.Progress.AddSignInCount();
		}

		if (lastTime > 0)
		{
			DateTime nowDate = DateTimeUtils.UnixTimeToDateTime(nowTime).Date;
			DateTime lastDate = DateTimeUtils.UnixTimeToDateTime(lastTime).Date;

			if (nowDate > lastDate)
			{
			    if (AnalyticsController.HasInstance)
			    {
			        AnalyticsController.Instance.SendPrevDayEvents(lastDate);
			    }
				StorageController.Instance.Progress.ResetCurrentDayValues();
			}
		}
		StorageController.Instance.Progress.LastUpdateTime = nowTime;
	}

    /// <summary>
    /// True only in the update that crosses the milestone, so each milestone reports once per
    /// progress.
    /// </summary>
    private bool CheckMilestonePlayTime(float prevPlayTime, float currentPlayTime, int milestoneSeconds)
    {
        return (prevPlayTime < milestoneSeconds && currentPlayTime >= milestoneSeconds);
    }

    /// <summary>
    /// Does not check infinity and does not save; TrySubstractHeart adds the infinity check.
    /// </summary>
    public void RemoveOneHeart(string type = "")
	{
		if (StorageController.Instance.Progress.Hearts > 0)
		{
			StorageController.Instance.Progress.Hearts--;
		    if (ResourceManager.GetGeneralSettings().DebugMode)
		    {
                Debug.LogWarningFormat("Heart substracted (prev: {0}, current: {1}, type: {2})", GetHearts() + 1, GetHearts(), type);
		    }
		    UIMainController.Instance.NotifyActiveWindows(new UIEventsValueChangedArgs { eventType = UIEventType.HeartsUpdated, NewValue = GetHearts() });
            if (OnLoseLife != null)
	        {
	            OnLoseLife.Invoke();
	        }
        }
	}

	/// <summary>
	/// Adds only the difference up to maxHearts, which AddHearts then caps at 5.
	/// </summary>
	public void RefillHearts()
	{
		int count = StorageController.Instance.Progress.Hearts;
		if (count < ResourceManager.GetGameSettings().maxHearts)
		{
			int hearsLeftToFullState = ResourceManager.GetGameSettings().maxHearts - count;
			AddHearts(hearsLeftToFullState);
		}	
	}

	/// <summary>
	/// The cap is the literal 5, not maxHearts. Example: 4 hearts plus 3 becomes plus 1. If nothing
	/// is left to add, it returns without saving or notifying.
	/// </summary>
	public void AddHearts(int addValue)
	{
		if (StorageController.Instance.Progress.Hearts + addValue > 5)
		{
			addValue = 5 - StorageController.Instance.Progress.Hearts;
		}
		if (addValue < 1) return;
		StorageController.Instance.Progress.Hearts += addValue;
        StorageController.Instance.SaveAll(false);
        UIMainController.Instance.NotifyActiveWindows(new UIEventsValueChangedArgs { eventType = UIEventType.HeartsUpdated, NewValue = GetHearts() });
        if (AnalyticsController.HasInstance)
        {
            AnalyticsController.Instance.UpdateUserInfo();
        }
	    if (Ads != null)
	    {
	        Ads.UpdateAds();
	    }
	}

	/// <summary>
	/// Keys are stored as stars: this forwards to AddStars and saves.
	/// </summary>
	public void AddKeys(int addValue)
	{
		AddStars(addValue, false);
	}

	/// <summary>
	/// No bounds check is made; TrySpendCoins passes negative values here. When earned is set, the
	/// signed amount is tracked.
	/// </summary>
	public void AddCoins(int addValue, bool earned = false, bool ignoreSave = false)
	{
		StorageController.Instance.Progress.Coins += addValue;
		if(!ignoreSave)
		{
			StorageController.Instance.SaveAll(false);
        }
        UIMainController.Instance.NotifyActiveWindows(new UIEventsValueChangedArgs { eventType = UIEventType.CoinsUpdated, NewValue = GetCoins() });
        if (AnalyticsController.HasInstance)
        {
            AnalyticsController.Instance.UpdateUserInfo();
            if (earned)
            {
                AnalyticsController.Instance.TrackEarnCoins(addValue);
            }
        }
	}

	private void AddStars(int addValue, bool ignoreSave = false)
	{
		StorageController.Instance.Progress.Stars += addValue;
		if(!ignoreSave)
		{
			StorageController.Instance.SaveAll(false);
        }
		UIMainController.Instance.NotifyActiveWindows(new UIEventsValueChangedArgs { eventType = UIEventType.StarsUpdated, NewValue = GetStars() });
    }

	private void AddMatch3Level()
	{
        StorageController.Instance.Progress.Match3Level ++;
        StorageController.Instance.SaveAll(false);
    }

	/// <summary>
	/// Settings decide whether the current, already raised, level unlocks a booster. The grant also
	/// schedules its unlock FUE, which keeps DepthBomb and MegaBomb locked until that FUE leaves
	/// the schedule.
	/// </summary>
	private void AddBoostersReward()
	{
		BoosterType boosterType;
		if (ResourceManager.GetGameSettings().IsNewBoosterUnlocked(GetMatch3Level(), out boosterType))
		{
			AddBooster(boosterType, ResourceManager.GetGameSettings().boosterRewardAmount);
			FUE.ScheduleFUE(FUE.GetUnlockBoosterFUEKey(boosterType));
		}
	}

	#region Check for return bonus
	/// <summary>
	/// Absence is converted to days, and the first entry in rewardDays that it exceeds wins, so
	/// list order matters. With [30, 14, 7], a 10-day absence grants 7. With [7, 14, 30], any
	/// absence over 7 days grants 7.
	/// </summary>
	private void CheckForReturnBonus()
	{
		int nowTime = DateTimeUtils.GetCurrentTime();
		int lastSessionTime = StorageController.Instance.GetLastSessionTime();

		int absenceTime = nowTime - lastSessionTime;

		TimeSpan t = new TimeSpan(0, 0, absenceTime);
		double absenceDays = t.TotalDays;

		foreach (int rewardDay in ResourceManager.GetGameSettings().rewardDays)
		{
			if (absenceDays > rewardDay)
			{
				AddReturnBonus(rewardDay);
				break;
			}
		}
	}

	/// <summary>
	/// Looks up the mail "MissingFor{n}Days" and does nothing if it is missing. If the popup prefab
	/// is not yet a window, it is loaded and attached to the game UI; without that UI it returns
	/// and queues nothing. The popup is queued at the highest priority, with a callback that claims
	/// the mail.
	/// </summary>
	private void AddReturnBonus(int rewardDay)
	{
		Mail mail = MailSystem.GetMailById(string.Format("MissingFor{0}Days", rewardDay));
		if (mail == null)
		{
			return;
		}

		if (!UIMainController.Instance.HasWindow(mail.PrefabName))
		{
			GameObject windowGameObject = Resources.Load<GameObject>("MailWindows/" + mail.PrefabName);

			UIGameWindow window = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
			if (window == null)
			{
				return;
			}
			window.AddChildPopup(windowGameObject.GetComponent<UIBaseWindow>());
		}

		GardenSceneGameEventsQueue.Enqueue(new ShowPopupGameEvent<UIBaseMailPopup>(mail.PrefabName, w => w.OpenMailPopup(mail, x => MailSystem.ClaimMail(mail, true)), GameEventsPriority.Highest));
	}

	#endregion

	public ProgressData GetProgress()
	{
		return StorageController.Instance.Progress;
	}

	/// <summary>
	/// Does nothing when the quest is unknown or already complete.
	/// </summary>
	public void GoToProgress(String questToGo, bool includeEventQuests)
	{
		Quest quest = QuestSystem.Instance.GetQuestByName(questToGo);
		if (quest != null && quest.Status != Quest.State.Complete)
		{
			PlayQuests(questToGo, includeEventQuests);
		}
	}

	/// <summary>
	/// Debug mode is switched off and the pass-through flag set while quests are forced. Incomplete
	/// quests are started in collection order up to and including the target: all non-event quests,
	/// or, for event quests, those in every pack containing the target. All stages are then passed,
	/// the flags restored and progress saved.
	/// </summary>
	private void PlayQuests(string questID, bool isEventQuests)
	{
		bool currentSetting = ResourceManager.GetGeneralSettings().DebugMode;
		ResourceManager.GetGeneralSettings().DebugMode = false;
		isQuestsPassImmediately = true;
		if (!isEventQuests)
		{
			foreach (Quest quest in QuestSystem.Instance.AllQuests.Values)
			{
				if (!quest.EventsQuest && quest.Status != Quest.State.Complete)
				{
					quest.Start(true, false);
				}
				if (quest.Id.Equals(questID))
				{
					break;
				}
			}
		}
		else
		{
			foreach (EventPack pack in QuestSystem.Instance.EventPacks.Values)
			{
				if (pack.EventPackQuests.ContainsKey(questID))
				{
					foreach (Quest quest in pack.EventPackQuests.Values)
					{
						if (quest.EventsQuest && quest.Status != Quest.State.Complete)
						{
							quest.Start(true, false);
						}
						if (quest.Id.Equals(questID))
						{
							break;
						}
					}
				}
			}
		}
		ActionManager.Instance.PassAllStagesImmediately();
		ResourceManager.GetGeneralSettings().DebugMode = currentSetting;
		isQuestsPassImmediately = false;
		StorageController.Instance.SaveAll(false);
	}

    /// <summary>
    /// Only in the garden: offers the daily bonus and activates the popup queue.
    /// </summary>
    public void SceneLoadingFinished()
    {
	    if ("GardenScene".Equals(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name))
	    {
            DailyBonus.TryShowDailyBonusWindow();
            GardenSceneGameEventsQueue.IsActive = true;
        }
    }

	public void SceneLoadingFinishedAnim()
	{
		if ("GardenScene".Equals(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name))
		{
			QuestSystem.Instance.TryRunZeroQuests();
		}
	}

    /// <summary>
    /// Completes the parent quest if one is given, then refreshes shop statuses, respawns animals
    /// and shows any garden FUE.
    /// </summary>
    public void QuestCompleted(Quest parentQuest)
    {
        if (parentQuest != null)
		{
			parentQuest.OnQuestCompleted();
		}
		if (MyShop != null)
		{
			MyShop.UpdateShopElementsStatus(MagicBox.GetAllShopElementsDict());
		}
		AnimalsController.Instance.SpamAnimals(true);
		if (FUE != null)
		{
			FUE.ShowGardenSceneFUE();
		}
    }

	/// <summary>
	/// Returns 1 with no levels. An uncompleted saved level is returned again. A completed one
	/// clears the flag and is removed from the candidates when more than one remains. Example: [3,
	/// 5, 8] with 5 completed picks from [3, 8]. The pick is saved before it is returned.
	/// </summary>
	private int GetRandomM3Level(M3TournamentSettings settings)
    {
        var levels = settings.GetAllLevels().ToList();
        if (levels == null || levels.Count < 1)
            return 1;

        if (StorageController.Instance.Progress.InfM3Level > 0)
        {
            if (!StorageController.Instance.Progress.InfM3LevelCompleted)
                return StorageController.Instance.Progress.InfM3Level;

            StorageController.Instance.Progress.InfM3LevelCompleted = false;
            if (levels.Count > 1)
                levels.Remove(StorageController.Instance.Progress.InfM3Level);
        }
        int levelIndex = UnityEngine.Random.Range(0, levels.Count);
        StorageController.Instance.Progress.InfM3Level = levels[levelIndex];
        return levels[levelIndex];
    }

    public int GetRandomM3Level()
    {
        // Loads the tournament level list from the asset bundle and returns 1 when it is not
        // found.
        M3TournamentSettings settings = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<M3TournamentSettings>("settings", "M3TournamentsLevels", true);
        if (settings == null)
            return 1;

        return GetRandomM3Level(settings);
    }
}
