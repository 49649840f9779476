namespace M3Tournaments
{
	// State of a tournament as the server reports it ("st"): still running, or ended and waiting to be finished.
	public enum M3TournamentStatus
	{
		Current,
		End
	}
}
