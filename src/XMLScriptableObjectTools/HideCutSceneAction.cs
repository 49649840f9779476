/*
 * Leaves a cut-scene: it hides the dialogue bubble and cut-scene, releases the camera, and shows
 * the game UI's default panel again. Start does the hiding. Update waits until the dialogue window
 * reports Closed, and Finish then restores the default panel. A forced finish does every step at
 * once.
 */

namespace XMLScriptableObjectTools
{
    public class HideCutSceneAction : ScActionBase
    {
        private UICharacterDialogueWindow _dialogueWindow;
        
        public override void Start()
        {
            base.Start();
            HideCutScene();
        }

        public override void Finish()
        {
            ShowGameUIDefaultPanel();
            base.Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            HideCutScene();
            ShowGameUIDefaultPanel();
        }

        /// <summary>
        /// Relies on Start having set _dialogueWindow; the step ends on the first frame the window
        /// reaches the Closed state.
        /// </summary>
        public override void Update()
        {
            if (_dialogueWindow.CurrentState == UIBaseWindow.WindowState.Closed)
            {
                Finish();
            }
        }

        private void HideCutScene()
        {
            _dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
            _dialogueWindow.DialogueBubble.Hide();
            _dialogueWindow.HideCutScene();
            
            // Resets the camera target at Default priority and unfreezes the camera, so the player
            // can move it again after the scene.
            var gameCamera = MonoSingleton<GameController>.Instance.GetMainCamera();
            gameCamera.ResetTargetTransform(CameraController.CommandPriority.Default);
            gameCamera.IsFreezed = false;
            
            UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").HideCutScene();
        }

        private void ShowGameUIDefaultPanel()
        {
            UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").ShowDefaultPanel();
        }
    }
}
