/*
 * Shows the journal window: on every open it releases input, refreshes the quest, story photo,
 * friends, historical photo and shop containers, and writes the match-3 level, coin and star
 * counts. While the window is open the game characters are disabled, and closing it turns them
 * back on and brings back the game HUD. Quest processing blocks input through a list of quest
 * group ids, and input is released only when that list is empty. Tutorial hints are recalculated
 * whenever the blocker or the quests tab changes. One static field carries the remaining-quest
 * count across opens, so a change in that count can be detected between opens.
 */
using Assets.Scripts.Quests;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIQuestJournalWindow : UIBaseWindow
{
    public UIQuestsContainer questsContainer;
    public TMP_Text DayNumberText;
    public UIStoryPhotosContainer storyPhotosContainer;
    public UIJournalFriendsContainer journalFriendsContainer;
    public UIHistoricalPhotosContainer historicalPhotosContainer;
    public UIShopContainer shopContainer;

    /// <summary>
    /// The day shown last time; when the current day differs, the old day's quest entries are
    /// cleared before the new ones are added.
    /// </summary>
    private Day _lastDay;
    public Toggle _journalStoryPhotoTab;
    public Toggle _journalQuestsTab;
    [SerializeField] private Toggle _journalHistoryPhotosTab;
    [SerializeField] private Toggle _journalFriendsTab;
    [SerializeField] private Toggle _shopTab;

    [SerializeField] GameObject _fueJournalQuestsButton;
    [SerializeField] GameObject _fueJournalQuestElement;

    [SerializeField] Button _m3Button;
    [SerializeField] TMP_Text _m3LevelsCount;
    [SerializeField] TMP_Text _coinsCount;
    [SerializeField] TMP_Text _keysCount;

    [SerializeField] UIAdsElement _adsElement;

    /// <summary>
    /// Group ids of the quests that are holding input blocked; each id is stored at most once.
    /// </summary>
    private List<string> _questBlockers = new List<string>();

    /// <summary>
    /// Static, so every instance and every open of the window shares it; zero means nothing has
    /// been recorded yet.
    /// </summary>
    private static int _prevQuestsDifference;

    public GameObject InputBlocker;

    protected override void CreateWindow()
    {
        base.CreateWindow();
        questsContainer.Init();
        storyPhotosContainer.Init();
        journalFriendsContainer.Init();
        historicalPhotosContainer.Init();
        shopContainer.Init();

        // The quests tab is the only tab with a listener, because only its state changes which
        // tutorial hint is shown.
        _journalQuestsTab.onValueChanged.AddListener(OnQuestsTabValueChanged);
    }

    public override void OpenWindow()
    {
        base.OpenWindow();

        // Clears any quest blockers left from an earlier session, so the window never opens
        // locked.
        UnlockInput();

        UpdateQuests();
        UpdateStoryPhotos();
        UpdateJournalFriends();
        UpdateHistoricalPhotos();
        UpdateShop();

        _m3LevelsCount.text = MonoSingleton<GameController>.Instance.GetMatch3Level().ToString();        
        _coinsCount.text = MonoSingleton<GameController>.Instance.GetCoins().ToString();
        _keysCount.text = MonoSingleton<GameController>.Instance.GetStars().ToString();
        
        // Turned back on in CloseWindow; the two calls have to stay paired.
        MonoSingleton<GameController>.Instance.Characters.DisableCharacters();

        UpdateFUEElements();
        UpdateAdElements();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();

        // The HUD is shown again only when a GameUI window exists and can be fetched.
        if (UIMainController.Instance.HasWindow("GameUI"))
        {
            UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");

            if (gameWindow != null)
            {
                gameWindow.ShowHUD();
            }
        }

        MonoSingleton<GameController>.Instance.Characters.EnableCharacters();
        questsContainer.DestroySpecialItems();
    }

    public override void OnChildWindowStateChanged(UIBaseWindow w)
    {
        base.OnChildWindowStateChanged(w);
        // When a child window changes state while this window is open, all blockers are dropped,
        // including those held by quests.
        if (CurrentState == UIBaseWindow.WindowState.Open)
        {
            UnlockInput();
        }
    }

    public void OnAdsButtonClick()
    {
        // The popup opens only when an ad unit is available for the journal location; otherwise
        // the click does nothing.
        if(MonoSingleton<GameController>.Instance.Ads.IsAdAvailable(AdLocation.Journal, out AdUnit ad))
        {
            UIMainController.Instance.GetWindow<UIRewardedVideoPopup>("RewardedVideo").OpenWindow(ad, AdLocation.Journal);
        }
    }
    
    public void OpenQuestsTab(bool open)
    {
        if (_journalQuestsTab != null)
        {
            // Every tab in the group is turned off first, so calling with false leaves no tab
            // selected.
            _journalQuestsTab.group.SetAllTogglesOff();
            _journalQuestsTab.isOn = open;
        }
    }

    public bool IsMyShopTabOpened { get { return _shopTab.isOn; } }
        public void OpenShopTab(bool open)
    {
        if (_shopTab != null)
        {
            _shopTab.group.SetAllTogglesOff();
            _shopTab.isOn = open;
            if (open)
            {
                // The event is tracked only when the shop tab is opened, not when it is closed.
                TrackOpenShopTab();
            }
        }
    }

    public void TrackOpenShopTab()
    {
        // The HasInstance check skips tracking when no analytics controller exists.
        if (MonoSingleton<AnalyticsController>.HasInstance)
        {
            MonoSingleton<AnalyticsController>.Instance.TrackOpenShopTab();
        }
    }

    public void OpenHistoryPhotosTab(bool open)
    {
        if (_journalHistoryPhotosTab != null)
        {
            _journalHistoryPhotosTab.group.SetAllTogglesOff();
            _journalHistoryPhotosTab.isOn = open;
        }
    }

    public void OpenJournalFriendsTab(bool open)
    {
        if (_journalFriendsTab != null)
        {
            _journalFriendsTab.group.SetAllTogglesOff();
            _journalFriendsTab.isOn = open;
        }
    }

    public void OpenStoryPhotoTab(bool open)
    {
        if (_journalStoryPhotoTab != null)
        {
            _journalStoryPhotoTab.group.SetAllTogglesOff();
            _journalStoryPhotoTab.isOn = open;
        }
    }

    public void UpdateFUEElements()
    {
        bool showFUE = MonoSingleton<GameController>.Instance.FUE.ShouldShowCompleteQuestFUE();
        // The hint on the tab button is hidden once the quests tab is on, and the hint on the
        // quest element is hidden while input is blocked.
        _fueJournalQuestsButton.SetActive(showFUE && !_journalQuestsTab.isOn);
        _fueJournalQuestElement.SetActive(showFUE && !InputBlocker.activeSelf);
    }

    public void HideFUEElements()
    {
        _fueJournalQuestsButton.SetActive(false);
        _fueJournalQuestElement.SetActive(false);
    }

    public void OnButtonMatch3Click()
    {
        UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        CloseWindow();
        gameWindow.OnStartMatch3ButtonClick(); 
    }

    public int GetAllEventPackQuestCount()
    {
        QuestSystem _questSystem = MonoSingleton<QuestSystem>.Instance;
        int Eventcount = _questSystem.GetUnlockedEventPackQuestsCount();
        return Eventcount;
    }

    public int GetAllCompletedEventPackQuestCount()
    {
        QuestSystem _questSystem = MonoSingleton<QuestSystem>.Instance;
        int Eventcount = _questSystem.GetUnlockedEventPackCompletedQuestsCount();
        return Eventcount;
    }

    public void UpdateQuests()
    {
        Day day = GetCurrentDay();

        if (_lastDay != day)
        {
            _lastDay = day;
            questsContainer.RemoveAllQuests();
        }

        DayNumberText.text = Language.Get($"Day.{_lastDay.Id}", "Quests");

        int eventCountFullQuest = GetAllCompletedEventPackQuestCount();
        // Remaining quests for the day plus the unlocked event pack. For example, a day with 10
        // quests, 4 done, and an event pack with 3 quests, 1 done, gives 10 + 3 - (4 + 1) = 8.
        int numQuestsNeeded = day.GetTotalQuestsCount() + GetAllEventPackQuestCount() - (day.GetCompletedQuestsCount() + eventCountFullQuest);
        // True when the remaining count differs from the count recorded on the previous refresh,
        // in either direction.
        bool newJournalItemAppearedToday = PreviosQuestCompleted(numQuestsNeeded);

        // Texts are refreshed first, then finished quests are removed, then newly available ones
        // are added, using the flag worked out above.
        questsContainer.UpdateAllTexts();
        questsContainer.RemoveCompletedQuests();
        questsContainer.AddAvalailableQuests(newJournalItemAppearedToday);
    }

    private void UpdateStoryPhotos()
    {
        storyPhotosContainer.UpdateContainer();
    }

    private void UpdateJournalFriends()
    {
        journalFriendsContainer.UpdateContainer();
    }
    private void UpdateHistoricalPhotos()
    {
        historicalPhotosContainer.UpdateContainer();
    }

    private void UpdateShop()
    {
        shopContainer.UpdateContainer();
    }

    public Day GetCurrentDay()
    {
        QuestSystem questsSystem = MonoSingleton<QuestSystem>.Instance;
        Chapter currentChapter = questsSystem.GetCurrentChapter();
        return currentChapter.GetCurrentDay();
    }

    /// <summary>
    /// The first call only records needQuests and returns false. With 8 stored, a call with 8
    /// returns false, and a call with 7 stores 7 and returns true. If the count reaches 0, the
    /// stored 0 makes the next call record a new starting value again.
    /// </summary>
    public bool PreviosQuestCompleted(int needQuests)
    {
        if (_prevQuestsDifference == 0)
        {
            _prevQuestsDifference = needQuests;
            return false;
        }

        if (_prevQuestsDifference == needQuests)
        {
            return false;
        }

        _prevQuestsDifference = needQuests;
        return true;
    }

    /// <summary>
    /// No id is recorded, so any later UnlockInputByQuest that leaves the list empty also releases
    /// this block.
    /// </summary>
    public void BlockInput()
    {
        InputBlocker.SetActive(true);
        UpdateFUEElements();
    }

    public void UnlockInput()
    {
        _questBlockers.Clear();

        InputBlocker.SetActive(false);
        UpdateFUEElements();
    }

    /// <summary>
    /// The overlay stays up until every group that blocked input has called UnlockInputByQuest.
    /// </summary>
    public void BlockInputByQuest(QuestGroup questGroup)
    {
        if (!_questBlockers.Contains(questGroup.GroupId))
        {
            _questBlockers.Add(questGroup.GroupId);
        }

        InputBlocker.SetActive(true);
        UpdateFUEElements();
    }

    public void UnlockInputByQuest(QuestGroup questGroup)
    {
        if (_questBlockers.Contains(questGroup.GroupId))
        {
            _questBlockers.Remove(questGroup.GroupId);
        }

        // This check runs even when the id was not in the list, so an unknown group on an empty
        // list still releases input.
        if (_questBlockers.Count == 0)
        {
            InputBlocker.SetActive(false);
            UpdateFUEElements();
        }
    }

    private void OnQuestsTabValueChanged(bool value)
    {
        // Hints are refreshed only after the game has started, which skips toggle changes made
        // during setup.
        if (MonoSingleton<GameController>.HasInstance && MonoSingleton<GameController>.Instance.GameStarted)
        {
            UpdateFUEElements();
        }
    }

    public override void OnWindowStateChanged()
    {
        base.OnWindowStateChanged();
        if (CurrentState == WindowState.Open)
        {
            // Runs each time the window reaches the opened state; the flag is passed as it stands.
            MonoSingleton<GameController>.Instance.FUE.TryShowFUEConditionsByName("dc_shop", true);
        }
    }

    public override void ReceiveUIEvents(UIEventsArgs args)
    {
        UIEventType argID = args.eventType;

        switch (argID)
        {
            // AdsUpdated is the only event handled; every other event type is ignored.
            case UIEventType.AdsUpdated:
                UpdateAdElements();
                break;
        }
    }

    private void UpdateAdElements()
    {
        _adsElement.UpdateElement();
    }
}
