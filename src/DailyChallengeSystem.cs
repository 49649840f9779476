/*
 * Keeps the daily challenges. When location assets load, it requests events from the server, turns
 * each JSON entry into a DailyChallenge, reconciles it with the stored history and stores it by
 * id. After each load or refresh it rebuilds the timed-offer list, logs availability in debug mode
 * and shows or hides the challenge icon. It also runs a FUE step machine, stored as an int in
 * StorageController's DCHistory, where ShowFUE shows a hint only at its matching step. The
 * constructor only subscribes; nothing loads before OnLocationAssetsLoad fires.
 */
using System;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Server;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Assets.Scripts.Core;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class DailyChallengeSystem : IGameUnit
{
    /// <summary>
    /// Set only when the dc_dog_feed hint is shown and the step moves to Done.
    /// </summary>
    public bool isFUEWasShowed = false;

    /// <summary>
    /// Bit flags kept in DCHistory through AddFUEPlantFlag. Completed is int.MaxValue, so it has
    /// every bit set.
    /// </summary>
    public enum FUEsPlantStep
    {
        None = 0,
        DCGarden = 1 << 0,
        DCWinGarden = 1 << 1,
        DCPlant = 1 << 2,
        DCCraft = 1 << 3,
        DCPlantReward = 1 << 4,
        DCDress = 1 << 5,
        DcPet = 1 << 6,
        Completed = int.MaxValue
    }

    /// <summary>
    /// Stored as its int value in DCHistory.FUEStep, so reordering or inserting members changes
    /// what saved progress means.
    /// </summary>
    public enum FUEsStep
    {
        None,
        OnceTheIcon,
        OpenedDCWindow,
        FirstDCMatch3,
        PreWin,
        WonDc,
        ChestFue,
        ClosedChestPopUp,
        OnceTheIcon2,
        OnceDogDC,
        FedHisDog,
        Done
    }

    /// <summary>
    /// A fixed culture makes the yyyy-MM-dd server dates parse the same whatever the device locale
    /// is.
    /// </summary>
    private readonly CultureInfo _enUS = new CultureInfo("en-US");

    private readonly Dictionary<string, DailyChallenge> _challenges = new Dictionary<string, DailyChallenge>();

    private readonly StringBuilder _cachedStringBuilder = new StringBuilder();

    /// <summary>
    /// A single event-args object is reused for every UpdateChallenges call.
    /// </summary>
    private readonly UIEventsArgs _cachedUIEventAtgs = new UIEventsArgs() {eventType = UIEventType.ChallengeUpdated};
    private DailyChallenge currentPlayingDailyChallenge;

    /// <summary>
    /// Built by CreateTimedChallengesList after each load or refresh; null until the first one.
    /// </summary>
    private DailyChallenge[] _timedChallengesArray;

    public DailyChallengeSystem()
    {
        LoadDailyChallengesFromServer();
    }

    public void LoadDailyChallengesFromServer()
    {
        // Removing before adding keeps a single subscription even if this method runs more than
        // once.
        GameController.Instance.OnLocationAssetsLoad -= LoadFromServerByEvent;
        GameController.Instance.OnLocationAssetsLoad += LoadFromServerByEvent;
    }

    private void LoadFromServerByEvent()
    {
        // OnGotDailyChallenges receives the result, and every location asset load triggers a new
        // request.
        Assets.Scripts.Server.Server.Instance.GetEvents(OnGotDailyChallenges);
    }

    public Dictionary<string, DailyChallenge> GetDailyChallenges()
    {
        return _challenges;
    }
    
    public DailyChallenge GetDailyChallengeById(string id)
    {
        // Returns null for an unknown id instead of throwing.
        if (_challenges.ContainsKey(id))
        {
            return _challenges[id];
        }

        return null;
    }

    public Dictionary<string, DailyChallenge> GetAvailableDailyChallenges()
    {
        var availableChallenges = new Dictionary<string, DailyChallenge>();
        foreach (var challenge in _challenges)
        {
            // A challenge must be available by its own rules and be neither Completed nor Failed.
            // The result is a new dictionary, so adding or removing entries in it leaves the
            // stored set alone.
            if (challenge.Value.IsAvailable() && challenge.Value.CurrentState != DailyChallengeState.Completed 
                && challenge.Value.CurrentState != DailyChallengeState.Failed)
            {
                availableChallenges.Add(challenge.Key, challenge.Value);
            }
        }
        return availableChallenges;
    }
    
    public void UpdateChallenges()
    {
        // Tells every active window that challenges changed; BaseCharacter.SetCharacterSkin calls
        // this after unlocking Alice's skin.
        UIMainController.Instance.NotifyActiveWindows(_cachedUIEventAtgs);
    }

    public DailyChallengeSO GetDailyChallengeSO(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            return null;
        }

        // The asset is looked up in the settings bundle under the same name as the challenge id.
        return AssetBundlesLoader.Instance.GetBundleAssetByName<DailyChallengeSO>("settings", id);
    }

    public DailyChallenge GetCurrentPlayingChallenge()
    {
        return currentPlayingDailyChallenge;
    }

    public void SetCurrentPlayingChallenge(DailyChallenge challenge)
    {
        currentPlayingDailyChallenge = challenge;
    }

    public void UpdateTimedChallenges()
    {
        // Calls CheckExpiredNow on each timed challenge; before the first load the array is null
        // and nothing runs.
        if (_timedChallengesArray != null)
        {
            for (int i = 0; i < _timedChallengesArray.Length; i++)
            {
                if (_timedChallengesArray[i].CheckExpiredNow())
                {
                }
            }
        }
    }

    public void StartMatch3Level(bool isStarted)
    {
        // Forwarded only while a challenge has been set through SetCurrentPlayingChallenge.
        if (currentPlayingDailyChallenge != null)
        {
            currentPlayingDailyChallenge.StartMatch3Level(isStarted);
        }
    }

    public void ChangeFUEStep(FUEsStep nextStep)
    {
        StorageController.Instance.DCHistory.FUEStep = (int)nextStep;
    }

    public FUEsStep GetFUEStep()
    {
        return (FUEsStep)StorageController.Instance.DCHistory.FUEStep;
    }

    internal void ApplyProgress()
    {
        // Runs after every successful response, even when parsing threw, so challenges from
        // earlier loads are still checked for rewards.
        foreach (var dc in _challenges)
        {
            dc.Value.CheckGotReward();
        }
    }

    private void CreateTimedChallengesList()
    {
        if (_challenges == null)
        {
            return;
        }

        // A snapshot of the timed offers; challenges added later appear only after the next
        // rebuild.
        _timedChallengesArray = _challenges.Values.Where(x => x.IsTimedOffer()).ToArray();
    }

    void OnGotDailyChallenges(bool success, string resp)
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.Log(resp);
        }

        if (success == true)
        {
            try
            {
                // A parse error is logged by message only, and challenges stored before the
                // failure stay in the dictionary.
                AddChallengesByJson(resp);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(e.Message);
            }

            ApplyProgress();
        }
        else
        {
            // A failed request hides the icon but keeps any challenges already loaded.
            ShowChallengeIcon(false);
        }
    }

    public DailyChallenge CreateSpecialOfferByJSON(SimpleJSON.JSONNode json)
    {
        string id = (string)json["id"];
        DailyChallengeSO challengeByName = GameController.Instance.DailyChallenges.GetDailyChallengeSO(id);
        // GetDailyChallengeSO returns null for an empty id, so a missing id and a missing asset
        // both end here.
        if (string.IsNullOrEmpty(id) || challengeByName == null)
        {
            Debug.LogError("id or challenge asset is null");
            return null;
        }
        
        DailyChallenge dailyChallenge = new DailyChallenge();
        dailyChallenge.dailyChallengeSO = challengeByName;
        dailyChallenge.Id = id;
        
        // Matching is case-insensitive, so "Loss" gives ToFirstLoss. Any unrecognised string gives
        // Unknown, and the entry is dropped.
        dailyChallenge.Type = ((string)json["type"]).GetCurrencyType();
        if (dailyChallenge.Type == DailyChallengeType.Unknown)
        {
            Debug.LogError("Unknown challenge type");
            return null;
        }

        if (!dailyChallenge.AddRewardByJSON(json["reward"]))
        {
            Debug.LogError("Reward not found");
            return null;
        }

        dailyChallenge.MinMatch3Level = json["minm3"].AsInt;
        dailyChallenge.MaxMatch3Level = json["maxm3"].AsInt;
        dailyChallenge.MinDailyLogins = json["daily"].AsInt;
        dailyChallenge.AddRequirementByJSON(json["requirement"]);
        dailyChallenge.IsReplayable = json["replayable"].AsBool;
        
        DateTime daTime;
        // A date must be exactly year-month-day. A missing or differently formatted value leaves
        // StartTime or EndTime unchanged.
        if (json["start"] != null && DateTime.TryParseExact(json["start"], "yyyy-MM-dd", _enUS, DateTimeStyles.None, out daTime))
        {
            dailyChallenge.StartTime = DateTimeUtils.DateTimeToUnixTime(daTime);
        }

        if (json["end"] != null && DateTime.TryParseExact(json["end"], "yyyy-MM-dd", _enUS, DateTimeStyles.None, out daTime))
        {
            dailyChallenge.EndTime = DateTimeUtils.DateTimeToUnixTime(daTime);
        }

        return dailyChallenge;
    }

    private void AddChallengesByJson(string jsonString)
    {
        // The first successful load moves the step from None to OnceTheIcon, which is the step at
        // which dc_appear can show.
        if (GetFUEStep() == FUEsStep.None)
        {
            ChangeFUEStep(FUEsStep.OnceTheIcon);
        }
        
        // If data is not an array, this gives null and the Count access throws into the caller's
        // catch.
        var jsonChallenges = SimpleJSON.JSONNode.Parse(jsonString)["data"] as SimpleJSON.JSONArray;
        var size = jsonChallenges.Count;

        for (int i = 0; i < size; i++)
        {
            // Entries that fail validation come back null, and UpdateChallangeInfo skips them.
            UpdateChallangeInfo(CreateSpecialOfferByJSON(jsonChallenges[i]));
        }

        LogChallenges();
        CreateTimedChallengesList();

        // The icon and the dc_appear hint depend only on challenges that are available and neither
        // Completed nor Failed.
        if (GetAvailableDailyChallenges().Count > 0)
        {
            ShowChallengeIcon(true);
            ShowFUE("dc_appear", null);
        }
        else
        {
            ShowChallengeIcon(false);
        }
    }

    public void UpdateChallangesInfo()
    {
        if (_challenges == null)
        {
            return;
        }

        // The keys are copied first because UpdateChallangeInfo writes _challenges[id], which
        // would break enumeration over the live key collection.
        var ids = new List<string>(_challenges.Keys);

        for (int i = 0; i < ids.Count; i++)
        {
            var id = ids[i];
            UpdateChallangeInfo(_challenges[id]);
        }

        LogChallenges();
        CreateTimedChallengesList();
        if (GetAvailableDailyChallenges().Count > 0)
        {
            ShowChallengeIcon(true);
            ShowFUE("dc_appear", null);
        }
        else
        {
            ShowChallengeIcon(false);
        }
    }

    public void UpdateChallangeInfo(DailyChallenge challengeByJSON)
    {
        if (challengeByJSON != null)
        {
            // History is reconciled before the challenge is stored, since reconciling can lower
            // the new object's unlock count.
            UpdateHistory(challengeByJSON);
            if (_challenges.ContainsKey(challengeByJSON.Id))
            {
                _challenges[challengeByJSON.Id] = challengeByJSON;
            }
            else
            {
                _challenges.Add(challengeByJSON.Id, challengeByJSON);
            }

            // Expiry is recalculated on every insert and every replacement.
            _challenges[challengeByJSON.Id].RecalculateExpired();
        }
    }

    private void ShowChallengeIcon(bool show)
    {
        UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        if (gameWindow != null)
        {
            gameWindow.notificationsPanel.SetEnableChallengeElement(show);
        }
    }

    private void UpdateHistory(DailyChallenge challengeByJson)
    {
        DailyChallengeHistoryItem challengeFromHistory = StorageController.Instance.DCHistory.GetItemById(challengeByJson.Id);
        if (challengeFromHistory != null)
        {
            // A stored run that ended at or before the new start and was not completed belongs to
            // an earlier run, so its history is removed.
            if (challengeFromHistory.EndTime <= challengeByJson.StartTime && challengeFromHistory.CurrentState != DailyChallengeState.Completed)
            {
                StorageController.Instance.DCHistory.RemoveById(challengeFromHistory.Id);
                return;
            }

            // The order of these checks matters. For example, with stored EndTime 100, current
            // time 120, new StartTime 50 and new EndTime 200, the first check fails, this one
            // marks the run Failed, and the next one removes it because 200 is greater than 100.
            if (challengeFromHistory.EndTime < DateTimeUtils.GetCurrentTime() && challengeFromHistory.CurrentState != DailyChallengeState.Completed)
            {
                challengeFromHistory.CurrentState = DailyChallengeState.Failed;
            }

            if (challengeByJson.EndTime > challengeFromHistory.EndTime && challengeFromHistory.CurrentState == DailyChallengeState.Failed)
            {
                StorageController.Instance.DCHistory.RemoveById(challengeFromHistory.Id);
                return;
            }

            // A Match3 level marked as started in history makes the new object call
            // SubstractCurrentUnlockCount.
            if (challengeFromHistory.Match3LevelStarted)
            {
                challengeByJson.SubstractCurrentUnlockCount();
            }
        }
    }

    private void LogChallenges()
    {
        if (_challenges == null)
        {
            return;
        }

        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            // The reused builder is cleared by setting Length to zero. Each challenge adds its id,
            // a dash, its availability as an int and a space.
            _cachedStringBuilder.Length = 0;
            _cachedStringBuilder.Append("Challenges availability: ");
            foreach (var challenge in _challenges.Values)
            {
                _cachedStringBuilder.Append(challenge.Id);
                _cachedStringBuilder.Append('-');
                _cachedStringBuilder.Append((int)challenge.GetAvailability());
                _cachedStringBuilder.Append(' ');
            }

            Debug.LogWarning(_cachedStringBuilder.ToString());
        }
    }

    #region FUE

    public void ShowFUE(string fueName, FUEParams parameters = null)
    {
        // No hint is shown while ActionManager is running, and non-production builds can turn
        // hints off with disableGardenSceneFUE.
        if (ActionManager.HasInstance && ActionManager.Instance.IsRunning)
        {
            return;
        }

        GeneralSettings generalSettings = ResourceManager.GetGeneralSettings();
        if (generalSettings.environment != GeneralSettings.Environment.Production && generalSettings.disableGardenSceneFUE) return;
        if (fueName == null) return;

        switch (fueName)
        {
            // At OnceTheIcon the hint shows without a step change here; at ClosedChestPopUp it
            // shows and the step moves to OnceDogDC.
            case "dc_appear":
                if (GetFUEStep() == FUEsStep.OnceTheIcon)
                {
                    GameController.Instance.FUE.ShowFUE(fueName, parameters);
                }
                else if(GetFUEStep() == FUEsStep.ClosedChestPopUp)
                {
                    GameController.Instance.FUE.ShowFUE(fueName, parameters);
                    ChangeFUEStep(FUEsStep.OnceDogDC);
                }
                
                break;
            case "dc_open":
                if (GetFUEStep() == FUEsStep.OpenedDCWindow)
                {
                    GameController.Instance.FUE.ShowFUE(fueName, parameters);
                }

                break;
            case "dc_enter_match3":
                if (GetFUEStep() == FUEsStep.FirstDCMatch3)
                {
                    GameController.Instance.FUE.ShowFUE(fueName, parameters, true);
                }

                break;
            case "dc_win":
                // Parameters that are not DCFUEParams are ignored for dc_win.
                if (parameters is DCFUEParams winParams)
                {
                    if (GetFUEStep() == FUEsStep.WonDc)
                    {
                        // The skin branch needs a skin name, a passing DCDress flag check and an
                        // Alice skin whose name contains it. It then moves the step to ChestFue
                        // and records DCDress. If the first two hold but Alice lacks the skin,
                        // nothing shows and the dog branch is not tried.
                        if (winParams.SkinName != null && StorageController.Instance.DCHistory.CheckFUEPlantFlags(FUEsPlantStep.None, FUEsPlantStep.DCDress))
                        {
                            var alice = GameController.Instance.Characters.GetCharacterByName("Alice");
                            if (alice != null && alice.CheckCharacterSkin(winParams.SkinName))
                            {
                                GameController.Instance.FUE.ShowFUE(fueName, parameters, true);
                                ChangeFUEStep(FUEsStep.ChestFue);
                                StorageController.Instance.DCHistory.AddFUEPlantFlag(FUEsPlantStep.DCDress);
                            }
                        }
                        else if ("Dog".Equals(winParams.PetName) && StorageController.Instance.DCHistory.CheckFUEPlantFlags(FUEsPlantStep.None, FUEsPlantStep.DcPet))
                        {
                            // Reached when the skin name is null or the DCDress check fails. The
                            // dog hint records DcPet but leaves the step at WonDc.
                            GameController.Instance.FUE.ShowFUE("dc_dog_win", parameters);
                            StorageController.Instance.DCHistory.AddFUEPlantFlag(FUEsPlantStep.DcPet);
                        }
                    }
                }

                break;
            case "dc_chest":
                if (GetFUEStep() == FUEsStep.ChestFue)
                {
                    GameController.Instance.FUE.ShowFUE(fueName, parameters);
                }

                break;
            case "dc_open_2":
                if (GetFUEStep() == FUEsStep.OnceDogDC)
                {
                    GameController.Instance.FUE.ShowFUE(fueName, parameters);
                    // Moving to WonDc here is what lets a later dc_win call pass its step check.
                    ChangeFUEStep(FUEsStep.WonDc);
                }
                break;
            case "dc_dog_feed":
                if (GetFUEStep() == FUEsStep.FedHisDog)
                {
                    GameController.Instance.FUE.ShowFUE(fueName, parameters);
                    // This is the last transition; the step machine ends at Done.
                    ChangeFUEStep(FUEsStep.Done);
                    isFUEWasShowed = true;
                }
                break;
        }
    }

    #endregion FUE

    public void OnGameStart()
    {
    }

    public void OnGameReset()
    {
    }

    public void OnLevelChanged(string levelName)
    {
        // The garden hint is only tried when at least one challenge has been stored.
        if ("GardenScene".Equals(levelName) && _challenges.Count > 0)
            GameController.Instance.FUE.TryShowFUEConditionsByName("dc_garden", false);
    }
}
