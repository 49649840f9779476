/*
 * A reward that marks a building skin as purchased, then applies it to the building in its post
 * action. ReceiveReward only sets the flag; the visible change waits for DoPostAction.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SimpleCustomizationReward : BaseReward
{
    public SimpleCustomizationReward(string objectId, string skinId)
    {
        ObjectId = objectId;
        SkinId = skinId;
    }

    public string ObjectId { get; private set; }

    public string SkinId { get; private set; }

    /// <summary>
    /// Daily challenges require a building that is no longer in its default state and a skin that
    /// exists and is not yet purchased.
    /// </summary>
    public override bool IsReceivableFromDCh()
    {
        var building = GameController.Instance.Locations.GetBuildingByName(ObjectId);
        return building != null && !building.IsDefaultState()
            && building.SkinOptions.ContainsKey(SkinId) && !building.SkinOptions[SkinId].Purchased;
    }

    /// <summary>
    /// The roulette asks for a customizable building instead of a non-default one; the skin checks
    /// are the same.
    /// </summary>
    public override bool IsReceivableFromRoulette()
    {
        var building = GameController.Instance.Locations.GetBuildingByName(ObjectId);
        return building != null && building.IsCustomizable() 
            && building.SkinOptions.ContainsKey(SkinId) && !building.SkinOptions[SkinId].Purchased;
    }

    public override string GetUIPrefabName()
    {
        throw new NotImplementedException();
    }

    public override void ReceiveReward(bool purchase = false, bool ignoreSave = false)
    {
        var building = GameController.Instance.Locations.GetBuildingByName(ObjectId);
        if (building != null && building.SkinOptions.ContainsKey(SkinId))
        {
            building.SkinOptions[SkinId].Purchased = true;
        }
    }

    public override string GetAnalyticsName()
    {
        // Builds "ObjectId.SkinId", e.g. "A" and "B" give "A.B".
        return string.Format("{0}.{1}", ObjectId, SkinId);
    }

    public override void DoPostAction()
    {
        var building = GameController.Instance.Locations.GetBuildingByName(ObjectId);
        if (building != null)
        {
            // Applies the skin found by SkinId through TryUpdateCustomization.
            building.TryUpdateCustomization(building.SkinOptions[SkinId]);
        }
    }
}
