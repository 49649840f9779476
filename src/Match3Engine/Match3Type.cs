namespace Match3Engine
{
    /// <summary>
    /// The kind of match-3 game a level belongs to; tutorials and level conditions are keyed by it
    /// together with a type key and the level number.
    /// </summary>
    public enum Match3Type
    {
        Main
    }
}
