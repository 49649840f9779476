/*
 * A reward tied to a quest id that, when received, queues a RunZeroQuestsGameEvent on the garden
 * scene event queue. The id is used only for logging and analytics.
 */
using System;
using System.Linq;
using UnityEngine;

public class QuestEnabledReward : BaseReward
{
    public QuestEnabledReward(string questId)
    {
        QuestId = questId;
    }

    public string QuestId { get; private set; }

    public override string GetUIPrefabName()
    {
        throw new NotImplementedException();
    }

    public override void ReceiveReward(bool purchase = false, bool ignoreSave = false)
    {
        Debug.LogError("Enqueue run zero quest from quest enabled reward " + QuestId);
        // The event runs later through the garden events queue, not at once.
        GameController.Instance.GardenSceneGameEventsQueue.Enqueue(new RunZeroQuestsGameEvent());
    }

    public override string GetAnalyticsName()
    {
        return QuestId;
    }
}
