using System;
using System.Collections.Generic;
using M3Tournaments;

// The match-3 tournaments GameController runs: on the game server (Match3TournamentsController),
// on a fake local server (MockMatch3TournamentController), or switched off (IdleM3TournamentController).
public interface IMatch3TournamentController : IGameUnit
{
	void UpdateTournaments(List<M3TournamentDTO> list);

	M3Tournament GetTournamentByType(M3TournamentType type);

	int GetActualScoreByType(M3TournamentType type);

	void GetLeaderboardData(Action<bool, List<M3TournamentLeaderboard>> callback);

	void PostScore(int score, Action callback = null);

	void FinishTournament(string id, Action<GameServerResponseStatus, M3TournamentDTO> callback);

	void OnTournamentAction();

	TournamentScoreData GetTournamnetScoreData();

	void OnConnected();
}
