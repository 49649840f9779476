/*
 * Bundles several booster rewards and grants them one by one in list order. Each is received with
 * purchase and ignoreSave both false, whatever flags the pack itself is given.
 */
using System;
using System.Collections.Generic;

public class BoostsPackReward : BaseReward
{
    private List<BoosterReward> _boosterRewards;

    public BoostsPackReward(List<BoosterReward> list)
    {
        _boosterRewards = list;
    }

    public override string GetUIPrefabName()
    {
        throw new NotImplementedException();
    }

    public override void ReceiveReward(bool purchase = false, bool ignoreSave = false)
    {
        _boosterRewards.ForEach(x =>
        {
            x.ReceiveReward(false, false);

        });
    }
}
