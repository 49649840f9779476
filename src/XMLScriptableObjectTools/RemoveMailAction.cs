/*
 * Deletes the mail with id mailId from the GameController's MailSystem, either in Start before
 * finishing at once or in ForceFinish, so both paths remove it.
 */
using UnityEngine;

namespace XMLScriptableObjectTools
{
    public class RemoveMailAction : ScActionBase
    {
        public string mailId;

        public override void Start()
        {
            base.Start();
            RemoveMail();
            Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            RemoveMail();
        }

        private void RemoveMail()
        {
            MonoSingleton<GameController>.Instance.MailSystem.RemoveMail(mailId);
        }
    }
}
