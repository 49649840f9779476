namespace XMLScriptableObjectTools
{
    /// <summary>
    /// What SetParentAction attaches to what: a character or a building (or one of its skins)
    /// under another object of the scene.
    /// </summary>
    public enum ParentState
    {
        CharacterToCharacter,
        BuildingToCharacter,
        BuildingSkinToCharacter,
        CharacterToBuildingSkin
    }
}
