/// <summary>
/// Names of windows that callers fetch by enum instead of by string; each member's name is the
/// window's nameId (UIMainController.GetWindow&lt;T&gt;(UIWindowType) looks it up by ToString()).
/// </summary>
public enum UIWindowType
{
    GameUI,
    LivesFullPopup,
    ResolveConfirmation
}
