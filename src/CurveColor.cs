/// <summary>
/// Colour an editor draws a BuildingAnimationCurve in.
/// </summary>
public enum CurveColor
{
    Red,
    Green,
    Yellow
}
