// Where the player is in a daily challenge. DailyChallengeHistory saves it by its number, so the order is kept.
public enum DailyChallengeState
{
    None,
    Progress,
    Completed,
    Failed
}
