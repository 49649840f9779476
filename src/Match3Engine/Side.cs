namespace Match3Engine
{
    /// <summary>
    /// A side of a field cell; Null means no side (a swap with no direction).
    /// </summary>
    public enum Side
    {
        Null,
        Top,
        Bottom,
        Left,
        Right
    }
}
