/*
 * A reward created with an amount under the Coins reward type.
 */
using System;

public class FYCurrencyReward : BaseReward
{
    public FYCurrencyReward(int amount) : base(amount, RewardType.Coins)
    {

    }
    public override void ReceiveReward(bool purchase = false, bool ignoreSave = false)
    {
        throw new NotImplementedException();
    }
    public override string GetUIPrefabName()
    {
        throw new NotImplementedException();
    }
}
