/*
 * Walks the building-customization tutorial: stage 1 selects a building skin in the customize
 * window and stage 2 presses its accept button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFUEObjectCustomization : UIRichFUEObject
{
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

	public void OnSwitchStage1(int buildingIndex = 0)
	{
		var customizeWindow = UIMainController.Instance.GetWindow<UICustomizeBuildingWindow>("CustomizeBuilding");
		customizeWindow.SelectBuildingSkin(buildingIndex);
	}
	
	void OnSwitchStage2()
	{
		var customizeWindow = UIMainController.Instance.GetWindow<UICustomizeBuildingWindow>("CustomizeBuilding");
		customizeWindow.OnAcceptButtonClick();
	}

	public void OnCustomizeButtonClick(int buildingIndex)
	{
		// Calls the base switch directly so the override's stage 1 handler doesn't also run with
		// index 0, then selects the clicked building.
		base.SwitchStage(1);
		OnSwitchStage1(buildingIndex);
	}
}
