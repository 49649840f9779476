/*
 * Shows one character's dialogue line and keeps the action running until the dialogue animation
 * stops. Start gets the dialogue window and opens the game UI cut scene only if that window is not
 * already visible. It shows the dialogue panel only if the panel is hidden, then passes the name,
 * text and name position to the window. Update checks the window each frame and calls Finish once
 * the animation is no longer playing.
 */
using UnityEngine;

namespace XMLScriptableObjectTools
{
    /// <summary>
    /// Represent the Sc Action class which shows text on the screen.
    /// </summary>
    public class ShowTextAction : ScActionBase
    {
        /// <summary>
        /// Sets the character name.
        /// </summary>
        public string CharacterName;
        /// <summary>
        /// Sets the dialogue text.
        /// </summary>
        public string Text;
        /// <summary>
        /// Sets and gets the dialogue Id.
        /// </summary>
        public string DialogueId;
        /// <summary>
        /// Sets and gets the dialogue name position.
        /// </summary>
        public DialogueNamePosition NamePosition;
        /// <summary>
        /// The dialogue window.
        /// </summary>
        private UICharacterDialogueWindow _dialogueWindow;

		/// <summary>
		/// This method is called when action starts.
		/// </summary>
        public override void Start()
        {
            base.Start();
            _dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
            // Skipping OpenCutScene when the dialogue window is already visible means back-to-back
            // lines start the cut scene only once and reuse the open window.
            if (!IsDialogueWindowOpened())
            {
                UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").OpenCutScene();
            }
            if (!IsDialoguePanelShown())
            {
                _dialogueWindow.ShowDialoguePanel();
            }
            _dialogueWindow.ShowDialogText(CharacterName, Text, NamePosition);
		}

        public override void Finish()
        {
            base.Finish();
        }

		/// <summary>
		/// This method is called once per frame.
		/// </summary>
		public override void Update()
        {
            // Before Start has stored the window, or while the window has no animation, Update
            // returns early, so in that case the action never finishes on its own.
            if (_dialogueWindow == null || _dialogueWindow.dialogueAnimation == null)
            {
                return;
            }
            // Finish is called on the first frame the animation is not playing, including a frame
            // where it has already ended.
            if (!_dialogueWindow.dialogueAnimation.IsAnimationPlaying())
            {
                Finish();
            }
        }
        
		/// <summary>
		/// Determines if the dialogue window is opened.
		/// </summary>
		/// <returns>The dialogue window opened.</returns>
		private bool IsDialogueWindowOpened()
        {
            return _dialogueWindow.IsWindowVisible();
        }

		/// <summary>
		/// Determines if the dialogue panel is shown.
		/// </summary>
		/// <returns><c>true</c> if the dialogue panel is shown; otherwise, <c>false</c>.</returns>
		private bool IsDialoguePanelShown()
        {
            return _dialogueWindow.IsDialoguePanelShown;
        }
    }
}
