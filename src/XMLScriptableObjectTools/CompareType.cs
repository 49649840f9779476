namespace XMLScriptableObjectTools
{
    /// <summary>
    /// How ConditionMatch3LevelAction compares its level count with the player's match-3 level.
    /// </summary>
    public enum CompareType
    {
        Equal,
        Greater,
        Less
    }
}
