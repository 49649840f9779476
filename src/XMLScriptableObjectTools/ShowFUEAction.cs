/*
 * Shows a named tutorial stage in one of two ways: it opens the tutorial window right away, or it
 * queues a highest-priority popup event for the garden scene. Start and ForceFinish both go
 * through ShowFUE. The one exception is outside production, when the general settings turn the
 * garden-scene tutorial off; then nothing is shown or queued. Start calls Finish straight after
 * showing or queuing, so the action never waits for the tutorial window to close.
 */
using System;
using UnityEngine;

namespace XMLScriptableObjectTools
{
    /// <summary>
    /// Represent the Sc Action class which show the FUE tutorial on Screen.
    /// </summary>
    public class ShowFUEAction : ScActionBase
    {
        /// <summary>
        /// Sets the stage name.
        /// </summary>
        public string stageName;
        /// <summary>
        /// Stage should be shown immediately or not.
        /// </summary>
        public bool immediately;
        /// <summary>
        /// The FUE tutorial window.
        /// </summary>
        private UIGameFUEWindow _fueWindow;

		/// <summary>
		/// This method is called when action starts.
		/// </summary>
		public override void Start()
        {
            base.Start();
            GeneralSettings l_GeneralSettings = ResourceManager.GetGeneralSettings();
            // The skip needs both conditions, so in a production environment the
            // disableGardenSceneFUE flag has no effect and the stage is always shown.
            if (l_GeneralSettings.environment != GeneralSettings.Environment.Production && l_GeneralSettings.disableGardenSceneFUE)
            {
                Finish();
                return;
            }
            ShowFUE();
            Finish();
        }

		/// <summary>
		/// This method is used to call finish method forcefully before the action is complete if needed.
		/// </summary>
		public override void ForceFinish()
        {
            base.ForceFinish();
            // ForceFinish also shows or queues the stage, so cutting the action short still gives
            // the player the tutorial, under the same settings check as Start.
            GeneralSettings l_GeneralSettings = ResourceManager.GetGeneralSettings();
            if (l_GeneralSettings.environment != GeneralSettings.Environment.Production && l_GeneralSettings.disableGardenSceneFUE)
            {
                return;
            }
            ShowFUE();
        }

		/// <summary>
		/// This method shows the FUE game event.
		/// </summary>
		public void ShowFUE()
        {
            // When immediately is true the window is opened and loaded now; when false the same
            // open-then-load steps run later, when the queued event hands its window to the
            // delegate.
            if (immediately)
            {
                _fueWindow = UIMainController.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
                _fueWindow.OpenWindow();
                _fueWindow.LoadFUE(stageName, null);
            }
            else
            {
                // The delegate reads stageName through the action instance when the event runs,
                // not when it is queued; stageName is also passed as the event's last argument
                // next to Highest priority.
                MonoSingleton<GameController>.Instance.GardenSceneGameEventsQueue.Enqueue(new ShowPopupGameEvent<UIGameFUEWindow>("GameFUE",
                        delegate(UIGameFUEWindow x)
                        {
                            x.OpenWindow();
                            x.LoadFUE(stageName, null);
                        },
                        GameEventsPriority.Highest,
                        stageName
                    ));
            }
        }
    }
}
