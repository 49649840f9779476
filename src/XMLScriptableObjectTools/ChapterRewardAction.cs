/*
 * Grants the chapter reward by mail. It builds the mail id from the quest's chapter id, queues
 * that mail to open in a popup, and when the popup closes it claims the mail and tracks the
 * chapter as restored. Both Start and the popup callback call Finish.
 */
using UnityEngine;

namespace XMLScriptableObjectTools
{
    public class ChapterRewardAction : ScActionBase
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
            // For a chapter id of Chapter1, the mail id is Chapter1Reward.
            string mailId = $"{chapterId}Reward";

            _mail = GameController.Instance.MailSystem.GetMailById(mailId);
            GameController.Instance.MailSystem.AddMailAndOpenInQueue(_mail, OnCloseMailPopupWindow, chapterId);
        }

        private void OnCloseMailPopupWindow(PopupCallbackParameters obj)
        {
            // When no mail was found, nothing is claimed or tracked, but the action still
            // finishes.
            if(_mail != null)
            {
                GameController.Instance.MailSystem.ClaimMail(_mail, true);

                if(AnalyticsController.HasInstance)
                {
                    string chapterId = ParentQuest.ParentDay.ParentChapter.Id;
                    AnalyticsController.Instance.TrackLocationRestored(chapterId);
                }
            }

            Finish();
        }
        
        #endregion
        
    }
}
