/*
 * Guides the player to the journal's history-photos tab. Stage 0 opens the journal with escape
 * blocked and keeps that window, stage 1 (tab click) opens the tab, and stage 2 (close button)
 * re-enables escape and closes the tutorial window; stages 1 and 2 rely on stage 0 having run.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFUEObjectHistoryPhotos : UIRichFUEObject
{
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
			case 2:
				OnSwitchStage2();
				break;
		}
	}

	public void OnSwitchStage0()
	{
		_journalWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
		_journalWindow.PreventWindowEscape(true);
		
		UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
		gameWindow.OpenJournal();
	}
	
	public void OnSwitchStage1()
	{
		_journalWindow.OpenHistoryPhotosTab(true);
	}
	
	public void OnSwitchStage2()
	{
		_journalWindow.PreventWindowEscape(false);
		_fueWindow.CloseWindow();
	}
	
	public void OnHistoryPhotosTabClick()
	{
		SwitchStage(1);
	}
	
	public void OnCloseButtonClick()
	{
		SwitchStage(2);
	}
}
