/// <summary>
/// Window with no behaviour of its own beyond UIBaseWindow.
/// </summary>
public class UIWaitingWindow : UIBaseWindow
{
}
