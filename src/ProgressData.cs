/*
 * Holds one player's saved progress: balances, level position, streaks, reminder counters,
 * timestamps, bit-flag sets and reward tokens, serialized through ProgressBlockSerializer under
 * the names given in each ExtendedDataMember attribute. New instances stamp SaveTime and
 * CreateTime with the current time, and FillByStartValues then sets the starting balances from
 * game settings. Flag sets are changed only by OR and AND-NOT, so adding a flag twice or removing
 * an absent one changes nothing. Reward tokens form a first-in queue that GetNextRewardToken peeks
 * and RemoveRewardToken drains.
 */
using System;
using System.Collections.Generic;
using GameDevWare.Serialization;

[TypeSerializer(typeof(ProgressBlockSerializer))]
public class ProgressData
{
    /// <summary>
    /// Each member is a distinct power of two, so several can be combined with | and kept in the
    /// int FUE; All sets every bit except the sign bit.
    /// </summary>
    public enum FUEFlags
    {
        None = 0,
        FirstEnableStar = 1,
        FirstEnableCoin = 2,
        FirstEnableFrendies = 4,
        FrendiesPart1 = 8,
        FrendiesPart2 = 16,
        FreeRouletteSpin = 32,
        InfiniteLives = 64,
        DailyBonus = 128,
        OutOfMoves = 256,
        TournamentFue = 512,
        TournamentLevelCompleted = 1024,
        CompletedLevelWindow = 2048,
        TournamentStarted = 4096,
        All = int.MaxValue
    }

    public Dictionary<SocialServices.AchievementIds, bool> CompletedAchievements =
        new Dictionary<SocialServices.AchievementIds, bool>();

    public Dictionary<string, int> BoostsUsedCounter = new Dictionary<string, int>();

    public ProgressData()
    {
        SaveTime = DateTimeUtils.GetCurrentTime();
        CreateTime = DateTimeUtils.GetCurrentTime();
    }

    /// <summary>
    /// The string in each attribute, not the property name, is the stored member name, so renaming
    /// a property keeps saved data matching while changing a string changes the stored key.
    /// </summary>
    [ExtendedDataMember("Hearts", DataMemberSerializationOptions.Required)]
    public int Hearts { get; set; }

    [ExtendedDataMember("Coins", DataMemberSerializationOptions.Required)]
    public int Coins { get; set; }

    [ExtendedDataMember("Stars", DataMemberSerializationOptions.Required)]
    public int Stars { get; set; }

    [ExtendedDataMember("Match3Level", DataMemberSerializationOptions.Required)]
    public int Match3Level { get; set; }

    [ExtendedDataMember("Match3LevelStarted", DataMemberSerializationOptions.Required)]
    public bool Match3LevelStarted { get; set; }

    [ExtendedDataMember("InfM3Level", DataMemberSerializationOptions.Required)]
    public int InfM3Level { get; set; }

    [ExtendedDataMember("InfM3LevelC", DataMemberSerializationOptions.Required)]
    public bool InfM3LevelCompleted { get; set; }

    [ExtendedDataMember("WaitingForNextHeart", DataMemberSerializationOptions.Required)]
    public bool WaitingForNextHeart { get; set; }

    [ExtendedDataMember("NextHeartRecoveryTime", DataMemberSerializationOptions.Required)]
    public int NextHeartRecoveryTime { get; set; }

    [ExtendedDataMember("SaveTime", DataMemberSerializationOptions.Required)]
    public int SaveTime { get; set; }

    [ExtendedDataMember("WinningStreak", DataMemberSerializationOptions.Required)]
    public int WinningStreak { get; set; }

    [ExtendedDataMember("LosingStreak", DataMemberSerializationOptions.Required)]
    public int LosingStreak { get; set; }

    [ExtendedDataMember("UsedMesseges", DataMemberSerializationOptions.Required)]
    public bool UsedMessegesEver { get; set; }

    [ExtendedDataMember("InviteFriendsAttemts", DataMemberSerializationOptions.Required)]
    public int InviteFriendsAttemtsCount { get; set; }

    [ExtendedDataMember("LastLevelWithInviteFriends", DataMemberSerializationOptions.Required)]
    public int LastLevelWithInviteFriends { get; set; }

    [ExtendedDataMember("LastLevelWithFacebookReminder", DataMemberSerializationOptions.Required)]
    public int LastLevelWithFacebookReminder { get; set; }

    [ExtendedDataMember("LastLevelWithRateUs", DataMemberSerializationOptions.Required)]
    public int LastLevelWithRateUs { get; set; }
    [ExtendedDataMember("RateUsAttempts", DataMemberSerializationOptions.Required)]
    public int RateUsAttempts { get; set; }
    [ExtendedDataMember("FollowUsAttempts", DataMemberSerializationOptions.Required)]
    public int FollowUsAttempts { get; set; }

