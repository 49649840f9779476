/*
 * Starts a dialogue animation on a named object in the character dialogue window and stays active
 * until that object stops animating.
 */
using UnityEngine;

namespace XMLScriptableObjectTools
{
    public class DialogueAnimationAction : ScActionBase
    {
        #region Fields

        public string dialogueObjectName;
        public DialogueObjectActionType type;
        public string actionValue;

        private UICharacterDialogueWindow _dialogueWindow;

        #endregion

        #region Override methods

        public override void Start()
        {
            base.Start();

            _dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
            _dialogueWindow.PlayDialogueAnimation(dialogueObjectName, type, actionValue);
        }

        public override void Finish()
        {
            base.Finish();
        }

        /// <summary>
        /// Polls the window on each update and finishes once the animation is over. It relies on
        /// Start having set the window first.
        /// </summary>
        public override void Update()
        {
            if(!_dialogueWindow.IsAnimationPlaying(dialogueObjectName))
            {
                Finish();
            }
        }

        #endregion
    }
}
