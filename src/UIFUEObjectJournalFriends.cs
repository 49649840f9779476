/*
 * Forces the journal open with escape blocked in stage 0, then in stage 1 re-enables escape and
 * opens the friends tab on the same window.
 */
using UnityEngine;

public class UIFUEObjectJournalFriends : UIRichFUEObject
{
	private UIQuestJournalWindow _journalWindow;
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

	public void OnSwitchStage0()
	{
		// Kept so stage 1 can use the window without looking it up again.
		_journalWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
		_journalWindow.PreventWindowEscape(true);

		UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
		gameWindow.ForceOpenJournal();
	}

	public void OnSwitchStage1()
	{
		_journalWindow.PreventWindowEscape(false);
		_journalWindow.OpenJournalFriendsTab(true);
	}
}
