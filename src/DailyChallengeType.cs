// Kind of daily challenge, read from the server's "type" ("row", "normal", "loss") by DailyChallengeExtensions.
public enum DailyChallengeType
{
    Unknown,
    Row,
    Normal,
    ToFirstLoss
}
