/// <summary>
/// A reward paired with the UI element its flying animation starts from.
/// </summary>
public class RewardAnimationData
{
    public UIAnimRewardElement uiElement;
    public BaseReward reward;
}
