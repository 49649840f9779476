/// <summary>
/// How a UIElementBaseAnimation shows or hides its element: Default tweens from where the element
/// is now, Force first jumps to the opposite end so the whole tween plays, Immediate sets the end
/// position with no tween. Normal is the same as Default.
/// </summary>
public enum UIAnimationMode
{
    Default = 0,
    Normal = Default,
    Force = 1,
    Immediate = 2
}
