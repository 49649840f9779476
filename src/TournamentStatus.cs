/// <summary>
/// The two states a tournament can be in: active or finished.
/// </summary>
public enum TournamentStatus
{
    Active,
    Finished
}
