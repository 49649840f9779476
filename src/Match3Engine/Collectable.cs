namespace Match3Engine
{
    /// <summary>
    /// Collect-goal ids (CollectItemData.id) of field objects that are not chips: the ids that
    /// CollectLevelLogic and Constants.COLLECT_CHIP_LOC use for these goals.
    /// </summary>
    public enum Collectable
    {
        LadyBug = 13,
        Color = 17,
        Bubble = 54
    }
}
