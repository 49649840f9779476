namespace M3Tournaments
{
	// Length of a match-3 tournament. The server sends it by number ("type"), and the UI uses the
	// number as the index of the tournament's tab and icon, so the order is kept.
	public enum M3TournamentType
	{
		Day,
		Week,
		Month
	}
}
