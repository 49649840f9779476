/*
 * Opens the journal with escape blocked at stage 1, then at stage 2 re-enables escape and
 * completes the first quest element found, if any.
 */
using UnityEngine;

public class UIFUEObjectOpenJournal : UIRichFUEObject
{
	private UIQuestJournalWindow _journalWindow;
	public override void SwitchStage(int stageIndex)
	{
		base.SwitchStage(stageIndex);

		switch (stageIndex)
		{
			case 1:
				OnSwitchStage1();
				break;
			case 2:
				OnSwitchStage2();
				break;
		}
	}

	void OnSwitchStage1()
	{
		_journalWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
		_journalWindow.PreventWindowEscape(true);

		UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
		gameWindow.OpenJournal();
	}

	void OnSwitchStage2()
	{
		// While the tutorial window is hidden stage 2 does nothing, so escape stays blocked.
		if (!_fueWindow.IsWindowVisible())
		{
			return;
		}

		_journalWindow.PreventWindowEscape(false);

		UIQuestElement availableElement = _journalWindow.questsContainer.GetFirstQuestElement();
		if (availableElement != null)
		{
			availableElement.OnButtonCompleteClick();
		}
	}

	public void OnJournalButtonClick()
	{
		SwitchStage(1);
	}

	public void OnStartQuestButtonClick()
	{
		SwitchStage(2);
	}
}
