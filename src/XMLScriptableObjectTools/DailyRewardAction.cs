/*
 * Grants the reward for the quest's day by mail, keyed by chapter and day. The popup callback
 * claims the mail and, when analytics exists, reports the day as finished. ForceFinish also grants
 * the reward, so a skipped step still queues the mail.
 */
using Assets.Scripts.Core;
using UnityEngine;

namespace XMLScriptableObjectTools
{
    public class DailyRewardAction : ScActionBase
    {
        #region Fields

        private Mail _mail;
       
        #endregion
       
        #region Override methods

        public override void Start()
        {
            base.Start();

            GetReward();
            Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            GetReward();
        }

        #endregion
        
        #region Private methods

        private void GetReward()
        {
            string chapterId = ParentQuest.ParentDay.ParentChapter.Id;
            int dayId = ParentQuest.ParentDay.Id;
            // For chapter id Ch2 and day 3, the mail id is Ch2Day3Reward.
            string mailId = $"{chapterId}Day{dayId}Reward";

            _mail = GameController.Instance.MailSystem.GetMailById(mailId);
            // No chapter id is passed here, unlike the chapter reward.
            GameController.Instance.MailSystem.AddMailAndOpenInQueue(_mail, OnCloseMailPopupWindow, null);
        }

        private void OnCloseMailPopupWindow(PopupCallbackParameters obj)
        {
            if(_mail != null)
            {
                GameController.Instance.MailSystem.ClaimMail(_mail, true);

                // Without an analytics instance only tracking is skipped, and the mail is still
                // claimed.
                if(AnalyticsController.HasInstance)
                {
                    string chapterId = ParentQuest.ParentDay.ParentChapter.Id;
                    int dayId = ParentQuest.ParentDay.Id;
                    AnalyticsController.Instance.TrackDayFinished(chapterId, dayId);
                }
            }
            
            Finish();
        }

        #endregion
        
    }
}
