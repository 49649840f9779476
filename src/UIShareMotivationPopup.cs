/*
 * Shares a level-completed post with login when the button is clicked; a SocialPostShared event
 * then closes the popup, which notifies any stored callback before the base close.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIShareMotivationPopup : UIPopupWindow
{
	public UIShareMotivationPopup()
	{
	}

	public override void ReceiveUIEvents(UIEventsArgs args)
	{
		UIEventType eventType = args.eventType;

		switch (eventType)
		{
		case UIEventType.SocialPostShared:
			CloseWindow();
			break;
		}
	}

	public override void CloseWindow()
	{
		if (_callback != null)
		{
			// The caller is notified before base.CloseWindow runs.
			_callback(new PopupCallbackParameters { CallbackType = PopupCallbackType.None });
		}
		base.CloseWindow();
	}

	public void OnShareButtonClick()
	{
		// The posted value is one less than GetMatch3Level; for example, 12 gives "11".
		string ss = (MonoSingleton<GameController>.Instance.GetMatch3Level() - 1).ToString();
		MonoSingleton<SocialController>.Instance.ShareWithLogin(SocialShareType.LevelCompleted, ss);
	}

}
