/*
 * Routes stages 0 and 1 of the level-with-star tutorial to their handlers after the base stage
 * switch.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFUELevelWithStar : UIRichFUEObject
{
	public override void SwitchStage(int stageIndex)
	{
		base.SwitchStage(stageIndex);

		switch (stageIndex)
		{
			case 0:
				OnSwitchStage0();
				break;
			case 1:
				OnCloseWindow();
				break;
		}
	}

	void OnSwitchStage0()
	{
	}
	
	/// <summary>
	/// Opens the journal's shop tab only when it is not already open.
	/// </summary>
	void OnSwitchStage1()
	{
		var journalWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
		
		if (!journalWindow.IsMyShopTabOpened)
		{
			journalWindow.OpenShopTab(true);
		}
	}

	void OnCloseWindow()
	{
		
	}
}
