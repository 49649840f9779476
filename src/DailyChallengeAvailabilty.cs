// Why a daily challenge can or cannot be played now (DailyChallenge.GetAvailability checks in this order).
public enum DailyChallengeAvailabilty
{
    Available,
    InsufficientM3Level,
    QuestConditionNotFulfilled,
    BuildingAvailable,
    DailyLoginsLimitReached,
    RequirementNotCompleted,
    Expired,
    RewardNotAvailable
}
