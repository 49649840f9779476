// Tournament points a won level brought, with the standing in each running tournament
// (null where that tournament is not running), for the analytics "TournamentScore" event.
public class TournamentScoreData
{
	public int scoreReceived;
	public TournamentIntermediateResultData DayIntermediateRD;
	public TournamentIntermediateResultData WeekIntermediateRD;
	public TournamentIntermediateResultData MonthIntermediateRD;
	public bool isDepositor;
}
