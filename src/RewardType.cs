/// <summary>
/// Kind of a reward. Reward data names it by its name (RewardsList and PetAnimal parse it with
/// Enum.Parse, ignoring case), and serialized reward lists keep its number, so new kinds go last.
/// BaseReward.CreateRewardByType turns a kind and an amount into a reward object.
/// </summary>
public enum RewardType
{
    Coins,
    BoosterHammer,
    BoosterTwoBombs,
    BoosterLightning,
    BoosterDynamiteAndLightning,
    BoosterSwap,
    BoosterDepthBomb,
    BoosterMegaBomb,
    LivesRefill,
    OneLiveRefill,
    RandomCoins,
    InfiniteLives,
    Keys,
    Frendies,
    RouletteSpin,
    RouletteItem
}
