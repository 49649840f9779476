/*
 * Forces the journal open with escape blocked in stage 0; stage 1, triggered by
 * OnHistoryPhotosTabClick, re-enables escape and opens the story-photo tab.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFUEObjectStoryPhotos : UIRichFUEObject
{
    /// <summary>
    /// Set in stage 0 and reused by stage 1.
    /// </summary>
    UIQuestJournalWindow _journalWindow;
	public override void SwitchStage(int stageIndex)
	{
		base.SwitchStage(stageIndex);

		switch (stageIndex)
		{
			case 0:
				OnSwitchStage0();
				break;
			case 1:
				OnSwitchStage1();
				break;
		}
	}

	void OnSwitchStage0()
	{
		_journalWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
		_journalWindow.PreventWindowEscape(true);

		UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
		gameWindow.ForceOpenJournal();
	}
	
	void OnSwitchStage1()
	{
		_journalWindow.PreventWindowEscape(false);
		_journalWindow.OpenStoryPhotoTab(true);
	}

	public void OnHistoryPhotosTabClick()
	{
		SwitchStage(1);
	}
}
