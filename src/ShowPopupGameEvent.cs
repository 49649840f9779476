/*
 * A queued event that fetches a named window of type T when started and passes it to an optional
 * callback. It completes when the window could not be found or is no longer visible.
 */
using System;

public class ShowPopupGameEvent<T> : BaseGameEvent where T : UIBaseWindow
{
    private readonly string _popupName;
    private readonly Action<T> _onStartAction;
    private readonly string _namePostfix;

    private T _window;

    public ShowPopupGameEvent(string popupName, Action<T> onStartAction,
        GameEventsPriority priority = GameEventsPriority.Normal, string namePostfix = "") : base(priority)
    {
        _popupName = popupName;
        _onStartAction = onStartAction;
        _namePostfix = namePostfix;
    }

    public override string GetName()
    {
        // The postfix lets the same popup be queued more than once, e.g. popup "Shop" with postfix
        // "2" is named "window.Shop.2".
        return string.Format("window.{0}.{1}", _popupName, _namePostfix);
    }

    public override void Start()
    {
        _window = UIMainController.Instance.GetWindow<T>(_popupName);
        if (_window != null && _onStartAction != null)
        {
            _onStartAction(_window);
        }
    }

    public override bool IsCompleted()
    {
        // If the window lookup returned null, the event completes at its first check.
        return _window == null || !_window.IsWindowVisible();
    }
}
