/// <summary>
/// Continue switches to the TasksForLevelAdvanced window; Close returns the game UI to its default
/// panel.
/// </summary>
public class UINotEnoughKeysWindow : UIBaseWindow
{
	public void SetData(int levelNum)
	{
	}
	
	public void ButtonContinueAction()
	{
		SwitchWindow("TasksForLevelAdvanced");
	}
	
	public void ButtonCloseAction()
	{
		UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").ShowDefaultPanel();
	}
}
