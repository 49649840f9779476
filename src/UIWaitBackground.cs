/// <summary>
/// Window type adding nothing to UIBaseWindow; its behavior is entirely inherited.
/// </summary>
public class UIWaitBackground : UIBaseWindow{}
