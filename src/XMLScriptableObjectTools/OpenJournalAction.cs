/*
 * Opens the quest journal through the game UI. When openJournal is false, the step finishes in the
 * same frame. When it is true, the step stays active until the journal window is completely
 * closed, so the quest waits for the player to close it.
 */

namespace XMLScriptableObjectTools
{
    public class OpenJournalAction : ScActionBase
    {
        public bool openJournal;
        private UIQuestJournalWindow journalWindow;

        public override void Start()
        {
            base.Start();
            OpenJournal();
            if (openJournal == false)
            {
                Finish();
            }
        }

        public override void Update()
        {
            if (journalWindow.IsWindowCompletelyClosed())
            {
                Finish();
            }
        }

        private void OpenJournal()
        {
            journalWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");

            if (journalWindow != null)
            {
                var uiGameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
                if (uiGameWindow != null)
                {
                    uiGameWindow.OpenJournal();
                }
                // The flag is passed through to the journal, so the same value selects the photo
                // tab behaviour and whether the step waits.
                journalWindow.OpenStoryPhotoTab(openJournal);
            }
        }

        private void OnCloseJournalWindow(PopupCallbackParameters obj)
        {
        }
    }
}
