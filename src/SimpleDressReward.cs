/*
 * A reward that unlocks a character dress skin and, in its post action, queues the magic box
 * wardrobe popup with the daily-challenge win FUE. Unlike DressReward, the popup is always queued
 * from DoPostAction regardless of the active scene, and the dress is not moved to the top of the
 * wardrobe.
 */
using System;
using UnityEngine;

public class SimpleDressReward : BaseReward
{
    public SimpleDressReward(string dressId)
    {
        DressId = dressId;
    }

    public string DressId { get; private set; }

    public override string GetUIPrefabName()
    {
        throw new NotImplementedException();
    }

    public override void ReceiveReward(bool purchase = false, bool ignoreSave = false)
    {
        var skin = GameController.Instance.MagicBox.GetCharacterSkinByName(DressId);
        // An unknown skin id only logs, and only in debug mode.
        if (skin != null)
        {
            skin.Unlocked = true;
            AnalyticsController.Instance.TrackChallangeSkinUnlocked(DressId);
        }
        else if (ResourceManager.GetGeneralSettings().DebugMode)
            Debug.LogErrorFormat("Reward is received but Skin id: {0} not found in character", DressId);
    }

    public override bool IsReceivableFromDCh()
    {
        var skin = GameController.Instance.MagicBox.GetCharacterSkinByName(DressId);
        // Offered only while the skin exists and is still locked.
        return skin != null && !skin.Unlocked;
    }

    public override bool IsReceivableFromRoulette()
    {
        var skin = GameController.Instance.MagicBox.GetCharacterSkinByName(DressId);
        return skin != null && !skin.Unlocked;
    }

    public override string GetAnalyticsName()
    {
        return DressId;
    }

    public override void DoPostAction()
    {
        // Open windows are told the magic box changed before the popup is queued at highest
        // priority.
        UIMainController.Instance.NotifyActiveWindows(new UIEventsArgs() { eventType = UIEventType.MagicBoxUpdated });
        GameController.Instance.GardenSceneGameEventsQueue.Enqueue(new ShowPopupGameEvent<UIMagicBoxWindow>("MagicBox", x => {
            UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").ForceOpenMagicBox();
            x.OpenJournalWardrobeTab(true);

            var dC = GameController.Instance.DailyChallenges;
            // Sets the FUE step to WonDc, then shows "dc_win" for this dress after 0.85 seconds.
            dC.ChangeFUEStep(DailyChallengeSystem.FUEsStep.WonDc);
            InvokeHelper.Invoke(() => dC.ShowFUE("dc_win", new DCFUEParams() { SkinName = DressId }), 0.85f);
        }, GameEventsPriority.Highest, "challenhge_reward"));
    }
}
