using System;

/// <summary>
/// One reward as settings describe it: its kind, its amount and, for roulette rewards, the id of
/// the roulette or roulette item. BaseReward.CreateRewardByRewardData builds the reward from it.
/// </summary>
[Serializable]
public struct RewardData
{
    public RewardType type;
    public int amount;
    public string itemId;
}
