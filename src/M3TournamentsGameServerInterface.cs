/*
 * Wraps the tournament endpoints of the game server: each method builds a post request with a
 * path, an optional body and a callback, and sends it with the current credentials using session
 * auth. Four of the five pass the reply through OnResponse to the caller; Finish unpacks the
 * response itself. Three of them check session authorization first and report null at once without
 * sending anything.
 */
using System;
using System.Collections.Generic;
using M3Tournaments;

public class M3TournamentsGameServerInterface : BaseGameServerInterface
{
	public M3TournamentsGameServerInterface(GameServerAPI api)
		: base(api)
	{
	}

	/// <summary>
	/// Sends no body and skips both the authorization check and the debug logging that the other
	/// calls use.
	/// </summary>
	public void GetTournamentData(Action<M3TournamentRD> callback)
	{
		API.Post(new GameServerPostRequest<string, M3TournamentRD>
		{
			path = "tournament.get",
			callback = delegate(GameServerResponse<M3TournamentRD> x)
			{
				OnResponse(x, callback);
			}
		}, base.CurrentCredentials, GameServerAuthType.Session);
	}

	public void GetLeaderboardData(Action<List<M3TournamentLeaderboard>> callback)
	{
		// Without a session the callback still runs, with null, so callers must treat null as no
		// data.
		if (!base.CurrentCredentials.IsAuthorized(GameServerAuthType.Session))
		{
			EventHelper.SafeCall(callback, null);
			return;
		}
		// The leaderboard is always requested for all users.
		GameServerPostRequest<M3TournamentLeaderboardRD, List<M3TournamentLeaderboard>> gameServerPostRequest = new GameServerPostRequest<M3TournamentLeaderboardRD, List<M3TournamentLeaderboard>>
		{
			path = "tournament.lb",
			postData = new M3TournamentLeaderboardRD
			{
				isAllUsers = true
			},
			callback = delegate(GameServerResponse<List<M3TournamentLeaderboard>> x)
			{
				OnResponse(x, callback);
			}
		};
		DebugRequest("Get leaderboard data ", gameServerPostRequest);
		API.Post(gameServerPostRequest, base.CurrentCredentials, GameServerAuthType.Session);
	}

	/// <summary>
	/// The score DTO goes out as the request body; the reply is a list of tournament states.
	/// </summary>
	public void PostScoreData(M3PostScoreDTO list, Action<List<M3TournamentDTO>> callback)
	{
		if (!base.CurrentCredentials.IsAuthorized(GameServerAuthType.Session))
		{
			EventHelper.SafeCall(callback, null);
			return;
		}
		GameServerPostRequest<M3PostScoreDTO, List<M3TournamentDTO>> gameServerPostRequest = new GameServerPostRequest<M3PostScoreDTO, List<M3TournamentDTO>>
		{
			path = "tournament.score",
			postData = list,
			callback = delegate(GameServerResponse<List<M3TournamentDTO>> x)
			{
				OnResponse(x, callback);
			}
		};
		DebugRequest("Post score data ", gameServerPostRequest);
		API.Post(gameServerPostRequest, base.CurrentCredentials, GameServerAuthType.Session);
	}

	public void Finish(string id, Action<GameServerResponseStatus, M3TournamentDTO> callback)
	{
		GameServerPostRequest<M3TournamentFinishRD, M3TournamentDTO> gameServerPostRequest = new GameServerPostRequest<M3TournamentFinishRD, M3TournamentDTO>
		{
			path = "tournament.finish",
			postData = new M3TournamentFinishRD
			{
				id = id
			},
			callback = delegate(GameServerResponse<M3TournamentDTO> x)
			{
				// The status is always passed through; data is read from the response only on Ok
				// and is null otherwise, so callers should check the status first.
				callback(x.status, (x.status != GameServerResponseStatus.Ok) ? null : x.responseData.data);
			}
		};
		DebugRequest("Finish ", gameServerPostRequest);
		API.Post(gameServerPostRequest, base.CurrentCredentials, GameServerAuthType.Session);
	}

	public void GetTournamentsList(Action<List<M3TournamentDTO>> callback)
	{
		if (!base.CurrentCredentials.IsAuthorized(GameServerAuthType.Session))
		{
			EventHelper.SafeCall(callback, null);
			return;
		}
		GameServerPostRequest<string, List<M3TournamentDTO>> gameServerPostRequest = new GameServerPostRequest<string, List<M3TournamentDTO>>
		{
			path = "tournament.list",
			callback = delegate(GameServerResponse<List<M3TournamentDTO>> x)
			{
				OnResponse(x, callback);
			}
		};
		DebugRequest("Get tournaments list ", gameServerPostRequest);
		API.Post(gameServerPostRequest, base.CurrentCredentials, GameServerAuthType.Session);
	}
}
