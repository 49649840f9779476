/*
 * Hides the character dialogue bubble and panel, then keeps the quest step open until the dialogue
 * window's hide animation stops playing.
 */

namespace XMLScriptableObjectTools
{
    public class HideTextAction : ScActionBase
    {
        private UICharacterDialogueWindow _dialogueWindow;
        
        public override void Start()
        {
            base.Start();

            _dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");

            _dialogueWindow.DialogueBubble.Hide();
            
            // The false argument is passed through to the window and is the same in the forced
            // path.
            _dialogueWindow.HideDialoguePanel(false);
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            
            _dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");

            // The forced path hides only a window that is completely open, so a window that is
            // closed or mid-transition is left as it is.
            if (_dialogueWindow.IsWindowCompletelyOpen())
            {
                _dialogueWindow.DialogueBubble.Hide();
            
                _dialogueWindow.HideDialoguePanel(false);
            }
        }

        public override void Update()
        {
            // The step ends on the first frame no dialogue animation is playing, including the
            // first Update if nothing was animating.
            if (!_dialogueWindow.dialogueAnimation.IsAnimationPlaying())
            {
                Finish();
            }
        }

        private bool IsDialogueWindowOpened()
        {
            return _dialogueWindow.IsWindowVisible();
        }
    }
}
