/*
 * Unloads the tutorial (FUE) stage named by stageName from the game FUE window and finishes in the
 * same frame.
 */

namespace XMLScriptableObjectTools
{
    public class HideFUEAction : ScActionBase
    {
        public string stageName; 
        private UIGameFUEWindow _fueWindow;

        public override void Start()
        {
            base.Start();
            HideFUE();
            Finish();
        }

        /// <summary>
        /// Unloads the stage again, so skipping the step leaves the same UI state as running it.
        /// </summary>
        public override void ForceFinish()
        {
            base.ForceFinish();
            HideFUE();
        }
        
        public void HideFUE()
        {
            _fueWindow = UIMainController.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
            _fueWindow.UnloadFUE(stageName);
        }
    }
}
