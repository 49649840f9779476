/*
 * Highlights the first mail notification on the game UI in stage 0 and, when the player taps it
 * (OnMailClick), clicks that notification in stage 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFUEObjectNewMail : UIRichFUEObject
{
	public Transform circleMask;
	UIMailNotificationElement _mailNotificationElement;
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
		var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
		var notificationPanel = gameWindow.notificationsPanel;
		_mailNotificationElement = notificationPanel.GetFirstMailNotification();

		// With no mail notification the mask is not moved and stage 1 does nothing.
		if (_mailNotificationElement != null)
		{
			circleMask.position = _mailNotificationElement.transform.position;
		}
	}
	
	public void OnSwitchStage1()
	{
		if (_mailNotificationElement != null)
		{
			_mailNotificationElement.OnButtonClick();
		}
	}
	
	public void OnMailClick()
	{
		SwitchStage(1);
	}
}
