/*
 * Sets the picture of one named object in the character dialogue window and completes at once, so
 * the story continues in the same step.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace XMLScriptableObjectTools
{
    public class ChangeDialogueSpriteAction : ScActionBase
    {
        #region Fields

        public string dialogueObjectName;
        public string spriteName;
        public DialogueGameObjectSpriteType spriteType;

        private UICharacterDialogueWindow _dialogueWindow;

        #endregion

        #region Override methods

        public override void Start()
        {
            base.Start();

            // The window is fetched by its registered name on every start, not reused from an
            // earlier run of this action.
            _dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
            _dialogueWindow.ChangeDialogueSprite(dialogueObjectName, spriteType, spriteName);
            Finish();
        }

        public override void Finish()
        {
            base.Finish();
        }

        #endregion
    }
}
