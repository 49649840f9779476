/// <summary>
/// Resources kept in the save's GameResourcesBlock. The save stores the number, so new kinds go
/// last.
/// </summary>
public enum GameResourceType
{
    Frendies,
    SilverKeys
}
