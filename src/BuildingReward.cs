/*
 * Unlocks a plantation element taken from the magic box. ReceiveReward unlocks it in the
 * plantation, tells open windows the magic box changed and queues a RunZeroQuestsGameEvent. It
 * then hands the "dc_win_garden" hint to the garden-load helper. BuildingId also serves as the
 * analytics name and as the social-share payload.
 */
using System;
using Assets.Scripts.Core;
using UnityEngine;

public class BuildingReward : BaseReward
{
    public string BuildingId { get; private set; }

    public BuildingReward(string buildingId)
    {
        BuildingId = buildingId;
    }

    public override string GetUIPrefabName()
    {
        throw new NotImplementedException();
    }

    public override bool IsReceivableFromDCh()
    {
        var plantElement = GameController.Instance.MagicBox.GetPlantElementByName(BuildingId);
        // An id missing from the magic box is never receivable, and neither is an element that is
        // already unlocked.
        if(plantElement == null) return false;
        return plantElement.Unlocked != true;
    }

    public override void ReceiveReward(bool purchase = false, bool ignoreSave = false)
    {
        var building = GameController.Instance.MagicBox.GetPlantElementByName(BuildingId);
        GameController.Instance.Plantation.UnlockPlantation(building);
        UIMainController.Instance.NotifyActiveWindows(new UIEventsArgs { eventType = UIEventType.MagicBoxUpdated });
        GameController.Instance.GardenSceneGameEventsQueue.Enqueue(new RunZeroQuestsGameEvent());
        GameController.Instance.AddActionOnGardenLoadOrInvoke(() =>
        {
            GameController.Instance.FUE.TryShowFUEConditionsByName("dc_win_garden", false);
        });
    }

    public override string GetAnalyticsName()
    {
        return BuildingId;
    }

    public override SocialShareData GetSocialShareData()
    {
        return new SocialShareData(SocialShareType.PlantUnlocked, BuildingId);
    }
}
