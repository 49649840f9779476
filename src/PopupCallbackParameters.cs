/// <summary>
/// Carries a popup's callback result type and an optional untyped payload.
/// </summary>
public struct PopupCallbackParameters
{
    public PopupCallbackType CallbackType { get; set; }

    public object CustomData { get; set; }
}
