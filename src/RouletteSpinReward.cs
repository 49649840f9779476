/*
 * A reward that grants one free spin of the roulette named by RouletteId. It has a zero amount,
 * and its prefab and analytics names are built from that id.
 */
using UnityEngine;

public class RouletteSpinReward : BaseReward
{
    public RouletteSpinReward(string pRouletteId) : base(0, RewardType.RouletteSpin)
    {
        RouletteId = pRouletteId;
    }

    public string RouletteId { get; private set; }

    public override string GetUIPrefabName()
    {
        return "RouletteSpin_" + RouletteId;
    }

    public override void ReceiveReward(bool purchase = false, bool ignoreSave = false)
    {
        GameController.Instance.Roulette.AddFreeSpin(RouletteId);
    }

    public override string GetAnalyticsName()
    {
        return "roulette_" + RouletteId;
    }

    public override string GetFullAnalyticsName()
    {
        // Same as the short name, so no amount is added to the full analytics name.
        return GetAnalyticsName();
    }
}
