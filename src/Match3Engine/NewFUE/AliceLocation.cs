namespace Match3Engine.NewFUE
{
    /// <summary>
    /// Where Alice stands in a tutorial step; the tutorial window reads the value as a number
    /// (0 hides her, 1 the left side, any other the right side).
    /// </summary>
    public enum AliceLocation
    {
        None,
        LeftSide,
        RightSide
    }
}
