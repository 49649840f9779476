/*
 * Coordinates rewarded video ads. It loads ad units through the configured settings source, asks
 * the IronSource provider whether a video is ready, picks a unit whose rules allow a location, and
 * handles the show, view and close steps. Loading repeats on game reset and level change until one
 * load succeeds. ShowAd records CurrentUnit and CurrentLocation; OnAdViewed and OnAdClosed later
 * read that state to grant the reward, show the popup and log counters. Results end with an
 * AdsUpdated notification so open windows can refresh.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using System;

public class AdsController : IGameUnit
{
    public IAdsProvider CurrentAdsProvider { get; private set; }

    public AdUnit CurrentUnit { get; private set; }
    public AdLocation CurrentLocation { get; private set; }
    public bool AdViewForLivesBeforeLevel { get; set; }

    private bool _unitsLoaded = false;
    private IAdsSettings _adsSettings = null;
    /// <summary>
    /// One args instance is reused for every AdsUpdated notification.
    /// </summary>
    private UIEventsArgs _cachedUIEventAtgs = new UIEventsArgs { eventType = UIEventType.AdsUpdated };
    /// <summary>
    /// Keyed by unit id and replaced as a whole on each successful load.
    /// </summary>
    private Dictionary<string, AdUnit> _units = new Dictionary<string, AdUnit>();

    public AdsController()
    {
        _adsSettings = ResourceManager.GetAdsSettings().GetIAdsSettings();
        CurrentAdsProvider = MonoSingleton<IronSourceAdsProvider>.CreateInstance(true);
    }

    /// <summary>
    /// A UI-level check separate from the unit rules. NoLives needs the no-lose timer expired and
    /// zero hearts, LostOneLife needs only the expired timer, and Journal needs a running quest
    /// system whose current chapter is not "training"; every other location always displays.
    /// </summary>
    public bool ShouldDisplay(AdLocation location)
    {
        switch (location)
        {
            case AdLocation.NoLives:
            {
                bool needWaitTime = (MonoSingleton<GameController>.Instance.GetTimeLeftNotLoseHearts() <= 0);
                bool isLifeNotZero = (MonoSingleton<GameController>.Instance.GetHearts() > 0);
                return needWaitTime && !isLifeNotZero;
            }
            case AdLocation.LostOneLife:
            {
                bool needWaitTime = (MonoSingleton<GameController>.Instance.GetTimeLeftNotLoseHearts() <= 0);
                return needWaitTime;
            }
            case AdLocation.Journal:
            {
                if (MonoSingleton<QuestSystem>.HasInstance == false)
                    return false;

                QuestSystem s = MonoSingleton<QuestSystem>.Instance;
                Chapter c = s.GetCurrentChapter();
                bool isTutorChapter = ("training".Equals(c.Id));
                return !isTutorChapter;
            }
        }
        return true;
    }

    /// <summary>
    /// Requires both a ready rewarded video from the provider and some unit that allows the
    /// location.
    /// </summary>
    public bool IsAdAvailable(AdLocation location)
    {
        if (!IsProviderReady())
            return false;

        AdUnit unit = GetAvailableUnit(location);
        return unit != null;
    }

    public bool IsAdAvailable(AdLocation location, out AdUnit unit)
    {
        unit = null;
        if (!IsProviderReady())
            return false;

        unit = GetAvailableUnit(location);
        return (unit != null);
    }

    public bool IsAdWaiting(AdLocation location, out AdUnit unit)
    {
        unit = null;
        if(!IsProviderReady())
            return false;

        unit = GetWaitingUnit(location);
        return unit != null;
    }

    public void LoadActiveAdUnits()
    {
        if(CurrentAdsProvider != null && !_unitsLoaded)
        {
            // _unitsLoaded is set only by a successful result, so after a failure the next reset
            // or level change asks again.
            _adsSettings.LoadAdUnits(OnGetUnits);
        }
    }

    public void ShowAd(AdUnit unit, AdLocation location)
    {
        CurrentUnit = unit;
        CurrentLocation = location;

        // Audio is muted for the video and unmuted in OnAdClosed, so the two calls must come in
        // pairs.
        MonoSingleton<AudioManager>.Instance.Mute(true);
        CurrentAdsProvider.ShowAdvertising(AdType.RewardedVideo);
        
        if (MonoSingleton<AnalyticsController>.HasInstance)
            MonoSingleton<AnalyticsController>.Instance.TrackOpenAd(CurrentLocation);
    }

    public void OnAdClosed()
    {
        MonoSingleton<AudioManager>.Instance.Mute(false);
        if (MonoSingleton<AnalyticsController>.HasInstance)
            MonoSingleton<AnalyticsController>.Instance.TrackCloseAd(CurrentLocation);
    }

    public void OnAdViewed()
    {
        // Without a recorded unit no reward is given, but the UI is still refreshed.
        if (CurrentUnit != null)
        {
            if (MonoSingleton<StorageController>.HasInstance)
            {
                MonoSingleton<StorageController>.Instance.Progress.AdsViews++;
                MonoSingleton<StorageController>.Instance.Progress.AdsViewsCurrentDay++;
                MonoSingleton<StorageController>.Instance.AdsHistory.AddView(CurrentLocation);
            }

            // The popup reads CurrentUnit, so it must run before the unit is cleared.
            // CurrentLocation is kept and is still used for the flag and the analytics below.
            CurrentUnit.ReceiveRewardOnLocation(CurrentLocation);
            ShowUIRewardWindow();
            CurrentUnit = null;
            // Once a NoLives view happens, this flag stays true until a caller resets it.
            AdViewForLivesBeforeLevel |= (CurrentLocation == AdLocation.NoLives);
            if(MonoSingleton<StorageController>.HasInstance && MonoSingleton<AnalyticsController>.HasInstance)
            {
                MonoSingleton<AnalyticsController>.Instance.TrackWatchAd(CurrentLocation, MonoSingleton<StorageController>.Instance.Progress.AdsViews);          
            }
        }

        UpdateAds();
    }

    public void ShowUIRewardWindow()
    {
        var rewardWin = UIMainController.Instance.GetWindow<UIRewardWindow>("RewardReceived");
        switch (CurrentLocation)
        {
            case AdLocation.Default:
            case AdLocation.Journal: rewardWin.ChangeRewardPopUp(UIRewardType.Coins, CurrentUnit.GetCoinsAmount(), 0); break;
            case AdLocation.NoLives:
            // Life locations show the amount of their own location's reward; coin locations show
            // the Default location's coins.
            case AdLocation.LostOneLife: rewardWin.ChangeRewardPopUp(UIRewardType.Lifes, 0, CurrentUnit.GetAdUnitLocation(CurrentLocation).Reward.GetAmount()); break;
        }
        rewardWin.OpenPopup((x) => { });
    }

    public void UpdateAds()
    {
        UIMainController.Instance.NotifyActiveWindows(_cachedUIEventAtgs);
    }

    public void OnGameStart()
    {

    }

    public void OnGameReset()
    {
        LoadActiveAdUnits();
    }

    public void OnLevelChanged(string levelName)
    {
        LoadActiveAdUnits();
    }

    private AdUnit GetAvailableUnit(AdLocation location)
    {
        if (_units == null)
        {
            return null;
        }

        // Takes the first matching unit in dictionary enumeration order; no priority between units
        // is applied.
        return _units.Values.FirstOrDefault(x => x.IsAvailable(location));
    }

    private AdUnit GetWaitingUnit(AdLocation location)
    {
        if (_units == null)
        {
            return null;
        }

        return _units.Values.FirstOrDefault(x => x.IsWaiting(location));
    }

    private bool IsProviderReady()
    {
        if (CurrentAdsProvider == null)
            return false;

        return CurrentAdsProvider.IsAdAvailable(AdType.RewardedVideo);
    }

    /// <summary>
    /// Duplicate ids in the result throw on Add. The provider is initialized only when at least one
    /// unit arrived, and a failed load leaves the previous units in place.
    /// </summary>
    private void OnGetUnits(LoadAdUnitsResult res)
    {
        if (res.success)
        {
            _unitsLoaded = true;
            _units = new Dictionary<string, AdUnit>();
            foreach (var unit in res.units)
            {
                _units.Add(unit.Id, unit);
            }

            if(CurrentAdsProvider != null && _units.Count > 0)
            {
                CurrentAdsProvider.InitializeProvider();
            }
        }

        UpdateAds();
    }
}
