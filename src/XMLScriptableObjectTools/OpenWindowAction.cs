/*
 * Opens the UI window named windowName and keeps the action running until that window is fully
 * closed; if no window by that name exists, the first Update finishes the action.
 */
using UnityEngine;

namespace XMLScriptableObjectTools
{
    public class OpenWindowAction : ScActionBase
    {
        public string windowName;
        private UIBaseWindow baseWindow;

        public override void Start()
        {
            base.Start();
            OpenWindow();
        }

        /// <summary>
        /// Waits for IsWindowCompletelyClosed, not merely for closing to begin.
        /// </summary>
        public override void Update()
        {
            if (baseWindow == null || baseWindow.IsWindowCompletelyClosed())
            {
                Finish();
            }
        }

        private void OpenWindow()
        {
            baseWindow = UIMainController.Instance.GetWindow<UIBaseWindow>(windowName);
            if (baseWindow != null)
            {
                baseWindow.OpenWindow();
            }
        }

        private void OnCloseJournalWindow(PopupCallbackParameters obj)
        {
        }
    }
}
