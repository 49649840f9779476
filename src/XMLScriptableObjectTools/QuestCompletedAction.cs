/*
 * Marks the parent quest complete: it reports the quest Id to analytics when an
 * AnalyticsController exists and tells the GameController the quest is completed, either from
 * Start through Finish or directly from ForceFinish.
 */
using UnityEngine;

namespace XMLScriptableObjectTools
{
    public class QuestCompletedAction : ScActionBase
    {
        public override void Start()
        {
            base.Start();
            TrackQuestCompleted();
            Finish();
        }

        public override void Finish()
        {
            base.Finish();
            MonoSingleton<GameController>.Instance.QuestCompleted(ParentQuest);
        }

        /// <summary>
        /// Repeats both steps itself instead of calling this Finish.
        /// </summary>
        public override void ForceFinish()
        {
            base.ForceFinish();
            TrackQuestCompleted();
            MonoSingleton<GameController>.Instance.QuestCompleted(ParentQuest);
        }

        private void TrackQuestCompleted()
        {
            if (MonoSingleton<AnalyticsController>.HasInstance)
            {
                MonoSingleton<AnalyticsController>.Instance.TrackQuestCompleted(ParentQuest.Id);
            }
        }
    }
}