    [ExtendedDataMember("LastLevelWithFollowUs", DataMemberSerializationOptions.Required)]
    public int LastLevelWithFollowUs { get; set; }

    [ExtendedDataMember("FacebookReminderAttemtsCount", DataMemberSerializationOptions.Required)]
    public int FacebookReminderAttemtsCount { get; set; }

    [ExtendedDataMember("LevelsRow", DataMemberSerializationOptions.Required)]
    public int LevelsInRowWithOutFail { get; set; }
    [ExtendedDataMember("LastLevelCompleted", DataMemberSerializationOptions.Required)]
    public int LastLevelCompleted { get; set; }

    [ExtendedDataMember("CurrentAndroidVersion", DataMemberSerializationOptions.Required)]
    public int CurrentAndroidVersion { get; set; }
    [ExtendedDataMember("CurrentIOSVersion", DataMemberSerializationOptions.Required)]
    public int CurrentIOSVersion { get; set; }
    [ExtendedDataMember("GetRewardForUpdate", DataMemberSerializationOptions.Required)]
    public bool GetRewardForUpdate { get; set; }
    [ExtendedDataMember("UpdRewRecieved", DataMemberSerializationOptions.Required)]
    public bool UpdRewardRecieved { get; set; }
    [ExtendedDataMember("EverFbLogin", DataMemberSerializationOptions.Required)]
    public bool EverLoginToFacebook { get; set; }
    [ExtendedDataMember("EverClickFollowUs", DataMemberSerializationOptions.Required)]
    public bool EverClickFollowUs { get; set; }

    [ExtendedDataMember("EverClickRateUs", DataMemberSerializationOptions.Required)]
    public bool EverClickRateUs { get; set; }

    [ExtendedDataMember("FbRewardReceived", DataMemberSerializationOptions.Required)]
    public bool FbRewardReceived { get; set; }
    /// <summary>
    /// Holds FUEFlags bits as an int; AddFUEFlags updates it.
    /// </summary>
    [ExtendedDataMember("ff", DataMemberSerializationOptions.Required)]
    public int FUE { get; set; }

    [ExtendedDataMember("CreateTime", DataMemberSerializationOptions.Required)]
    public int CreateTime { get; set; }

    /// <summary>
    /// Carries no attribute; its value is stored through PlayDurationInt under the name
    /// PlayDuration.
    /// </summary>
    public float PlayDuration { get; set; }

    [ExtendedDataMember("SignInCount", DataMemberSerializationOptions.Required)]
    public int SignInCount { get; set; }

    [ExtendedDataMember("AdsViews", DataMemberSerializationOptions.Required)]
    public int AdsViews { get; set; }

    [ExtendedDataMember("M3Reached", DataMemberSerializationOptions.Required)]
    public int M3LevelReached { get; set; }

    [ExtendedDataMember("Retention", DataMemberSerializationOptions.Required)]
    public int Retention { get; set; }

    /// <summary>
    /// Carries no ExtendedDataMember attribute, unlike the members around it.
    /// </summary>
    public int LastUpdateTime { get; set; }

    [ExtendedDataMember("CoinsSpentCD", DataMemberSerializationOptions.Required)]
    public int CoinsSpendCurrentDay { get; set; }

    [ExtendedDataMember("AdsViewsCD", DataMemberSerializationOptions.Required)]
    public int AdsViewsCurrentDay { get; set; }

    /// <summary>
    /// Reading truncates the float, so 125.7 is stored as 125, and loading sets PlayDuration back
    /// to a whole number.
    /// </summary>
    [ExtendedDataMember("PlayDuration", DataMemberSerializationOptions.Required)]
    public int PlayDurationInt { get { return (int)PlayDuration; } set { PlayDuration = value; } }

    [ExtendedDataMember("InfLeftDuration", DataMemberSerializationOptions.Required)]
    public int InfLeftDuration { get; set; }

    [ExtendedDataMember("InfEndTime", DataMemberSerializationOptions.Required)]
    public int InfEndTime { get; set; }

    [ExtendedDataMember("CurFrRC", DataMemberSerializationOptions.Required)]
    public int CurrentFriendsRewardCount { get; set; }

    /// <summary>
    /// Private and declared with typeof(int), so the enum is stored as its numeric value and
    /// changed only through the flag methods below.
    /// </summary>
    [ExtendedDataMember("uinf", typeof(int), DataMemberSerializationOptions.Required)]
    private UINotificationsFlags UINotificationsFlags { get; set; }

    /// <summary>
    /// Settable only by UpdateSyncValue.
    /// </summary>
    [ExtendedDataMember("sync", DataMemberSerializationOptions.Required)]
    public string Sync { get; private set; }

    [ExtendedDataMember("dbC", DataMemberSerializationOptions.Required)]
    public int DailyBonusCounter { get; set; }

    [ExtendedDataMember("dbCT", DataMemberSerializationOptions.Required)]
    public int LastTimeUpdatedDailyBonus { get; set; }

