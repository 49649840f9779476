/// <summary>
/// Grants its amount in coins through GameController.AddCoins, passing the negated purchase flag
/// and ignoreSave unchanged. Both its coin value and its received-coins value equal the amount, and
/// "coins" is its prefab and analytics name.
/// </summary>
public class CoinsReward : BaseReward
{
    public CoinsReward(int amount) : base(amount, RewardType.Coins)
    {
    }

    public override string ToString()
    {
        return "CoinsReward";
    }

    public override void ReceiveReward(bool purchase = false, bool ignoreSave = false)
    {
        GameController.Instance.AddCoins(_amount, !purchase, ignoreSave); //В баке покупка записывается без VirtualCurrencyEvent
    }

    public override string GetUIPrefabName()
    {
        return "coins";
    }

    public override int GetCoinsValue()
    {
        return _amount;
    }

    public override int GetReceivedCoinsValue()
    {
        return _amount;
    }

    public override string GetAnalyticsName()
    {
        return "coins";
    }
}
