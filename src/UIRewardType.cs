/// <summary>
/// What a UIRewardWindow shows it has given.
/// </summary>
public enum UIRewardType
{
    Coins,
    Lifes,
    Facebook
}
