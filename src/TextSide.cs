/// <summary>
/// Side of a reward item's icon on which its amount text is placed.
/// </summary>
public enum TextSide
{
    Left,
    Right,
    Top,
    Bottom
}
