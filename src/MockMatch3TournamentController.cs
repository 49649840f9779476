/*
 * Implements the tournament controller interface with no server traffic. Data methods answer
 * synchronously with fixed tournaments and leaderboards, scoring and reward methods do nothing,
 * and score queries return 0 or null. Only UpdateTournaments keeps state, in a map keyed by type.
 */
using System;
using System.Collections.Generic;
using M3Tournaments;
using UnityEngine;

public class MockMatch3TournamentController : IMatch3TournamentController, IGameUnit
{
	Dictionary<M3TournamentType, M3Tournament> _dict = new Dictionary<M3TournamentType, M3Tournament>();

	/// <summary>
	/// Calls back at once with three fixed tournaments, one per type.
	/// </summary>
	public void GetTournamentData(Action<M3TournamentRD> callback)
	{
		var rewardsD = new List<RewardData>() { new RewardData { type = RewardType.InfiniteLives, amount = 20 } };
		var rewardsW = new List<RewardData>() { new RewardData { type = RewardType.BoosterSwap, amount = 1 } };
		var rewardsM = new List<RewardData>() { new RewardData { type = RewardType.BoosterTwoBombs, amount = 5 } };

		var data = new M3TournamentRD();

		data.m3TournamentsData = new List<M3TournamentDTO>(3)
		{
			new M3TournamentDTO {m3TourId = "d1",m3TourType = M3TournamentType.Day,endTime = 12121},
			new M3TournamentDTO {m3TourId = "w1",m3TourType = M3TournamentType.Week,endTime = 33242},
			new M3TournamentDTO {m3TourId = "m1",m3TourType = M3TournamentType.Month,endTime = 62121}
		};

		callback(data);
	}

	/// <summary>
	/// Every type gets the same three rows, with the first marked as the player's own, and the call
	/// always reports success.
	/// </summary>
	public void GetLeaderboardData(Action<bool, List<M3TournamentLeaderboard>> callback)
	{
		var result = new List<M3TournamentLeaderboard>();

		result.Add(new M3TournamentLeaderboard
		{
			type = M3TournamentType.Day,
			list = new List<M3TournamentLeaderboardDTO>(3)
			{
				new M3TournamentLeaderboardDTO{id = "1",name = "pl1",rank = 1,score = 250,mine = true},
				new M3TournamentLeaderboardDTO{id = "2",name = "pl2",rank = 2,score = 150},
				new M3TournamentLeaderboardDTO{id = "3",name = "pl3",rank = 3,score = 50},
			}
		});
		result.Add(new M3TournamentLeaderboard
		{
			type = M3TournamentType.Week,
			list = new List<M3TournamentLeaderboardDTO>(3)
			{
				new M3TournamentLeaderboardDTO{id = "1",name = "pl1",rank = 1,score = 250,mine = true},
				new M3TournamentLeaderboardDTO{id = "2",name = "pl2",rank = 2,score = 150},
				new M3TournamentLeaderboardDTO{id = "3",name = "pl3",rank = 3,score = 50},
			}
		});
		result.Add(new M3TournamentLeaderboard
		{
			type = M3TournamentType.Month,
			list = new List<M3TournamentLeaderboardDTO>(3)
			{
				new M3TournamentLeaderboardDTO{id = "1",name = "pl1",rank = 1,score = 250,mine = true},
				new M3TournamentLeaderboardDTO{id = "2",name = "pl2",rank = 2,score = 150},
				new M3TournamentLeaderboardDTO{id = "3",name = "pl3",rank = 3,score = 50},
			}
		});

		callback(true, result);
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

	public void OnGameReset()
	{
	}

	public void OnGameStart()
	{
	}

	public void OnLevelChanged(string levelName)
	{
	}

	/// <summary>
	/// Whatever list is passed, the method builds three tournaments that end 1000, 2000 and 3000
	/// after the current server time value.
	/// </summary>
	public void UpdateTournaments(List<M3TournamentDTO> list)
	{
		list = new List<M3TournamentDTO>();
		list.Add(new M3TournamentDTO
		{
			m3TourId = "d1",
			endTime = GameServer.Instance.GetServerTime().value + 1000,
			m3TourType = M3TournamentType.Day
		});
		list.Add(new M3TournamentDTO
		{
			m3TourId = "w1",
			endTime = GameServer.Instance.GetServerTime().value + 2000,
			m3TourType = M3TournamentType.Week
		});
		list.Add(new M3TournamentDTO
		{
			m3TourId = "m1",
			endTime = GameServer.Instance.GetServerTime().value + 3000,
			m3TourType = M3TournamentType.Month
		});


		for (int i = 0; i < list.Count; i++)
		{
			var t = list[i];

			// Keyed by type, so repeated calls update the same three objects instead of adding
			// more.
			if (!_dict.ContainsKey(t.m3TourType))
			{
				_dict.Add(t.m3TourType, new M3Tournament(t.m3TourType));
			}

			_dict[t.m3TourType].UpdateState(t);
		}
	}

	/// <summary>
	/// Null until UpdateTournaments has run.
	/// </summary>
	public M3Tournament GetTournamentByType(M3TournamentType type)
	{
		return _dict.ContainsKey(type) ? _dict[type] : null;
	}

	public void GetTournaments()
	{

	}

	public void FinishTournament(string id, System.Action<GameServerResponseStatus,M3TournamentDTO> callback)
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
