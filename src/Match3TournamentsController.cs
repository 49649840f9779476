/*
 * Keeps the player's day, week and month match-3 tournaments in step with the game server and the
 * local save. Server lists flow through UpdateTournaments. It puts current entries into a
 * three-slot array indexed by tournament type and ended ones into a map keyed by id, then
 * refreshes open windows and queues reward popups. Finished-level scores build up in
 * _pendingScore, are saved, and are posted with a "day|week|month" snapshot of the last confirmed
 * scores. A successful post clears the pending amount and feeds the reply back into
 * UpdateTournaments, while Update polls the server as long as a current tournament has expired.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core;
using M3Tournaments;
using UnityEngine;
using Object = UnityEngine.Object;


public class Match3TournamentsController : IMatch3TournamentController, IUpdateableUnit, IGameUnit
{
	/// <summary>
	/// Bounds in seconds for the random poll interval that OnGameReset picks.
	/// </summary>
	const float MIN_REQUEST_DELAY = 60;
	const float MAX_REQUEST_DELAY = 70;
	/// <summary>
	/// Indexed by (int)M3TournamentType. Once filled, a slot keeps the same object, and later
	/// server data reaches it through UpdateState.
	/// </summary>
	private M3Tournament[] _activeTournaments = new M3Tournament[3];
	/// <summary>
	/// Ended tournaments waiting for a finish call, keyed by server id. Entries leave only in
	/// OnTournamentFinish, on an Ok or GameError reply.
	/// </summary>
	private Dictionary<string, M3Tournament> _finishedTournaments = new Dictionary<string, M3Tournament>();

	UIEventsArgs _caсhedUIEvent = new UIEventsArgs { eventType = UIEventType.TournamentUpdated };

	/// <summary>
	/// While true, PostPendingScore sends nothing. It is set in UpdateTournaments and restored from
	/// the save.
	/// </summary>
	bool _frozenPost;
	int _pendingScore;
	int _levels;
	/// <summary>
	/// Pipe-separated last confirmed day, week and month scores, built by GetPrevScoreString and
	/// sent with every post.
	/// </summary>
	string _prevScores = null;
	/// <summary>
	/// Until the first server list arrives, GetActualScoreByType reads the saved snapshot instead
	/// of the tournament objects.
	/// </summary>
	bool _tournamentsReceived;
	/// <summary>
	/// Makes TryUpdatePendingScoresFromSave load the save into memory at most once.
	/// </summary>
	bool _pendingScoresUpdated;

	List<M3TournamentLeaderboard> _leaderboard;

	/// <summary>
	/// Time.time before which Update will not poll again. Starting at zero lets the first poll run
	/// at once.
	/// </summary>
	float _lastGetRequestTime;
	/// <summary>
	/// Zero until OnGameReset sets it, so before that every Update with an expired tournament polls
	/// again.
	/// </summary>
	float _getRequestDelay;

	/// <summary>
	/// Current entries update the slot for their type and End entries update or create the entry
	/// under their id; other statuses are ignored. The UI is notified and rewards are taken only
	/// when a tournament was added or UpdateState reported a change.
	/// </summary>
	public void UpdateTournaments(List<M3TournamentDTO> list)
	{
		_tournamentsReceived = true;

		var needUpdateUI = false;
		for (int i = 0; i < list.Count; i++)
		{
			var data = list[i];

			if (data.status == M3TournamentStatus.Current)
			{
				if (!ActiveTournamentsContainsKey(data.m3TourType))
				{
					ActiveTournamentsAdd(new M3Tournament(data.m3TourType));
					needUpdateUI = true;
				}

				var active = ActiveTournamentsGet(data.m3TourType);
				needUpdateUI |= active.UpdateState(data);
			}

			if (data.status == M3TournamentStatus.End)
			{
				if (!_finishedTournaments.ContainsKey(data.m3TourId))
				{
					_finishedTournaments.Add(data.m3TourId, new M3Tournament(data.m3TourType));
					needUpdateUI = true;
				}

				var finished = _finishedTournaments[data.m3TourId];
				needUpdateUI |= finished.UpdateState(data);
			}
		}

		// Counts only tournaments already flagged expired before this call. A tournament that
		// passes its end time now is flagged and announced, but it counts from the next call.
		var hasExpired = UpdateExpired();

		// With no expiry the post is unfrozen. With an expiry it freezes only if nothing is
		// pending: expired with 0 pending gives true, while expired with 5 pending keeps the
		// previous flag so those 5 can still be sent.
		if (!hasExpired || _pendingScore == 0)
		{
			_frozenPost = hasExpired;
		}

		// Nothing is left to post, so the fresh scores become the snapshot and the save keeps only
		// that snapshot and the frozen flag.
		if (_pendingScore == 0)
		{
			_prevScores = GetPrevScoreString();
			ClearSavePendingScore();
		}

		if (ResourceManager.GetGeneralSettings().DebugMode) Debug.Log("Update tournaments "+needUpdateUI);
		if (needUpdateUI)
		{
			UIMainController.Instance.NotifyActiveWindows(_caсhedUIEvent);
		}

		if (needUpdateUI)
		{
			TakeTournamentRewards();
		}
	}

	/// <summary>
	/// Null for a type whose slot has never been filled.
	/// </summary>
	public M3Tournament GetTournamentByType(M3TournamentType type)
	{
		return _activeTournaments[(int)type];
	}

	public void GetLeaderboardData(Action<bool, List<M3TournamentLeaderboard>> callback)
	{
		GameServer.Instance.M3Tournament.GetLeaderboardData(x => OnGetLeaderboardData(x, callback));
	}

	/// <summary>
	/// Sends the whole accumulated amount. Only OnPostScore clears it, after a non-null reply, so a
	/// failed post leaves it for the next attempt.
	/// </summary>
	public void PostPendingScore(Action callback = null)
	{
		if (_frozenPost) return;

		var dto = new M3PostScoreDTO
		{
			prevScores = _prevScores,
			add = _pendingScore,
		};

		GameServer.Instance.M3Tournament.PostScoreData(dto,
			x => OnPostScore(x, callback));
	}

	/// <summary>
	/// The score is saved before posting so it survives a restart if the request never completes;
	/// OnGameReset then posts it from the save.
	/// </summary>
	public void PostScore(int score, Action callback = null)
	{
		_pendingScore += score;
		_levels++;

		SavePendingScore();

		PostPendingScore(callback);

	}

	/// <summary>
	/// Tournaments with no reward (score not above zero, or user not ready) are finished at once.
	/// The others get a finish popup queued on the garden scene event queue, tagged with the
	/// tournament id.
	/// </summary>
	public void TakeTournamentRewards()
	{
		if (_finishedTournaments.Count == 0)
		{
			return;
		}

		foreach (var tour in _finishedTournaments.Values)
		{
			if (!IsUserShouldReceiveRewardForTournament(tour.Score))
			{
				FinishTournament(tour.Id, null);
			}
			else
			{
				if (ResourceManager.GetGeneralSettings().DebugMode) Debug.Log("Show Finish Popup");

				MonoSingleton<GameController>.Instance.GardenSceneGameEventsQueue.Enqueue(
					new ShowPopupGameEvent<UIFinishTournamentPopUp>("FinishTournamentPopUp", (window) =>
					{
						// A null window skips the popup, but the rating window is still closed.
						if (window != null)
						{
							window.SetData(tour);
							window.OpenWindow();
						}

						var uiTourney = UIMainController.Instance.GetWindow<UITournamentRatingWindow>("TournamentRating");
						uiTourney.CloseWindow();
					}, GameEventsPriority.Normal, tour.Id)
				);
			}
		}
	}

	public void GetTournaments()
	{
		GameServer.Instance.M3Tournament.GetTournamentsList((result) =>
		{
			// A null result leaves all state untouched.
			if (result != null)
			{
				UpdateTournaments(result);
			}
		});
	}

	public void FinishTournament(string id, Action<GameServerResponseStatus, M3TournamentDTO> callback)
	{
		GameServer.Instance.M3Tournament.Finish(id, (status, data) => OnTournamentFinish(status, data, callback));
	}

	/// <summary>
	/// Does nothing until the user is ready. Otherwise the FUE flags choose the first start popup,
	/// then the second one, which records TournamentStarted, and after that the rating window.
	/// </summary>
	public void OnTournamentAction()
	{
		if (!MonoSingleton<GameController>.Instance.IsUserReadyForTournaments())
		{
			return;
		}

		var fueFlags = MonoSingleton<StorageController>.Instance.Progress.FUE;

		if (FueUtils.CheckFUEFlags(fueFlags, ProgressData.FUEFlags.None, ProgressData.FUEFlags.TournamentLevelCompleted))
		{
			var popup = UIMainController.Instance.GetWindow<UIPopupWindow>("TournamentStart1");

			popup.OpenPopup(x => { });
		}
		else if (FueUtils.CheckFUEFlags(fueFlags, ProgressData.FUEFlags.None, ProgressData.FUEFlags.TournamentStarted))
		{
			var popup = UIMainController.Instance.GetWindow<UIPopupWindow>("TournamentStart2");

			popup.OpenPopup(x => { });

			MonoSingleton<StorageController>.Instance.Progress.AddFUEFlags(ProgressData.FUEFlags.TournamentStarted);
		}
		else
		{
			var rating = UIMainController.Instance.GetWindow<UITournamentRatingWindow>("TournamentRating");
			rating.OpenWindow();
		}
	}

	/// <summary>
	/// Adds the unposted points to the last known score, for example server score 120 plus 30
	/// pending gives 150. Before the first server list it uses the saved snapshot instead.
	/// </summary>
	public int GetActualScoreByType(M3TournamentType type)
	{
		if (_tournamentsReceived)
		{
			var tour = GetTournamentByType(type);
			int tourScore = tour == null ? 0 : tour.Score;
			return tourScore + _pendingScore;
		}
		else
		{
			int tourScore = GetPrevSavedScoreByType(type);
			return tourScore + _pendingScore;
		}
	}

	/// <summary>
	/// Null when the user is not ready or when no type has a current, unexpired tournament. Each
	/// field is filled only for such a tournament.
	/// </summary>
	public TournamentScoreData GetTournamnetScoreData()
	{
		if (!MonoSingleton<GameController>.Instance.IsUserReadyForTournaments())
		{
			return null;
		}

		var res = new TournamentScoreData();

		for (int i = 0; i < _activeTournaments.Length; i++)
		{
			res.DayIntermediateRD = GetIntermediateResultData(M3TournamentType.Day);
			res.WeekIntermediateRD = GetIntermediateResultData(M3TournamentType.Week);
			res.MonthIntermediateRD = GetIntermediateResultData(M3TournamentType.Month);
		}
		res.isDepositor = MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor();

		return (res.DayIntermediateRD == null) && (res.WeekIntermediateRD == null) && (res.MonthIntermediateRD == null) ? null : res;
	}

	public void OnConnected()
	{
		GetTournaments();
		TakeTournamentRewards();
	}

	/// <summary>
	/// The snapshot is computed first and then overwritten by the saved one if a save exists. A
	/// saved positive amount is posted right away.
	/// </summary>
	public void OnGameReset()
	{
		_prevScores = GetPrevScoreString();
		if (TryUpdatePendingScoresFromSave())
		{
			PostPendingScore();
		}

		_getRequestDelay = UnityEngine.Random.Range(MIN_REQUEST_DELAY, MAX_REQUEST_DELAY);
	}

	public void OnGameStart()
	{

	}

	public void OnLevelChanged(string levelName)
	{
		// Entering the garden scene refreshes the list and processes finished tournaments.
		if ("GardenScene".Equals(levelName)) // garden scene
		{
			GetTournaments();
			TakeTournamentRewards();
		}
	}

	public void Update()
	{
		var hasExpired = UpdateExpired();

		// expired - update after some time
		if (hasExpired && Time.time > _lastGetRequestTime)
		{
			// The next poll waits the random delay, so while a tournament stays expired the server
			// is asked about once every 60 to 70 seconds.
			_lastGetRequestTime = Time.time + _getRequestDelay;

			GetTournaments();
		}
	}


	TournamentIntermediateResultData GetIntermediateResultData(M3TournamentType type)
	{
		var tournament = ActiveTournamentsGet(type);

		if (tournament != null && !tournament.IsExpired)
		{
			return GetIntermediateResultData(tournament);
		}
		return null;
	}

	bool IsUserShouldReceiveRewardForTournament(int tournamentScore)
	{
		return MonoSingleton<GameController>.Instance.IsUserReadyForTournaments() && tournamentScore > 0;
	}

	bool UpdateExpired()
	{
		var result = false;

		for (int i = 0; i < _activeTournaments.Length; i++)
		{
			var tournament = _activeTournaments[i];
			if (tournament != null)
			{
				result |= tournament.IsExpired;

				if (!tournament.IsExpired)
				{
					if (GameServer.Instance.GetServerTime().value > tournament.EndTournamentTime)
					{
						tournament.IsExpired = true;

						// Each tournament is announced once, because the flag set just above keeps
						// it out of this branch afterwards.
						UIMainController.Instance.NotifyActiveWindows(new UIEventsTournamentArgs { eventType = UIEventType.TournamentExpired, TournamentType = _activeTournaments[i].Type });
					}
				}
			}
		}

		return result;
	}

	/// <summary>
	/// Fields are in Day, Week, Month order, and GetPrevSavedScoreByType reads them by the type's
	/// integer value, so the two must match. Expired or missing tournaments give 0, as in
	/// "120|0|45".
	/// </summary>
	string GetPrevScoreString()
	{
		// scores from ACTIVE tournaments

		return string.Format("{0}|{1}|{2}", GetPrevScoreForNotExpiredTournamentByType(M3TournamentType.Day), GetPrevScoreForNotExpiredTournamentByType(M3TournamentType.Week), GetPrevScoreForNotExpiredTournamentByType(M3TournamentType.Month));
	}

	void OnGetLeaderboardData(List<M3TournamentLeaderboard> list, Action<bool, List<M3TournamentLeaderboard>> callback)
	{
		// A failed request still calls back, with the previously cached leaderboard, which may be
		// null.
		var success = (list != null);

		if (list != null)
		{
			_leaderboard = list;
		}

		if (callback != null)
		{
			callback(success, _leaderboard);
		}

	}

	void OnPostScore(List<M3TournamentDTO> res, Action callback)
	{
		// On a null reply nothing changes and the callback is not called.
		if (res != null)
		{
			_pendingScore = 0;
			_levels = 0;

			UpdateTournaments(res);
			if (callback != null) callback();
		}
	}

	/// <summary>
	/// Ok reports a rewarded result to analytics and removes the entry, and GameError also removes
	/// it. Any other status keeps the entry so a later TakeTournamentRewards tries again. The
	/// callback is always called.
	/// </summary>
	void OnTournamentFinish(GameServerResponseStatus status, M3TournamentDTO m3t, Action<GameServerResponseStatus, M3TournamentDTO> callback)
	{
		if (status == GameServerResponseStatus.Ok)
		{
			if (m3t != null)
			{
				if (MonoSingleton<AnalyticsController>.HasInstance)
				{
					if (_finishedTournaments.ContainsKey(m3t.m3TourId) && IsUserShouldReceiveRewardForTournament(m3t.score))
					{
						TournamentResultData resultData = GetTournamentResultData(m3t);
						MonoSingleton<AnalyticsController>.Instance.TrackTournamentResult(resultData);
					}
				}

				_finishedTournaments.Remove(m3t.m3TourId);
			}
		}
		else if (status == GameServerResponseStatus.GameError)
		{
			if (m3t != null)
			{
				_finishedTournaments.Remove(m3t.m3TourId);
			}
		}

		if (callback != null)
		{
			callback(status, m3t);
		}
	}

	/// <summary>
	/// The id must be in _finishedTournaments, because the indexer throws otherwise;
	/// OnTournamentFinish checks this first.
	/// </summary>
	TournamentResultData GetTournamentResultData(M3TournamentDTO m3t)
	{
		var t = _finishedTournaments[m3t.m3TourId];
		var reward = t.GetM3Reward();

		var data = new TournamentResultData();

		data.level = MonoSingleton<GameController>.Instance.GetMatch3Level();
		data.type = m3t.m3TourType;
		data.groupId = m3t.m3TourId;
		data.score = m3t.score;
		data.rank = m3t.position;
		// A consolation award does not count as a win.
		data.isWinner = reward != null && !reward.consolationAward;
		data.rewardsList = reward == null ? null : new RewardsList(reward.rewards);
		data.isDepositor = MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor();

		return data;
	}
	TournamentIntermediateResultData GetIntermediateResultData(M3Tournament m3t)
	{
		var reward = m3t.GetM3Reward();

		var data = new TournamentIntermediateResultData();

		data.type = m3t.Type;
		data.groupId = m3t.Id;
		// Includes unposted points.
		data.score = GetActualScoreByType(m3t.Type);
		data.rank = m3t.Position;
		data.isWinner = reward != null && !reward.consolationAward;
		data.rewardsList = reward == null ? null : new RewardsList(reward.rewards);

		return data;
	}
	void ClearSavePendingScore()
	{
		var save = new M3TournamentSaveItem
		{
			PrevScores = GetPrevScoreString(),
			Frozen = _frozenPost
		};
		MonoSingleton<StorageController>.Instance.SavesData.TB.M3Tournament = save;
	}

	/// <summary>
	/// Replaces the whole save record on every call.
	/// </summary>
	void SavePendingScore()
	{
		var save = new M3TournamentSaveItem
		{
			Add = _pendingScore,
			Levels = _levels,
			PrevScores = GetPrevScoreString(),
			Frozen = _frozenPost
		};
		MonoSingleton<StorageController>.Instance.SavesData.TB.M3Tournament = save;
	}

	/// <summary>
	/// True only when a save exists with a positive amount, which tells OnGameReset to post it.
	/// </summary>
	bool TryUpdatePendingScoresFromSave()
	{
		if (!_pendingScoresUpdated)
		{
			_pendingScoresUpdated = true;
			var save = MonoSingleton<StorageController>.Instance.SavesData.TB.M3Tournament;

			if (save != null)
			{
				_pendingScore = save.Add;
				_levels = save.Levels;
				_prevScores = save.PrevScores;
				_frozenPost = save.Frozen;

				return (save.Add > 0);
			}
		}

		return false;
	}

	/// <summary>
	/// With "120|40|x", index 0 gives 120 and index 2 gives 0 because "x" does not parse. A missing
	/// field or an empty string also gives 0.
	/// </summary>
	int GetPrevSavedScoreByType(M3TournamentType type)
	{
		if (string.IsNullOrEmpty(_prevScores)) return 0;

		var splits = _prevScores.Split(new char[] { '|' });

		if ((int)type >= splits.Length) return 0;

		int result;
		return int.TryParse(splits[(int)type], out result) ? result : 0;
	}

	/// <summary>
	/// Used for the snapshot, so expired tournaments add 0.
	/// </summary>
	int GetPrevScoreForNotExpiredTournamentByType(M3TournamentType type)
	{
		var tour = GetTournamentByType(type);
		var value = tour == null || tour.IsExpired ? 0 : tour.Score;

		return value;
	}

	private bool ActiveTournamentsContainsKey(M3TournamentType type)
	{
		return _activeTournaments[(int)type] != null;
	}

	private void ActiveTournamentsAdd(M3Tournament m3t)
	{
		_activeTournaments[(int)m3t.Type] = m3t;
	}

	private M3Tournament ActiveTournamentsGet(M3TournamentType type)
	{
		return _activeTournaments[(int)type];
	}
}
