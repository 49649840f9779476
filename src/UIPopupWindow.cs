/// <summary>
/// Base popup that keeps one callback per opening: OpenPopup sets it, CloseWindow with parameters
/// invokes it and then closes, and the parameterless CloseWindow drops it without calling it.
/// Escape closes with Denied unless escape is blocked.
/// </summary>
public class UIPopupWindow : UIBaseWindow
{
    protected System.Action<PopupCallbackParameters> _callback;

    public override void CloseWindow()
    {
        _callback = null;
        base.CloseWindow();
    }

    public virtual void OpenPopup(System.Action<PopupCallbackParameters> callback)
    {
        _callback = callback;

        OpenWindow();
    }

    public override void TryCloseWindowByEscapeButton()
    {
        if (_blockWindowEscape)
            return;
        CloseWindow(new PopupCallbackParameters { CallbackType = PopupCallbackType.Denied});
    }

    public void CloseWindow(PopupCallbackParameters popupCallbackParameters)
    {
        if (_callback != null)
        {
            _callback(popupCallbackParameters);
        }

        CloseWindow();
    }
}
