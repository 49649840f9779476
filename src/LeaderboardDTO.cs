/*
 * A tournament leaderboard as the game server sends it: the entries shown, ordered by rank, and the
 * number of players in the tournament.
 */
using System;

[Serializable]
public class LeaderboardDTO
{
	public M3Tournaments.M3TournamentLeaderboardDTO[] list;
	public int total;
}
