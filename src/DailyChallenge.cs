/*
 * Runtime model of one daily challenge. It joins static settings from a DailyChallengeSO (level
 * ids as strings, icon, prerequisites) with progress persisted in
 * StorageController.Instance.DCHistory under Id. State, level index, fails and resets are read
 * through ChallengeProgress on every access, and GetOrCreateChallengeProgress adds a record when
 * one is required. A level win goes through AddCurrentUnlockCount and then CheckStatus, which
 * completes the challenge, pays the reward and may reset a replayable one. A loss goes through
 * SubstractCurrentUnlockCount, which applies the rule for the challenge Type. GetAvailability runs
 * the visibility checks in a fixed order and reports the first that fails.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using Match3Engine;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class DailyChallenge
{
    /// <summary>
    /// Most members dereference this without a null check, so it must be assigned before use.
    /// </summary>
    public DailyChallengeSO dailyChallengeSO;
    
    public string Id { get; set; }
    public DailyChallengeType Type { get; set; }

    public BaseReward Reward { get; set; }
    private int startChallengeTime;
    public int MinMatch3Level { get; set; }
    public int MaxMatch3Level { get; set; }
    public int MinDailyLogins { get; set; }

    public BaseRequirement Requirement { get; set; }

    public bool IsReplayable { get; set; }

    /// <summary>
    /// Reading returns None when no record exists; writing creates the record first.
    /// </summary>
    public DailyChallengeState CurrentState
    {
        get
        {
            DailyChallengeHistoryItem progress = ChallengeProgress;
            return progress != null ? progress.CurrentState : DailyChallengeState.None;
        }

        set
        {
            DailyChallengeHistoryItem progress = GetOrCreateChallengeProgress();
            progress.CurrentState = value;
        }
    }

    /// <summary>
    /// Counts how often ChallengeTimeIsUp turned an in-progress run into Failed.
    /// </summary>
    public int Resets
    {
        get
        {
            DailyChallengeHistoryItem progress = ChallengeProgress;
            return progress != null ? progress.ResetsCount : 0;
        }
    }

    public int StartTime { get; set; }
    public int EndTime { get; set; }
    public bool Expired { get; set; }

    public string DescriptionKey
    {
        get { return dailyChallengeSO.descriptionTextKey; }
    }

    public string IconPath
    {
        get { return dailyChallengeSO.iconPath; }
    }

    public string IconBundle
    {
        get { return dailyChallengeSO.bundlesName; }
    }

    /// <summary>
    /// Does nothing if no record exists yet. The started event fires only on the move from index 0
    /// to 1.
    /// </summary>
    public void SetCurrentMatch3UnLockCount(int count)
    {
        if (ChallengeProgress != null)
        {
            if (ChallengeProgress.M3Index == 0 && count == 1)
            {
                // analytics started
                MonoSingleton<AnalyticsController>.Instance
                    .TrackChallengeStarted(this, MonoSingleton<GameController>.Instance.GetMatch3Level());
            }

            ChallengeProgress.M3Index = count;
        }
    }

    /// <summary>
    /// Creates a record as a side effect, so even a read leaves an entry in the history.
    /// </summary>
    public int GetCurrentMatch3UnlockCount()
    {
        DailyChallengeHistoryItem progress = GetOrCreateChallengeProgress();
        return progress != null ? progress.M3Index : 0;
    }

    /// <summary>
    /// Unlike CheckStatus, this sets the state without paying a reward. Example: with 3 levels,
    /// count 3 gives Completed and count 2 gives Progress. With no record, the set is dropped and
    /// the read below creates one at index 0, giving Progress.
    /// </summary>
    public void ApplyProgressMatch3UnlockCount(int count)
    {
        SetCurrentMatch3UnLockCount(count);
        if (dailyChallengeSO.levels == null)
        {
            return;
        }

        if (GetCurrentMatch3UnlockCount() >= Match3LevelListLength())
        {
            CurrentState = DailyChallengeState.Completed;
        }
        else
        {
            CurrentState = DailyChallengeState.Progress;
        }
    }

    public void RecalculateExpired()
    {
        // EndTime of 0 or less means the challenge is not timed and never expires. Example:
        // EndTime 1000 with current time 1000 counts as expired.
        Expired = EndTime > 0 && EndTime <= DateTimeUtils.GetCurrentTime();
    }
    public void ChallengeTimeIsUp()
    {
        // Only an in-progress run becomes Failed and counts a reset; any other state is just
        // marked expired.
        if(CurrentState == DailyChallengeState.Progress)
        {
            CurrentState = DailyChallengeState.Failed;
            DailyChallengeHistoryItem progress = GetOrCreateChallengeProgress();
            progress.ResetsCount++;
        }
        Expired = true;
    }

    public bool IsTimedOffer()
    {
        return EndTime > 0;
    }

    public void SaveEndTime()
    {        
        // Requires an existing history record; this method does not create one.
        ChallengeProgress.EndTime = EndTime;              
    }

    /// <summary>
    /// With remaining, the levels already passed are skipped. Example: 5 levels and unlock count 2
    /// return the ids at indexes 2 to 4. A non-numeric id makes Convert.ToInt32 throw.
    /// </summary>
    public int[] GetMatch3Levels(bool remaining = false)
    {
        int offset = 0;
        if (remaining)
        {
            offset = GetCurrentMatch3UnlockCount();
        }

        int[] result = new int[dailyChallengeSO.levels.Length - offset];
        for (int i = offset; i < dailyChallengeSO.levels.Length; i++)
        {
            int id = Convert.ToInt32(dailyChallengeSO.levels[i]);
            result[i - offset] = id;
        }

        return result;
    }

    /// <summary>
    /// A null level list counts as zero levels.
    /// </summary>
    public int Match3LevelListLength()
    {
        if (dailyChallengeSO.levels == null)
        {
            return 0;
        }

        return dailyChallengeSO.levels.Length;
    }

    #region Availability - Current status of challenge. Holds all checks

    public bool IsAvailable()
    {
        return GetAvailability() == DailyChallengeAvailabilty.Available;
    }

    /// <summary>
    /// The checks run in this order and the first failure is returned, so an expired challenge with
    /// too low a level reports InsufficientM3Level.
    /// </summary>
    public DailyChallengeAvailabilty GetAvailability()
    {
        if (!CheckMatch3Level())
            return DailyChallengeAvailabilty.InsufficientM3Level;

        if (!CheckQuestCompleted())
            return DailyChallengeAvailabilty.QuestConditionNotFulfilled;
        
        if (!CheckBuildingRepaired())
            return DailyChallengeAvailabilty.BuildingAvailable;
        
        if (!CheckDailyLogins())
            return DailyChallengeAvailabilty.DailyLoginsLimitReached;
        
        if (Requirement != null && !Requirement.IsCompleted())
            return DailyChallengeAvailabilty.RequirementNotCompleted;
        
        if (Expired == true)
        {
            return DailyChallengeAvailabilty.Expired;
        }        
        
        if (!CheckReward())
        {
            return DailyChallengeAvailabilty.RewardNotAvailable;
        }

        return DailyChallengeAvailabilty.Available;
    }

    #endregion

    public void CheckStatus()
    {
        // A challenge with no level list can never complete here.
        if (dailyChallengeSO.levels == null)
        {
            return;
        }

        if (GetCurrentMatch3UnlockCount() >= Match3LevelListLength())
        {
            // Restricting this to Progress or Failed keeps a Completed or None challenge from
            // being paid twice.
            if (CurrentState == DailyChallengeState.Progress || CurrentState == DailyChallengeState.Failed)
            {
                CurrentState = DailyChallengeState.Completed;
                TakeReward();
                //push Challenge notif to rewards manager                
                GameController gameController = MonoSingleton<GameController>.Instance;
                gameController.DailyChallenges.UpdateChallenges();
                //track Challenge finish                
                int failsCount = GetFailsCount();
                ClearFailsCount();
                MonoSingleton<AnalyticsController>.Instance.TrackChallengeCompleted(this, gameController.GetMatch3Level(), failsCount);

                // A replayable challenge is reset straight away. Passing 0 does not fire the
                // started event, since that fires only for 1.
                if(IsReplayable)
                {
                    CurrentState = DailyChallengeState.None;
                    SetCurrentMatch3UnLockCount(0);
                }
            }
        }
    }

    //in case player left reward screen without pressing collect
    public void CheckGotReward()
    {
        // Unlike CheckStatus, this fires no analytics and leaves the fail count as is. It pays
        // only if the reward is still receivable.
        if (GetCurrentMatch3UnlockCount() >= Match3LevelListLength() &&
            CurrentState != DailyChallengeState.Completed)
        {
            if (Reward == null)
                return;

            if (Reward.IsReceivableFromDCh())
            {
                CurrentState = DailyChallengeState.Completed;
                TakeReward();
            }                
        }
    }
    
    public void AddCurrentUnlockCount()
    {
        // The index before incrementing is the level just won, so it must be below the level count
        // or the array lookup throws.
        int count = GetCurrentMatch3UnlockCount();        
        
        MonoSingleton<AnalyticsController>.Instance.TrackChallangeLevelCompleted(dailyChallengeSO.levels[
            count], count);

        count++;        
        
        GeneralSettings settings = ResourceManager.GetGeneralSettings();
        // Debug shortcut: outside Production, with m3ForceFinishDC and DebugMode both set,
        // progress jumps to the full level count and the level sequence counter is moved to its
        // end.
        bool match3Finish = settings.environment != GeneralSettings.Environment.Production && settings.m3ForceFinishDC &&
                            settings.DebugMode;
        if (match3Finish)
        {
            count = Match3LevelListLength();
            LevelLoadController.CurrSequenceNum = LevelLoadController.CurrSequenceLength;
        }

        SetCurrentMatch3UnLockCount(count);
        CheckStatus();

        if (settings.DebugMode)
        {
            Debug.LogFormat("AddCurrentUnlockCount- CurrentMatch3UnLockCount: {0}", count);
        }
    }

    public void SubstractCurrentUnlockCount()
    {
        // Every loss counts as a fail, whatever the Type.
        IncrementFailsCount();
        switch (Type)
        {
            // Row restarts from the first level; the reported level number is 1-based (index + 1).
            case DailyChallengeType.Row:
                if (MonoSingleton<AnalyticsController>.HasInstance)
                {
                    MonoSingleton<AnalyticsController>.Instance.TrackChallengeFailed(this,
                        MonoSingleton<GameController>.Instance.GetMatch3Level(), this.GetFailsCount(),
                        this.GetCurrentMatch3UnlockCount() + 1);
                }

                SetCurrentMatch3UnLockCount(0);
                break;
            // Normal keeps progress after a loss.
            case DailyChallengeType.Normal:
                break;            
            // ToFirstLoss both restarts and marks the challenge Failed. Types not listed only
            // count the fail.
            case DailyChallengeType.ToFirstLoss:
                SetCurrentMatch3UnLockCount(0);
                CurrentState = DailyChallengeState.Failed;
                break;
        }
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.LogFormat("SubstractCurrentUnlockCount type: {0}. CurrentMatch3UnLockCount : {1}", Type,GetCurrentMatch3UnlockCount());
        }
    }

    /// <summary>
    /// Negative once the end has passed; for an untimed challenge (EndTime 0) the result is simply
    /// the negated current time.
    /// </summary>
    public int GetSecondsLeft()
    {
        return EndTime - DateTimeUtils.GetCurrentTime();
    }

    /// <summary>
    /// True only on the call that first sees the expiry; once Expired is set, this returns false,
    /// so callers react just once.
    /// </summary>
    public bool CheckExpiredNow()
    {
        if (!Expired)
        {
            RecalculateExpired();
            return Expired;
        }

        return false;
    }

    public void StartMatch3Level(bool isStarted)
    {
        DailyChallengeHistoryItem progress = ChallengeProgress;
        // Does nothing without a record.
        if(progress != null) progress.Match3LevelStarted = isStarted;
    }

    public bool IsMatch3WasStarted()
    {
        DailyChallengeHistoryItem progress = ChallengeProgress;
        return progress != null && progress.Match3LevelStarted;
    }

    /// <summary>
    /// An unknown id gives -1, which only matches when the level list is empty.
    /// </summary>
    public bool IsLastLevel(int levelId)
    {
        int levelIndex = GetLevelIndex(levelId);
        return levelIndex == dailyChallengeSO.levels.Length - 1;
    }

    public int GetLevelIndex(int levelId)
    {
        // Compares against the decimal string form, so a stored id "007" does not match 7.
        var stringLevelId = levelId.ToString();
        for (int i = 0; i < dailyChallengeSO.levels.Length; i++)
        {
            if (stringLevelId.Equals(dailyChallengeSO.levels[i]))
            {
                return i;
            }
        }

        return -1;
    }
    
    //PRIVATE SECTION
    //================================================================================================
    
    private DailyChallengeHistoryItem ChallengeProgress
    {
        // Looked up fresh on each access, so changes by other code are always seen; null when no
        // record exists.
        get
        {
            return StorageController.Instance.DCHistory.GetItemById(Id);
        }
    }
    
    private DailyChallengeHistoryItem GetOrCreateChallengeProgress()
    {
        if (ChallengeProgress == null)
        {            
            // A new record starts at index 0, state code 0 and this challenge's current EndTime.
            StorageController.Instance.DCHistory.AddDailyChallengehistoryItem(Id, 0, 0, EndTime);
        }
        return StorageController.Instance.DCHistory.GetItemById(Id);
    }

    private void TakeReward()
    {
        // Reward must be set; CheckStatus calls this without a null check.
        Reward.ReceiveReward(false,false);
    }

    //FROM JSON

    public bool AddRewardByJSON(SimpleJSON.JSONNode json)
    {
        // An unknown or missing type leaves Reward unchanged, so the result is true if a reward
        // was already set before.
        switch ((string)json["type"])
        {
            case "dress":
                Reward = new DressReward((string) json["dress"]);
                break;
            case "animal":
                Reward = new AnimalReward((string) json["animal"]);
                break;
            case "coins":
                Reward = new CoinsReward(json["coins"].AsInt);
                break;
            case "boosts":
                Reward = new BoostsPackReward(ParseBoosterRewards(json["boosts"]));
                break;
            case "map":
                Reward = new BuildingReward((string) json["map"]);
                break;
            case "fy":
                Reward = new FYCurrencyReward(json["fy"].AsInt);
                break;
            case "customization":
                Reward = new CustomizationReward((string) json["object"], (string) json["customization"]);
                break;
            case "quest":
                Reward = new QuestEnabledReward((string) json["quest"]);
                break;
        }

        return (Reward != null);
    }
    
    private List<BoosterReward> ParseBoosterRewards(SimpleJSON.JSONNode json)
    {
        List<BoosterReward> items = new List<BoosterReward>();
        // Ids other than the four listed are skipped silently, so the pack can be smaller than the
        // JSON array.
        for (int i = 0; i < json.Count; i++)
        {
            int amount = json[i]["amount"].AsInt;
            
            switch ((string)json[i]["id"])
            {
                case "lightning":
                    items.Add(new BoosterReward(BoosterType.Lightning, RewardType.BoosterLightning, amount));
                    break;
                case "hammer":
                    items.Add(new BoosterReward(BoosterType.Hammer, RewardType.BoosterHammer, amount));
                    break;
                case "twobombs":
                    items.Add(new BoosterReward(BoosterType.TwoBombs, RewardType.BoosterTwoBombs, amount));
                    break;
                case "dynamiteandlightning":
                    items.Add(new BoosterReward(BoosterType.DynamiteAndLightning, RewardType.BoosterDynamiteAndLightning, amount));
                    break;
            }
        }
        return items;
    }
    
    public void AddRequirementByJSON(SimpleJSON.JSONNode json)
    {
        // A node that is not an object leaves any existing Requirement in place, as does an
        // unknown type below.
        if (json.AsObject == null)
            return;

        switch ((string)json["type"])
        {
            case "dress":
                Requirement = new DressRequirement((string) json["dress"]);
                break;
            case "animal":
                Requirement = new AnimalRequirement((string)json["animal"]);
                break;
            case "map":
                Requirement = new BuildingRequirement((string) json["map"]);
                break;
            case "customization":
                Requirement = new CustomizationRequirement((string) json["object"], (string) json["customization"]);
                break;
        }
    }

    #region Check conditions for Challenge's visibility

    private bool CheckReward()
    {
        // The reward must exist and still be receivable, so for example an item already owned can
        // hide the challenge.
        return (Reward != null) && Reward.IsReceivableFromDCh() ;
    }
    
    private bool CheckMatch3Level()
    {
        int currLevel = StorageController.Instance.Progress.Match3Level;
        // A bound of 0 means no limit. Example: Min 10, Max 0 and player level 12 gives true; Max
        // 11 would give false.
        return (MinMatch3Level == 0 || currLevel >= MinMatch3Level) &&
               (MaxMatch3Level == 0 || currLevel <= MaxMatch3Level);
    }
    
    private bool CheckQuestCompleted()
    {
        // An empty id means no prerequisite quest; otherwise the quest must exist and be Complete.
        if (string.Empty.Equals(dailyChallengeSO.completedQuestId))
        {
            return true;
        }
        
        Quest quest = QuestSystem.Instance.GetQuestByName(dailyChallengeSO.completedQuestId);
        if (quest == null || quest.Status != Quest.State.Complete)
        {
            return false;
        }

        return true;
    }
    
    private bool CheckBuildingRepaired()
    {
        // An empty id means no prerequisite building; otherwise it must exist and be built.
        if (string.Empty.Equals(dailyChallengeSO.needfullBuildingId))
        {
            return true;
        }
        
        Building building = GameController.Instance.Locations.GetBuildingByName(dailyChallengeSO.needfullBuildingId);
        if (building == null || !building.IsBuilt())
        {
            return false;
        }

        return true;
    }
    
    private bool CheckDailyLogins()
    {
        return true;
    }

    #endregion

    private int GetFailsCount()
    {
        DailyChallengeHistoryItem progress = ChallengeProgress;
        // Fail counters are kept in the history record, so they survive restarts.
        return progress != null ? progress.FailsCount : 0;
    }

    private void IncrementFailsCount()
    {
        DailyChallengeHistoryItem progress = ChallengeProgress;
        // With no record, the fail is not counted.
        if (progress != null) progress.FailsCount++;
    }

    private void ClearFailsCount()
    {
        DailyChallengeHistoryItem progress = ChallengeProgress;
        if (progress != null) progress.FailsCount = 0;
    }
}
