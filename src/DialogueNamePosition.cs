/// <summary>
/// The side of the dialogue window where the speaking character's name is shown.
/// </summary>
public enum DialogueNamePosition
{
    Left,
    Right
}
