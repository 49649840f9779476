/*
 * Highlights the booster of the configured boosterType in the advanced match-3 task window. Stage
 * 0 blocks the window's escape, places the mask on the booster element and registers FUEUpdate;
 * stage 1, from OnBoosterButtonClick, unblocks escape and forwards the booster click to the
 * window.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFUEObjectUnlockBooster : UIRichFUEObject
{
	public BoosterType boosterType;
	public Transform circleMask;
	UIMatch3TaskAdvancedWindow _match3TaskWindow;
	UIBoosterElement _boosterElement;
	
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
		_match3TaskWindow = UIMainController.Instance.GetWindow<UIMatch3TaskAdvancedWindow>("TasksForLevelAdvanced");
		_match3TaskWindow.PreventWindowEscape(true);
		_boosterElement = _match3TaskWindow.GetBoosterElement(boosterType);

		if (_boosterElement != null)
		{
			circleMask.position = _boosterElement.transform.position;
		}
		
		SetUpdateAction(FUEUpdate);
	}
	
	void OnSwitchStage1()
	{
		_match3TaskWindow.PreventWindowEscape(false);
		_match3TaskWindow.OnBoosterButtonClick(boosterType, false);
	}

	public void OnBoosterButtonClick()
	{
		SwitchStage(1);
	}

	void FUEUpdate()
	{
		// Moves the mask only during the window's opening animation, so it follows the element
		// while the window animates in.
		if(_match3TaskWindow != null && _boosterElement != null && _match3TaskWindow.CurrentState == UIBaseWindow.WindowState.OpenAnimation)
		{
			circleMask.position = _boosterElement.transform.position;
		}
	}
}
