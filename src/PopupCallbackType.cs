/// <summary>
/// How a popup was closed, passed to its callback in PopupCallbackParameters.
/// </summary>
public enum PopupCallbackType
{
    None,
    Accepted,
    Denied,
    Skip
}
