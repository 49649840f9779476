/*
 * Drives the main island HUD: it turns broadcast UI events into refreshes of the counters for
 * lives, coins, frendies, stars and the puzzle level, the button visibility, and the tournament
 * icon. CreateWindow, ProgressLoaded and OnApplicationFocus call the same Update methods that
 * single events call. Button handlers open child windows through UIMainController and hide the top
 * and bottom panels; the panels come back through popup callbacks, OnChildWindowStateChanged or
 * ShowHUD. IsCutSceneOpen is shared state that stops child-window closing from bringing the HUD
 * back during a cutscene. The tournament icon runs from a chain: GetFirstEndingTournament, then
 * GetFirstEndingTournamentType, then RefreshTournamentIcon, then a per-tick UpdateTournamentTimer.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using Match3Engine;
using System;
using TMPro;
using UnityEngine;

public class UIGameWindow : UIBaseWindow, ILocalize
{
    public delegate void ProgressAnimationsCallBack();

    public static int LastMoneyChange;

    public static int LastKeysChange;

    /// <summary>
    /// Backing field for OnAnimationsCompleted, shared by every instance; AnimationsCompleted
    /// empties it after each call, so each handler runs at most once per subscription.
    /// </summary>
    private static UIGameWindow.ProgressAnimationsCallBack animationsCompletedCallback;

    public TMP_Text heartsCountTextElement;

    public TMP_Text heartsTimerTextElement;

    public TextMeshProUGUI coinsCountTextElement;

    public TextMeshProUGUI starsCounterTextElement;

    public TextMeshProUGUI frendiesCounterTextElement;

    public TMP_Text levelMatch3TextElement;

    public GameObject m3InfinityIcon;

    /// <summary>
    /// Ticks the hearts timer text. UpdateHeartsCount restarts it with a different callback
    /// depending on the hearts state, or stops it.
    /// </summary>
    public UIUpdater timerUpdater;

    public UIDialogueBubble dialogueBubble;

    public UIElementBaseAnimation journalButtonAnimation;

    public UIElementBaseAnimation match3LevelButtonAnimation;

    public UIElementBaseAnimation topElementsAnimation;

    public UIBlackoutScreen blackoutScreen;

    public UINotificationsPanel notificationsPanel;

    public UIBuildingIconsContainer iconsContainer;

    public UICharacterIconsContainer characterIconsContainer;

    public UIPlantationIconsContainer plantationIconsContainer;

    public UIQuestNotification questNotification;

    public RewardAnimController RewardAnimation;

    [SerializeField]
    private GameObject _gpButton;

    [SerializeField]
    private GameObject _fueJournalButton;

    [SerializeField]
    private GameObject _fueMatch3Button;

    [SerializeField]
    private GameObject _magicBoxButton;

    [SerializeField]
    private GameObject _watchAdElement;

    [SerializeField]
    private UIAdsElement _watchAdElementWithTimer;

    [SerializeField]
    private GameObject _timerImg;

    [SerializeField]
    private GameObject _heartPlusImg;

    [SerializeField]
    private UINotification[] _uiNotificationElements;

    [SerializeField]
    private GameObject _goSecretBank;

    [SerializeField]
    private GameObject _goPNReward;

    [Header("M3Tournaments")]
    [SerializeField]
    private GameObject _tournamentB;

    [SerializeField]
    private GameObject _tournamentAll;

    [SerializeField]
    private GameObject _tournamentSpecial;

    /// <summary>
    /// Indexed by the numeric tournament type value: RefreshTournamentIcon activates only the entry
    /// whose index equals that value, so the array order must follow the type values.
    /// </summary>
    [SerializeField]
    private GameObject[] _tournamentSpecialSet;

    /// <summary>
    /// Ticks the countdown of the tournament that ends first; UpdateTournamentTimer stops it once
    /// the countdown reaches zero.
    /// </summary>
    [SerializeField]
    private UIUpdater _tournamentTimer;

    [SerializeField]
    private GameObject _tournamentNoConnection;

    public Transform StarAnimationEndPoint;

    public GameObject MagicBoxButton
    {
        get
        {
            return _magicBoxButton;
        }
    }

    public GameObject GoSecretBank
    {
        get
        {
            return _goSecretBank;
        }
    }

    /// <summary>
    /// Set by OpenCutScene and cleared by HideCutScene; OnChildWindowStateChanged reads it so that
    /// closing a bank, magic box or rating window does not reveal the HUD during a cutscene.
    /// </summary>
    public bool IsCutSceneOpen
    {
        get;
        set;
    }

    /// <summary>
    /// Lock-free subscription: each accessor reads the field, builds the combined or reduced
    /// delegate, and swaps it in only if the field still holds the value it read. If another thread
    /// changed the field in between, CompareExchange returns the newer value and the loop retries,
    /// so no concurrent subscription is lost.
    /// </summary>
    public static event UIGameWindow.ProgressAnimationsCallBack OnAnimationsCompleted
    {
        add
        {
            UIGameWindow.ProgressAnimationsCallBack a = UIGameWindow.animationsCompletedCallback;
            UIGameWindow.ProgressAnimationsCallBack progressAnimationsCallBack;
            do
            {
                progressAnimationsCallBack = a;
                a = System.Threading.Interlocked.CompareExchange<UIGameWindow.ProgressAnimationsCallBack>(ref UIGameWindow.animationsCompletedCallback, (ProgressAnimationsCallBack)Delegate.Combine(progressAnimationsCallBack, value), a);
            }
            while ((object)a != (object)progressAnimationsCallBack);
        }
        remove
        {
            UIGameWindow.ProgressAnimationsCallBack a = UIGameWindow.animationsCompletedCallback;
            UIGameWindow.ProgressAnimationsCallBack progressAnimationsCallBack;
            do
            {
                progressAnimationsCallBack = a;
                a = System.Threading.Interlocked.CompareExchange<UIGameWindow.ProgressAnimationsCallBack>(ref UIGameWindow.animationsCompletedCallback, (ProgressAnimationsCallBack)Delegate.Remove(progressAnimationsCallBack, value), a);
            }
            while ((object)a != (object)progressAnimationsCallBack);
        }
    }

    /// <summary>
    /// Fills every HUD element at once, but only when storage is loaded. Otherwise the counters
    /// stay as they are until a ProgressLoaded event calls UpdateElements.
    /// </summary>
    protected override void CreateWindow()
    {
        base.CreateWindow();
        if (MonoSingleton<StorageController>.HasInstance && MonoSingleton<StorageController>.Instance.isReady)
        {
            this.UpdateElements();
        }
    }

    public override void TryCloseWindowByEscapeButton()
    {
        UIMainController.Instance.ShowQuitGameWindow();
    }

    /// <summary>
    /// The `as` casts assume each event type arrives with its matching args subclass.
    /// MessagesCounterUpdated needs UIEventsMessagesArgs, and FrendiesUpdated and CoinsUpdated need
    /// UIEventsValueChangedArgs. Any other args type yields null at the dereference. Event types
    /// not listed are ignored.
    /// </summary>
    public override void ReceiveUIEvents(UIEventsArgs args)
    {
        UIEventType eventType = args.eventType;
        switch (eventType)
        {
            case UIEventType.AdsUpdated:
                this.UpdateAdElements();
                break;
            case UIEventType.ChallengeUpdated:
                MonoSingleton<GameController>.Instance.DailyChallenges.UpdateChallangesInfo();
                break;
            case UIEventType.MessagesCounterUpdated:
                {
                    UIEventsMessagesArgs messagesArgs = args as UIEventsMessagesArgs;
                    this.notificationsPanel.UpdateHeartsNotifications(messagesArgs.count);
                    break;
                }
            case UIEventType.GameEventStarted:
            case UIEventType.GameEventCompleted:
                this.UpdateFUEElements();
                break;
            case UIEventType.MailAdded:
                this.notificationsPanel.OnMailAdded();
                break;
            case UIEventType.MailRemoved:
                this.notificationsPanel.OnMailRemoved(args as UIEventsMailsArgs);
                break;
            case UIEventType.MagicBoxUpdated:
                this.UpdateMagicBoxButtonState();
                break;
            case UIEventType.UINotificationsUpdated:
                this.UpdateUINotifications();
                break;
            case UIEventType.FrendiesUpdated:
                this.UpdateFrendiesCount((args as UIEventsValueChangedArgs).NewValue);
                break;
            case UIEventType.CoinsUpdated:
                this.UpdateCoinsCount((args as UIEventsValueChangedArgs).NewValue);
                break;
            case UIEventType.HeartsUpdated:
                this.UpdateHeartsCount();
                break;
            case UIEventType.StarsUpdated:
                this.UpdateStarsCount();
                break;
            case UIEventType.ProgressLoaded:
                this.OnProgressLoaded(new GameEventArgs());
                break;
            case UIEventType.RouletteUpdated:
                this.UpdateSecretBank();
                break;
            case UIEventType.PNRewardUpdated:
                this.UpdatePNRewardButton();
                break;
            case UIEventType.Match3LevelUpdated:
                this.UpdateLevelMatch3();
                break;
            // A tournament change can alter both eligibility (the button) and which tournament
            // ends first (the icon). A connection change only affects the icon.
            case UIEventType.TournamentUpdated:
                this.UpdateTournamentState();
                this.RefreshTournamentIcon();
                break;
            case UIEventType.ConnectionStatusChanged:
                this.RefreshTournamentIcon();
                break;
            case UIEventType.UpdateFrendiesIcon:
                this.UpdateFrendiesItemUI();
                break;
        }
    }

    /// <summary>
    /// FUE arrows are reevaluated on every child window change, because ShowFUETutorialArrows hides
    /// them while any child window is open. Only the bank popup is matched by object name; the
    /// magic box and rating windows are matched by nameId.
    /// </summary>
    public override void OnChildWindowStateChanged(UIBaseWindow w)
    {
        this.UpdateFUEElements();
        if ("BankPopup".Equals(w.name) || "MagicBox".Equals(w.nameId) || "TournamentRating".Equals(w.nameId))
        {
            if (w.IsWindowVisible())
            {
                this.HideBottomElements();
                this.HideTopElements();
            }
            else if (!this.IsCutSceneOpen)
            {
                this.ShowBottomElements();
                this.ShowTopElements();
            }
        }
    }

    /// <summary>
    /// A heart count at or above the maxHearts setting opens the informational LivesPopup. Below
    /// it, the GetMoreLives window opens, for example at 3 of 5 hearts.
    /// </summary>
    public void OnHeartsButtonClick()
    {
        if (MonoSingleton<GameController>.Instance.GetHearts() >= ResourceManager.GetGameSettings().maxHearts)
        {
            UILivesPopup window = UIMainController.Instance.GetWindow<UILivesPopup>("LivesPopup");
            window.OpenPopup(delegate (PopupCallbackParameters x)
            {
            });
        }
        else
        {
            UIMoreLivesPopUp window2 = UIMainController.Instance.GetWindow<UIMoreLivesPopUp>("GetMoreLives");
            window2.OpenWindow();
        }
    }

    /// <summary>
    /// Both coin entry points open the same bank popup. This one also switches to the offers tab,
    /// and each passes its own source label to SetSource.
    /// </summary>
    public void OnCoinsButtonClick()
    {
        UIBankPopup window = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
        window.OpenPopup(delegate (PopupCallbackParameters x)
        {
        });
        window.OnOffersTabClick();
        window.SetSource("Default", "CoinsButton");
    }

    public void OnSecretChestButtonClick()
    {
        UIBankPopup window = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
        window.OpenPopup(delegate (PopupCallbackParameters x)
        {
        });
        window.SetSource("Default", "SecretChest");
    }

    /// <summary>
    /// TokenIsEmpty and RewardNotFound do nothing visible. ConnectionError opens the
    /// lost-connection popup. Every other result counts as success and shows the rewards that
    /// TryReceiveReward filled in.
    /// </summary>
    public void OnPNButtonClick()
    {
        RewardsList rewardsList;
        PNGetRewardResult result = MonoSingleton<GameController>.Instance.PN.TryReceiveReward(out rewardsList);
        if (result == PNGetRewardResult.TokenIsEmpty)
        {
            return;
        }
        if (result == PNGetRewardResult.ConnectionError)
        {
            UILostConnectionPopup window = UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection");
            window.OpenPopupActionRequireNetwork(delegate (PopupCallbackParameters x)
            {
            });
            return;
        }
        else
        {
            if (result == PNGetRewardResult.RewardNotFound)
            {
                return;
            }
            UIPNRewardPopup window2 = UIMainController.Instance.GetWindow<UIPNRewardPopup>("PNReward");
            window2.SetData(rewardsList);
            window2.OpenWindow();
            return;
        }
    }

    public void OnStarsButtonClick()
    {
        this.OnStartMatch3ButtonClick();
    }

    public void OnSettingsButtonClick()
    {
        this.SwitchChildWindow("Settings");
        this.HideBottomElements();
    }

    /// <summary>
    /// Opens the achievements UI when the social platform is already signed in. Otherwise it only
    /// starts authentication, so the user has to tap again after signing in.
    /// </summary>
    public void OnGpButtonClick()
    {
        if (SocialServices.SocialServicesPlatform.IsAuthenticated())
        {
            Social.Active.ShowAchievementsUI();
            return;
        }
        SocialServices.SocialServicesPlatform.Authenticate(true);
    }

    public void OnInviteFriendsButtonClick()
    {
        MonoSingleton<SocialController>.Instance.FriendsPlatform.TryOpenInviteFriends(InvitationType.MainScene);
    }

    public void OnFrendiesButtonClick()
    {
        MonoSingleton<SocialController>.Instance.FriendsPlatform.TryOpenFrendiesPopUp();
    }

    /// <summary>
    /// Branches are checked in priority order: the tournament intro first, then a one-time
    /// level-restriction popup, then infinity mode once that popup has been seen, and otherwise the
    /// normal level task window. Clicks during a running cutscene action are ignored.
    /// </summary>
    public void OnStartMatch3ButtonClick()
    {
        if (MonoSingleton<Assets.Scripts.Cutscene.ActionManager>.Instance.IsRunning)
        {
            return;
        }
        // Shows the tournament intro when the user qualifies for tournaments and the progress FUE
        // flags pass CheckFUEFlags against None and TournamentLevelCompleted. Closing the popup
        // restores the HUD.
        if (MonoSingleton<GameController>.Instance.IsUserReadyForTournaments() && FueUtils.CheckFUEFlags<ProgressData.FUEFlags>(MonoSingleton<StorageController>.Instance.Progress.FUE, ProgressData.FUEFlags.None, ProgressData.FUEFlags.TournamentLevelCompleted))
        {
            UIPopupWindow window = UIMainController.Instance.GetWindow<UIPopupWindow>("TournamentStart1");
            window.OpenPopup(delegate (PopupCallbackParameters x)
            {
                this.ShowBottomElements();
                this.ShowTopElements();
            });
        }
        else if (MonoSingleton<GameController>.Instance.GetMatch3Level() > ResourceManager.GetGameSettings().playableLevelsLimit && !MonoSingleton<GameController>.Instance.IsRestrictedPopUpShownOneTime)
        {
            MonoSingleton<GameController>.Instance.IsRestrictedPopUpShownOneTime = true;
            this.UpdateLevelMatch3();
            UIGameInfoWindow window2 = UIMainController.Instance.GetWindow<UIGameInfoWindow>("GameInfo");
            window2.SetData("Levels_restriction_popup2", true);
            window2.OpenPopup(delegate (PopupCallbackParameters x)
            {
                this.ShowBottomElements();
                this.ShowTopElements();
            });
        }
        else if (MonoSingleton<GameController>.Instance.IsRestrictedPopUpShownOneTime)
        {
            // Infinity mode starts with an empty level list and index 0 and loads the puzzle scene
            // directly, without a popup.
            LevelLoadController.SetLevelSequence(Match3Engine.LevelSequenceMod.InfinityMode, new int[0], 0, null);
            MonoSingleton<SceneLoader>.Instance.TryStartMatch3();
        }
        else
        {
            LevelLoadController.SetLevelSequence(Match3Engine.LevelSequenceMod.None, new int[0], 0, null);
            UIBaseWindow window3 = UIMainController.Instance.GetWindow("TasksForLevelAdvanced");
            window3.OpenWindow();
        }
        // Reached on every branch that does not return early, including when the puzzle scene
        // starts to load. The popup callbacks above re-show the panels.
        this.HideBottomElements();
        this.HideTopElements();
    }

    /// <summary>
    /// An empty window name passed to SwitchChildWindow serves as the default with no child panel,
    /// and both HUD panels come back.
    /// </summary>
    public void ShowDefaultPanel()
    {
        this.SwitchChildWindow(string.Empty);
        this.ShowHUD();
    }

    /// <summary>
    /// Besides hiding both panels, it hides the character and plantation icons and pauses the
    /// passers system. The flag is set last, so OnChildWindowStateChanged calls made while the
    /// dialogue window opens still see the old value.
    /// </summary>
    public void OpenCutScene()
    {
        UICharacterDialogueWindow window = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
        window.OpenCutScene();
        this.HideBottomElements();
        this.HideTopElements();
        this.ShowHideIcons(false);
        this.TurnOffSystems(true);
        this.IsCutSceneOpen = true;
    }

    /// <summary>
    /// Restores icons and the passers system and clears the flag, but leaves the HUD panels hidden;
    /// ShowHUD or ShowDefaultPanel brings them back.
    /// </summary>
    public void HideCutScene()
    {
        this.ShowHideIcons(true);
        this.TurnOffSystems(false);
        this.IsCutSceneOpen = false;
    }

    /// <summary>
    /// Wraps the caller's callback so the default panel, and with it the full HUD, is restored
    /// after the caller's code runs. Only the bottom panel is hidden while customizing.
    /// </summary>
    public void OpenCustomizeBuildingWindow(Building building, Action<PopupCallbackParameters> callback, bool freeCustomization = false, string questId = null)
    {
        UICustomizeBuildingWindow window = UIMainController.Instance.GetWindow<UICustomizeBuildingWindow>("CustomizeBuilding");
        window.OpenCustomizeBuildingWindow(building, delegate (PopupCallbackParameters x)
        {
            callback(x);
            this.ShowDefaultPanel();
        }, freeCustomization, questId);
        this.HideBottomElements();
    }

    /// <summary>
    /// This guarded path ignores the call while a cutscene action runs and opens the quests tab.
    /// ForceOpenJournal skips both the guard and the tab switch.
    /// </summary>
    public void OpenJournal()
    {
        if (MonoSingleton<Assets.Scripts.Cutscene.ActionManager>.Instance.IsRunning)
        {
            return;
        }
        this.HideBottomElements();
        this.HideTopElements();
        UIQuestJournalWindow window = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
        window.OpenWindow();
        window.OpenQuestsTab(true);
    }

    public void ForceOpenJournal()
    {
        this.HideBottomElements();
        this.HideTopElements();
        UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal").OpenWindow();
    }

    /// <summary>
    /// Skips the running-cutscene guard that OpenMagicBox applies. Both magic box openers hide only
    /// the bottom panel, so the top counters stay visible.
    /// </summary>
    public void ForceOpenMagicBox()
    {
        this.HideBottomElements();
        UIMainController.Instance.GetWindow<UIMagicBoxWindow>("MagicBox").OpenWindow();
    }

    public void OpenMagicBox()
    {
        if (MonoSingleton<Assets.Scripts.Cutscene.ActionManager>.Instance.IsRunning)
        {
            return;
        }
        this.HideBottomElements();
        UIMainController.Instance.GetWindow<UIMagicBoxWindow>("MagicBox").OpenWindow();
    }

    /// <summary>
    /// Only the hearts display holds localized text, the "hearts full" label; the other counters
    /// are plain numbers.
    /// </summary>
    public void OnLanguageSwitch()
    {
        this.UpdateHeartsCount();
    }

    public void ShowHUD()
    {
        this.ShowBottomElements();
        this.ShowTopElements();
    }

    public void HideHUD()
    {
        this.HideBottomElements();
        this.HideTopElements();
    }

    /// <summary>
    /// Skipped while the HUD window is hidden, so arrows are not enabled behind another screen.
    /// </summary>
    public void UpdateFUEElements()
    {
        if (this.IsWindowVisible())
        {
            ShowFUETutorialArrows();
        }
    }

    /// <summary>
    /// The tournament controller decides what the tap does; this window only forwards it.
    /// </summary>
    public void OpenTournamentRating()
    {
        MonoSingleton<GameController>.Instance.M3Tournaments.OnTournamentAction();
    }

    /// <summary>
    /// The tournament button shows only when the user qualifies and the tournament controller
    /// exists.
    /// </summary>
    private void UpdateTournamentState()
    {
        bool showTournament = MonoSingleton<GameController>.Instance.IsUserReadyForTournaments() && MonoSingleton<GameController>.Instance.M3Tournaments != null;
        this._tournamentB.SetActive(showTournament);
    }

    /// <summary>
    /// Returns the numeric type of the tournament that ends first, or -1 when the controllers are
    /// missing, there is no tournament, or the remaining time in whole hours exceeds
    /// hourToShowIcon. For example, 2 h 30 min left gives 2 hours, which passes a setting of 3, and
    /// the type value is returned.
    /// </summary>
    private int GetFirstEndingTournamentType()
    {
        if (!MonoSingleton<GameController>.HasInstance || MonoSingleton<GameController>.Instance.M3Tournaments == null)
        {
            return -1;
        }
        M3Tournament firstEndingTournament = this.GetFirstEndingTournament();
        if (firstEndingTournament != null)
        {
            TimeSpan timeSpan = new TimeSpan(0, 0, firstEndingTournament.EndTournamentTime - GameServer.Instance.GetServerTime().value);
            if ((int)timeSpan.TotalHours <= ResourceManager.GetTournamentSettings().hourToShowIcon)
            {
                return (int)firstEndingTournament.Type;
            }
        }
        return -1;
    }

    /// <summary>
    /// Picks the tournament with the smallest EndTournamentTime among Day, Week and Month, skipping
    /// nulls; earliestEndTime equal to 0 means no candidate yet. Because the comparison is &gt;=, a tie goes to
    /// the later entry: if Day ends at 5000 and Week and Month both end at 3000, Month is returned.
    /// Callers must make sure M3Tournaments is non-null first.
    /// </summary>
    private M3Tournament GetFirstEndingTournament()
    {
        int earliestEndTime = 0;
        M3Tournament result = null;
        M3Tournament[] tournaments = new M3Tournament[]
        {
            MonoSingleton<GameController>.Instance.M3Tournaments.GetTournamentByType(M3Tournaments.M3TournamentType.Day),
            MonoSingleton<GameController>.Instance.M3Tournaments.GetTournamentByType(M3Tournaments.M3TournamentType.Week),
            MonoSingleton<GameController>.Instance.M3Tournaments.GetTournamentByType(M3Tournaments.M3TournamentType.Month)
        };
        for (int i = 0; i < tournaments.Length; i++)
        {
            M3Tournament tr = tournaments[i];
            if (tr != null)
            {
                if (earliestEndTime == 0)
                {
                    earliestEndTime = tr.EndTournamentTime;
                    result = tr;
                }
                else if (earliestEndTime >= tr.EndTournamentTime)
                {
                    earliestEndTime = tr.EndTournamentTime;
                    result = tr;
                }
            }
        }
        return result;
    }

    private void RefreshTournamentIcon()
    {
        this.RefreshTournamentIcon(this.GetFirstEndingTournamentType());
    }

    /// <summary>
    /// Offline mode always wins: it shows the no-connection icon and hides both tournament icons,
    /// whatever tourId is. A negative tourId shows the general icon. A valid tourId shows the
    /// special icon with the matching art and a countdown.
    /// </summary>
    private void RefreshTournamentIcon(int tourId)
    {
        if (!GameServer.Instance.IsOnline())
        {
            this._tournamentNoConnection.SetActive(true);
            this._tournamentSpecial.SetActive(false);
            this._tournamentAll.SetActive(false);
            return;
        }
        this._tournamentNoConnection.SetActive(false);
        if (tourId < 0)
        {
            this._tournamentSpecial.SetActive(false);
            this._tournamentAll.SetActive(true);
            return;
        }
        this._tournamentAll.SetActive(false);
        this._tournamentSpecial.SetActive(true);
        for (int i = 0; i < this._tournamentSpecialSet.Length; i++)
        {
            this._tournamentSpecialSet[i].SetActive(i == tourId);
        }
        // The int is cast back to the tournament type; a lookup that returns null hides the timer
        // and leaves the special icon up without a countdown.
        M3Tournament tour = MonoSingleton<GameController>.Instance.M3Tournaments.GetTournamentByType((M3Tournaments.M3TournamentType)tourId);
        if (tour != null)
        {
            // The text element is looked up once here and captured together with the tournament,
            // so each tick only computes the remaining seconds.
            TextMeshProUGUI timerTextElement = this._tournamentTimer.GetComponentInChildren<TextMeshProUGUI>();
            this._tournamentTimer.StartUpdater(delegate
            {
                this.UpdateTournamentTimer(timerTextElement, tour.EndTournamentTime);
            });
            this._tournamentTimer.gameObject.SetActive(true);
            return;
        }
        this._tournamentTimer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Remaining seconds are recomputed from server time on each tick. At 0 or below, for example
    /// an end of 1000 with server time 1000, the updater stops and the display falls back to the
    /// general icon.
    /// </summary>
    private void UpdateTournamentTimer(TextMeshProUGUI timerT, int endTournamentTime)
    {
        int secondsLeft = endTournamentTime - GameServer.Instance.GetServerTime().value;
        timerT.text = TextUtils.SecondsToText(secondsLeft);
        if (secondsLeft < 1)
        {
            this._tournamentTimer.StopUpdater();
            this._tournamentSpecial.SetActive(false);
            this._tournamentAll.SetActive(true);
        }
    }

    /// <summary>
    /// Full refresh used on window creation and after progress loads; it assumes GameController and
    /// its subsystems already exist.
    /// </summary>
    private void UpdateElements()
    {
        this.UpdateHeartsCount();
        this.UpdateCoinsCount();
        this.UpdateFrendiesCount();
        this.UpdateStarsCount();
        this.UpdateLevelMatch3();
        this.UpdateMagicBoxButtonState();
        this.UpdateAdElements();
        this.UpdateUINotifications();
        this.UpdateSecretBank();
        this.UpdatePNRewardButton();
        this.UpdateTournamentState();
        this.RefreshTournamentIcon();
    }

    /// <summary>
    /// The secret bank button stays hidden when the roulette object is null or disabled.
    /// </summary>
    private void UpdateSecretBank()
    {
        this._goSecretBank.SetActive( MonoSingleton<GameController>.Instance.Roulette != null && MonoSingleton<GameController>.Instance.Roulette.IsRouletteEnabled() );
    }

    private void UpdatePNRewardButton()
    {
        this._goPNReward.SetActive(MonoSingleton<GameController>.Instance.PN != null && MonoSingleton<GameController>.Instance.PN.IsPNReward());
    }

    /// <summary>
    /// Once the restriction popup has been shown, the level number is replaced by the infinity icon
    /// for good, matching the infinity-mode launch in OnStartMatch3ButtonClick.
    /// </summary>
    private void UpdateLevelMatch3()
    {
        if (!MonoSingleton<GameController>.Instance.IsRestrictedPopUpShownOneTime)
        {
            m3InfinityIcon.SetActive(false);
            levelMatch3TextElement.text = (MonoSingleton<GameController>.Instance.GetMatch3Level()).ToString();
        }
        else
        {
            m3InfinityIcon.SetActive(true);
            levelMatch3TextElement.text = string.Empty;
        }
    }

    /// <summary>
    /// Two display modes exist. When CanSubstractHeart is true, the count appears with either a
    /// recovery countdown or the "hearts full" label, plus the plus image. When it is false, the
    /// count is blank and the timer image shows a countdown from GetTimeLeftNotLoseHearts.
    /// StartUpdater replaces the tick callback on each call, so repeated refreshes switch modes in
    /// place.
    /// </summary>
    public void UpdateHeartsCount()
    {
        GameController instance = MonoSingleton<GameController>.Instance;
        // Runs only after storage is ready, which keeps the heart values from being read before
        // progress is loaded. GameController is fetched before this check but is not used until
        // after it.
        if (!MonoSingleton<StorageController>.HasInstance || !MonoSingleton<StorageController>.Instance.isReady)
        {
            return;
        }
        bool canSubtractHeart = instance.CanSubstractHeart();
        if (canSubtractHeart)
        {
                heartsCountTextElement.text = instance.GetHearts().ToString();
            if (!instance.IsHeartsLimitReached())
            {
                this.timerUpdater.StartUpdater(delegate
                {
                    this.heartsTimerTextElement.text = this.GetHeartRecoveryTimeLeftString();
                });
            }
            else
            {
                // Stopping the updater keeps the recovery callback from overwriting the "hearts
                // full" label on the next tick.
                this.timerUpdater.StopUpdater();
                this.heartsTimerTextElement.text = Language.Get("HUD.HeartsFull", "Common");
            }
        }
        else
        {
            this.heartsCountTextElement.text = string.Empty;
            this.timerUpdater.StartUpdater(delegate
            {
                this.heartsTimerTextElement.text = this.GetTimeLeftNotLoseHeartsString();
            });
        }
        this._heartPlusImg.SetActive(canSubtractHeart);
        this._timerImg.SetActive(!canSubtractHeart);
    }

    private void UpdateUINotifications()
    {
        for (int i = 0; i < this._uiNotificationElements.Length; i++)
        {
            this._uiNotificationElements[i].UpdateGameObject();
        }
    }

    /// <summary>
    /// Formats as mm:ss from the minute and second components; for example, 125 seconds gives
    /// "02:05".
    /// </summary>
    private string GetHeartRecoveryTimeLeftString()
    {
        TimeSpan timeSpan = new TimeSpan(0, 0, MonoSingleton<GameController>.Instance.GetHeartRecoveryTimeLeft());
        return string.Format("{0:00}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);
    }

    /// <summary>
    /// Adds an hours field only when the Hours component is positive: 3725 seconds gives "1:02:05",
    /// and 125 seconds gives "02:05".
    /// </summary>
    private string GetTimeLeftNotLoseHeartsString()
    {
        TimeSpan timeSpan = new TimeSpan(0, 0, MonoSingleton<GameController>.Instance.GetTimeLeftNotLoseHearts());
        string result;
        if (timeSpan.Hours <= 0)
        {
            result = string.Format("{0:00}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);
        }
        else
        {
            result = string.Format("{0:0}:{1:00}:{2:00}", new object[]
            {
                timeSpan.Hours,
                timeSpan.Minutes,
                timeSpan.Seconds
            });
        }
        return result;
    }

    /// <summary>
    /// The parameterless overloads read the current value from GameController; event handlers pass
    /// the new value in directly.
    /// </summary>
    private void UpdateCoinsCount()
    {
        this.UpdateCoinsCount(MonoSingleton<GameController>.Instance.GetCoins());
    }

    private void UpdateCoinsCount(int amount)
    {
        coinsCountTextElement.text = amount.ToString();
    }

    private void UpdateFrendiesCount()
    {
        this.UpdateFrendiesCount(MonoSingleton<GameController>.Instance.GetFrendies());
    }

    private void UpdateFrendiesCount(int amount)
    {
        frendiesCounterTextElement.text = amount.ToString();
    }

    private void UpdateStarsCount()
    {
        starsCounterTextElement.text = MonoSingleton<GameController>.Instance.GetStars().ToString();
    }

    private void UpdateAdElements()
    {
        this._watchAdElementWithTimer.UpdateElement();
    }

    /// <summary>
    /// The frendies counter's parent object is visible only once the quest named by
    /// frendiesShowCondition is complete; a missing quest keeps it hidden.
    /// </summary>
    private void UpdateFrendiesItemUI()
    {
        Quest questByName = MonoSingleton<QuestSystem>.Instance.GetQuestByName(ResourceManager.GetGameSettings().frendiesShowCondition);
        this.frendiesCounterTextElement.transform.parent.gameObject.SetActive(questByName != null && questByName.Status == Quest.State.Complete);
    }

    private void UpdateMagicBoxButtonState()
    {
        this._magicBoxButton.SetActive(MonoSingleton<GameController>.Instance.MagicBox.IsShowMagixBoxButton());
    }

    public void ShowHideIcons(bool show)
    {
        this.characterIconsContainer.iconsRoot.gameObject.SetActive(show);
        this.plantationIconsContainer.iconsRoot.gameObject.SetActive(show);
    }

    /// <summary>
    /// Passes its argument straight to PauseSystem, so true pauses the passers system and false
    /// resumes it, despite the parameter's name.
    /// </summary>
    public void TurnOffSystems(bool show)
    {
        MonoSingleton<PassersController>.Instance.PauseSystem(show);
    }

    private void OnProgressLoaded(GameEventArgs args)
    {
        this.UpdateElements();
    }

    /// <summary>
    /// Hiding the bottom panel also disables the notifications panel and both FUE arrows, so they
    /// cannot float over child windows.
    /// </summary>
    public void HideBottomElements()
    {
        this.journalButtonAnimation.HideElement(UIAnimationMode.Default);
        this.match3LevelButtonAnimation.HideElement(UIAnimationMode.Default);
        this.notificationsPanel.gameObject.SetActive(false);
        HideFUETutorialArrows();
    }

    public void ShowBottomElements()
    {
        this.journalButtonAnimation.ShowElement(UIAnimationMode.Default);
        this.match3LevelButtonAnimation.ShowElement(UIAnimationMode.Default);
        this.notificationsPanel.gameObject.SetActive(true);
        ShowFUETutorialArrows();
    }

    /// <summary>
    /// The match3 arrow (a keys hint) takes priority: the journal arrow shows only when the keys
    /// hint is not needed and a quest can be completed. Neither shows while a child window is open.
    /// Before the game starts, the call returns and leaves the arrows as they are.
    /// </summary>
    private void ShowFUETutorialArrows()
    {
        if (!MonoSingleton<GameController>.HasInstance || !MonoSingleton<GameController>.Instance.GameStarted)
        {
            return;
        }
        bool needKeysFUE = MonoSingleton<GameController>.Instance.FUE.ShouldShowNeedKeysFUE();
        bool childWindowOpened = IsAnyChildWindowOpened();
        this._fueMatch3Button.SetActive(needKeysFUE && !childWindowOpened);
        this._fueJournalButton.SetActive(!needKeysFUE && !childWindowOpened && MonoSingleton<GameController>.Instance.FUE.ShouldShowCompleteQuestFUE());
    }

    private void HideFUETutorialArrows()
    {
        this._fueJournalButton.SetActive(false);
        this._fueMatch3Button.SetActive(false);
    }

    /// <summary>
    /// The top panel also carries the social achievements button, which is toggled directly instead
    /// of being animated.
    /// </summary>
    private void HideTopElements()
    {
        this.topElementsAnimation.HideElement(UIAnimationMode.Default);
        this._gpButton.SetActive(false);
    }

    private void ShowTopElements()
    {
        this.topElementsAnimation.ShowElement(UIAnimationMode.Default);
        this._gpButton.SetActive(true);
    }

    /// <summary>
    /// Snapshots the delegate before invoking it, then clears the field, so subscribers are
    /// one-shot and must subscribe again for the next completion. A handler added during the
    /// invocation is also dropped by the clear.
    /// </summary>
    protected virtual void AnimationsCompleted()
    {
        UIGameWindow.ProgressAnimationsCallBack progressAnimationsCallBack = UIGameWindow.animationsCompletedCallback;
        if (progressAnimationsCallBack != null)
        {
            progressAnimationsCallBack();
        }
        UIGameWindow.animationsCompletedCallback = null;
    }

    /// <summary>
    /// Unity calls this when the app gains or loses focus. Only regaining focus after the game has
    /// started rechecks the infinity-hearts state and refreshes the hearts display, so the timers
    /// reflect time spent in the background.
    /// </summary>
    private void OnApplicationFocus(bool status)
    {
        if (!MonoSingleton<GameController>.Instance.GameStarted)
        {
            return;
        }
        if (status)
        {
            MonoSingleton<GameController>.Instance.CheckReliableInfinityHearts();
            this.UpdateHeartsCount();
        }
    }
}
