/// <summary>
/// An animation a dialogue portrait plays: slide in, slide out, become the speaker, step back.
/// </summary>
public enum DialogueObjectActionType
{
    Show,
    Hide,
    MakeActive,
    MakePassive
}
