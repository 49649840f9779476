/// <summary>
/// Path that flying reward elements take; MoveTPoints (the default) is the standard movement.
/// </summary>
public enum FlyingElementAnimType
{
    MoveTPoints,
    MoveX3TPoints,
    M3UpThenTarget,
    M3UpThenTargetX3,
    M3Arc,
    CenterX,
    Spiral
}
