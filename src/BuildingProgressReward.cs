/*
 * Advances the building named ObjectId to SkinId through Locations.ProgressBuilding. The roulette
 * may offer it only while Locations finds that building; daily challenges use the base rule, which
 * always accepts it.
 */
using System;

public class BuildingProgressReward : BaseReward
{
    public string ObjectId { get; private set; }
    public string SkinId { get; private set; }

    public BuildingProgressReward(string objectId, string skinId)
    {
        ObjectId = objectId;
        SkinId = skinId;
    }

    public override bool IsReceivableFromRoulette()
    {
        var building = GameController.Instance.Locations.GetBuildingByName(ObjectId);
        return building != null;
    }

    public override string GetUIPrefabName()
    {
        throw new NotImplementedException();
    }

    public override void ReceiveReward(bool purchase = false, bool ignoreSave = false)
    {
        GameController.Instance.Locations.ProgressBuilding(ObjectId, SkinId);
    }
}
