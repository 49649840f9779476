/*
 * Satisfies the tournament-controller and game-unit contracts without doing anything: every method
 * body is empty, lookups return null, score queries return 0, and callbacks passed in are never
 * invoked, so callers must not wait on them.
 */
using System;
using System.Collections.Generic;
using M3Tournaments;
using UnityEngine;

public class IdleM3TournamentController : IMatch3TournamentController, IGameUnit
{
	public void FinishTournament(string id, Action<GameServerResponseStatus, M3TournamentDTO> callback)
	{
	}

	public void GetLeaderboardData(Action<bool, List<M3TournamentLeaderboard>> callback)
	{
	}

	/// <summary>
	/// Every type gives null here, so callers must handle a missing tournament.
	/// </summary>
	public M3Tournament GetTournamentByType(M3TournamentType type)
	{
		return null;
	}

	public void OnGameReset()
	{
	}

	public void OnGameStart()
	{
	}

	public void OnLevelChanged(string levelName)
	{
	}

	public void PostPendingScore(Action callback = null)
	{
	}

	public void PostScore(int score, Action callback = null)
	{
	}

	public void TakeTournamentRewards()
	{
	}

	public void UpdateTournaments(List<M3TournamentDTO> list)
	{
	}

	public void GetTournaments()
	{
	}

	public void OnTournamentAction()
	{
	}

	public int GetActualScoreByType(M3TournamentType type)
	{
		return 0;
	}

	public TournamentScoreData GetTournamnetScoreData()
	{
		return null;
	}

	public void OnConnected()
	{
	}
}
