/*
 * Starts a cut-scene from the game UI unless the character dialogue window is already visible. It
 * then keeps the quest step open until that dialogue window's state is Closed.
 */

namespace XMLScriptableObjectTools
{
    public class ShowCutSceneAction : ScActionBase
    {
        private UICharacterDialogueWindow _dialogueWindow;
        
        public override void Start()
        {
            base.Start();

                _dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");

                // The cut-scene is opened only when the dialogue window is not already visible.
                if (!IsDialogueWindowOpened())
                {
                    UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").OpenCutScene();
                }
        }
        

        public override void Finish()
        {
            base.Finish();
        }

        public override void Update()
        {
            // Ends on the first frame the dialogue window reports Closed.
            if (_dialogueWindow.CurrentState == UIBaseWindow.WindowState.Closed)
            {
                Finish();
            }
        }

        private bool IsDialogueWindowOpened()
        {
            return _dialogueWindow.IsWindowVisible();
        }

        private void OnDialogueWindowCallback(PopupCallbackParameters obj)
        {
        }
    }
}
