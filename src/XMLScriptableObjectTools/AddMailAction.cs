/*
 * Adds a mail by id. With instantDisplay it looks the mail up and opens it in a popup, and claims
 * the mail when the popup is closed. The step finishes in Update once no popup exists or the popup
 * is completely closed. Without instant display, _mailPopup stays null, so the first Update
 * finishes the step.
 */
using UnityEngine;

namespace XMLScriptableObjectTools
{
    public class AddMailAction : ScActionBase
    {
        public string mailId;
        public bool instantDisplay;
        private Mail _mail;
        private UIBaseMailPopup _mailPopup;

        public AddMailAction()
        {

        }

        public override void Start()
        {
            base.Start();
            AddMail();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            AddMail();
        }

        public override void Update()
        {
            // This polls every frame, because finishing depends on the popup's close animation and
            // not only on the close callback.
            if (_mailPopup == null || _mailPopup.IsWindowCompletelyClosed())
                Finish();
        }

        private void AddMail()
        {
            if (instantDisplay)
            {
                _mail = GameController.Instance.MailSystem.GetMailById(mailId);
                _mailPopup = GameController.Instance.MailSystem.AddMailAndOpen(_mail, OnCloseMailPopupWindow);
            }
            else
            {
                GameController.Instance.MailSystem.AddMail(mailId);
            }
        }

        private void OnCloseMailPopupWindow(PopupCallbackParameters obj)
        {
            // This runs as the popup-close callback. It claims only a mail that was found by id.
            if(_mail != null)
                GameController.Instance.MailSystem.ClaimMail(_mail, true);
        }
    }
}
