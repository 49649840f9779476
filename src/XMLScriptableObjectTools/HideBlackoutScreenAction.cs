/*
 * Hides the game window's blackout screen and ends the quest step once its GameObject has become
 * inactive, so the quest waits for the hide to complete.
 */

namespace XMLScriptableObjectTools
{
    public class HideBlackoutScreenAction : ScActionBase
    {
        private UIBlackoutScreen _blackoutScreen;
        
        public override void Start()
        {
            base.Start();
            
            _blackoutScreen = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").blackoutScreen;
            _blackoutScreen.Hide();
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void Update()
        {
            if (!_blackoutScreen.gameObject.activeSelf)
            {
                Finish();
            }
        }

        /// <summary>
        /// Fetches the screen again because Start may not have run when the step is skipped.
        /// </summary>
        public override void ForceFinish()
        {
            _blackoutScreen = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").blackoutScreen;
            _blackoutScreen.Hide();
        }
    }
}