    [ExtendedDataMember("lang", DataMemberSerializationOptions.Required)]
    public string UserLanguage { get; set; }

    [ExtendedDataMember("did", DataMemberSerializationOptions.Required)]
    public string DeviceId { get; set; }

    [ExtendedDataMember("pnrt", DataMemberSerializationOptions.Required)]
    private List<string> PushNotificationRewardTokens { get; set; }

    /// <summary>
    /// These two are the only members marked Optional rather than Required.
    /// </summary>
    [ExtendedDataMember("Invites", DataMemberSerializationOptions.Optional)]
    public int FriendsInvited { get; set; }

    [ExtendedDataMember("InviterSocialId", DataMemberSerializationOptions.Optional)]
    public string InviterSocialId { get; set; }

    public void UpdateBlock()
    {
        // The language name is stored lowercased.
        UserLanguage = Language.CurrentLanguage().ToString().ToLower();
        DeviceId = AppUtils.GetDeviceId();
    }

    public void FillByStartValues()
    {
        // Overwrites any loaded values: hearts start at the configured maximum, stars at
        // KeysOnStart, coins at zero and SignInCount at 1, so the first session counts as a
        // sign-in.
        Hearts = ResourceManager.GetGameSettings().maxHearts;
        Coins = 0;
        Stars = ResourceManager.GetGameSettings().KeysOnStart;
        Match3Level = 1;
        SignInCount = 1;
    }

    public void AddSignInCount()
    {
        // The counter rises even when no AnalyticsController exists; only the report is skipped.
        SignInCount++;
        
        if (MonoSingleton<AnalyticsController>.HasInstance)
        {
            MonoSingleton<AnalyticsController>.Instance.TrackNewSignIn(SignInCount);
        }
    }

    public bool IsRegistrationDayNow()
    {
        // True while less than one DAY_IN_SECONDS span has passed since CreateTime: with
        // CreateTime 1000 and span D, it holds for current times below 1000 + D.
        return DateTimeUtils.GetCurrentTime() < CreateTime + Constants.DAY_IN_SECONDS;
    }

    public void SetCompletedAchievementValue(SocialServices.AchievementIds id, bool value)
    {
        // Adds the id or overwrites its value, so repeated calls never throw on a duplicate key.
        if (CompletedAchievements.ContainsKey(id))
        {
            CompletedAchievements[id] = value;
        }
        else
        {
            CompletedAchievements.Add(id, value);
        }
    }

    public void ResetCurrentDayValues()
    {
        // Only the per-day counters reset; totals such as AdsViews keep their values.
        CoinsSpendCurrentDay = 0;
        AdsViewsCurrentDay = 0;
    }

    public bool CheckUINotificationFlags(UINotificationsFlags flags)
    {
        // True only if every bit in flags is set: stored 0b0101 passes a check for 0b0100 but
        // fails 0b0110. A zero mask always passes.
        return (UINotificationsFlags & flags) == flags;
    }

    public void AddUInotificationFlags(UINotificationsFlags flags)
    {
        UINotificationsFlags |= flags;
    }

    public void RemoveUINotificationflags(UINotificationsFlags flags)
    {
        // Clears just the given bits; other set bits and bits already clear stay as they are.
        UINotificationsFlags &= ~flags;
    }

    public void AddFUEFlags(FUEFlags add)
    {
        // Combines as the enum and stores back as an int: FUE 3 (FirstEnableStar and
        // FirstEnableCoin) plus DailyBonus 128 gives 131.
        var newFlags = (FUEFlags) FUE;
        FUE = (int) (newFlags | add);
    }

    public void UpdateSyncValue()
    {
        // Random.Range with ints excludes the upper bound, so the value lies from Int32.MinValue
        // to Int32.MaxValue - 1 and is kept as text.
        Sync = UnityEngine.Random.Range(Int32.MinValue, Int32.MaxValue).ToString();
    }

    public void AddRewardToken(string token)
    {
        // Null or empty tokens are ignored.
        if (string.IsNullOrEmpty(token))
            return;
        
        // The list starts null in a new instance and is created on the first add.
        if (PushNotificationRewardTokens == null)
        {
            PushNotificationRewardTokens = new List<string>();
        }

        // Duplicates are skipped, so each token appears once and a single Remove clears it.
        if (!PushNotificationRewardTokens.Contains(token))
        {
            PushNotificationRewardTokens.Add(token);
        }
    }

    public void RemoveRewardToken(string token)
    {
        if (PushNotificationRewardTokens == null)
            return;
        
        // Removes the token if present; an absent token changes nothing.
        PushNotificationRewardTokens.Remove(token);
    }

    public string GetNextRewardToken()
    {
        if (PushNotificationRewardTokens == null || PushNotificationRewardTokens.Count == 0)
            return null;
        // Peeks at the oldest token without removing it; callers drain the queue with
        // RemoveRewardToken.
        return PushNotificationRewardTokens[0];
    }
}
