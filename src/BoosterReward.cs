/*
 * Grants a count of one booster type through GameController.AddBooster. The lowercased booster
 * name supplies the prefab name, the special-offer prefab and the analytics name, the last two
 * with a "booster_" prefix. Its coin value is the amount times the booster price from
 * GameSettings.
 */
using System;

public class BoosterReward : BaseReward
{
    private BoosterType _boosterType;

    public BoosterReward(BoosterType boosterType, RewardType rewardType, int amount) : base(amount, rewardType)
    {
        _boosterType = boosterType;
    }

    public BoosterType GetBoosterType()
    {
        return _boosterType;
    }

    public override string ToString()
    {
        return "BoosterReward";
    }

    public override void ReceiveReward(bool purchase = false, bool ignoreSave = false)
    {
        GameController.Instance.AddBooster(_boosterType, _amount);
    }

    public override string GetUIPrefabName()
    {
        return _boosterType.ToString().ToLower();
    }

    public override string GetUIPrefabNameSpecialOffers()
    {
        return "booster_" + _boosterType.ToString().ToLower();
    }

    public override int GetCoinsValue()
    {
        // Three boosters at a configured price of 50 give 150; a type with no boosterSettings
        // entry is priced by GetBoosterPrice's fallback value.
        return _amount * ResourceManager.GetGameSettings().GetBoosterPrice(_boosterType);
    }

    public override string GetUITextForFriendInvitation()
    {
        var res = base.GetUITextForFriendInvitation();
        // An "x" is added after the count, so amount 2 reads "2x"; amounts of 1 or less stay empty
        // because the base text is empty.
        return string.IsNullOrEmpty(res) ? string.Empty : res + "x";
    }

    public override string GetAnalyticsName()
    {
        return "booster_" + _boosterType.ToString().ToLower();
    }
}
