// How a finished tournament ended for the player (sent to analytics when its result is taken):
// the standing at its end, the player's level then, and whether the player has ever paid.
public class TournamentResultData : TournamentIntermediateResultData
{
	public int level;
	public bool isDepositor;
}
