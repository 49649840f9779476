using M3Tournaments;

// Where the player stands in a running tournament (sent to analytics with each tournament score).
public class TournamentIntermediateResultData
{
	public M3TournamentType type;
	public string groupId;
	public int score;
	public int rank;
	public bool isWinner;
	public RewardsList rewardsList;
}
