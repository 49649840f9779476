/*
 * Tutorial overlay with a text box, a mask, and Alice on either side. While open it stays in the
 * foreground and the escape button is blocked.
 */
using UnityEngine;
using UnityEngine.Events;

public class UIMatch3FUEWindow : UIBaseWindow
{
	public RectTransform textPanel;
	public TMPro.TMP_Text textElement;
	public Transform root;
	public UIImageMaskController mask;
	public UITweenMoveAnimation tween;
	
	public UnityAction onClose, onComplete;

	public GameObject leftAlice, rightAlice;

	public override void OpenWindow()
	{
		base.OpenWindow();
		BringToTheForeground();
		UIMainController.Instance.BlockEscapeButton = true;
	}

	public override void CloseWindow()
	{
		base.CloseWindow();
		UIMainController.Instance.BlockEscapeButton = false;
	}
	
	/// <summary>
	/// Each callback is cleared after it runs, so it fires at most once. This method does not call
	/// CloseWindow itself.
	/// </summary>
	public void CloseWindowButtonAction()
	{
		EventHelper.SafeCall(onClose);
		onClose = null;
	}

	/// <summary>
	/// Runs onComplete first, then onClose.
	/// </summary>
	public void CloseWindowByButton()
	{
		EventHelper.SafeCall(onComplete);
		onComplete = null;
		
		CloseWindowButtonAction();
	}

	public void ShowTextBox(string localizationTextKey)
	{
		textPanel.gameObject.SetActive(true);
		textElement.text = Language.Get(localizationTextKey, "FUE");
	}

	public void HideTextBox()
	{
		textPanel.gameObject.SetActive(false);
	}
	
	public void ChangeAliceSide(int side)
	{
		// 0 hides both Alice images, 1 shows the left one, and any other value shows the right
		// one.
		if (side == 0)
		{
			leftAlice.SetActive(false);
			rightAlice.SetActive(false);
		}
		else
		{
			bool left = side == 1;
			leftAlice.SetActive(left);
			rightAlice.SetActive(!left);
		}
	}
}
