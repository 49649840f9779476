/*
 * Collects statistics for one run of a match-3 level and reports them to analytics at start,
 * completion and failure. The constructor snapshots the level id, sequence mode, challenge id and
 * losing streak, and OnLevelStart records the start time and a mechanics string. Gameplay hooks
 * for refills, lizard returns, boosters, energy, tutorial steps and moves add to counters as play
 * goes on. On complete or fail, deposit and ad-view figures are read and cleared from shared
 * state, then a LevelEndAnalyticsData is built that derives moves or time spent and a near-win
 * score from the unfinished goals. CacheMovesCount should run before the end event, since moves
 * left come from the cached value.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;
using NewFUE = Match3Engine.NewFUE;
using Match3Engine;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Класс ответственный за стату по текущему уровню.
/// По сути при попытке стультивно запускать несколько экземпаляров Match3ELC,
/// нужно создавать отдельные экземпляры этого коллектоа
/// </summary>
public class Match3LevelAnalyticsCollector {
	/// <summary>
	/// The level whose goals, moves, timer and fail count are read when building reports.
	/// </summary>
	Match3Engine.LevelLogic _levelLogic;
	
	private float _analyticsStartTime;
	private int _turnsRefillCount;
	private int _returnLizardCount;

	private bool _enabled;
	private int _m3LevelId;
	private string _challengeId;
	
	private int _boostersUsed;
	private Dictionary<BoosterType, int> _boostsUsage = new Dictionary<BoosterType, int>();
	private int _refillCount;
	private int _movesAdded;
	private float _timeAdded;
	private int _coinsSpent;
	private int _coinsEarned;
	private int _depositsCount;
	private bool _newDepositor;
	private float _gross;
	private int _rewardedVideoViews;
	/// <summary>
	/// Zero in daily challenge mode, otherwise the stored losing streak at construction time.
	/// </summary>
	private int _losingStreak;
	private string _mechString;
	/// <summary>
	/// Moves remaining as of the last CacheMovesCount call; feeds both movesLeft and moves spent.
	/// </summary>
	private int _cachedMovesCount;
	private bool _isTutorial;
	private int _energyCounter;
	private LevelSequenceMod _sequenceMode;
	/// <summary>
	/// Set by OnTutorCompleted and cleared on the next move change, so the move-after-tutorial
	/// event is sent once per completed tutorial.
	/// </summary>
	private string _fueKey;

	public Match3LevelAnalyticsCollector(LevelLogic levelLogic) {
		_levelLogic = levelLogic;
		_sequenceMode = LevelLoadController.SequenceMode;
		_enabled = true;
		_challengeId = GetChallengeId();
		_m3LevelId = _levelLogic.CurrLevelId;
		_losingStreak = LevelLoadController.SequenceMode == LevelSequenceMod.DailyChallangeMode ? 0 : StorageController.Instance.Progress.LosingStreak;
	}

	/// <summary>
	/// Both counters grow even when tracking is off, so tries are counted regardless.
	/// </summary>
	private int TotalTries { get { return _turnsRefillCount + _returnLizardCount; } }

	
	public void OnLevelStart() {
		_analyticsStartTime = Time.time;
		TrackLevelStart();
		var mechanicsCollector = new MechanicsCollector();
		mechanicsCollector.CollectMechanics(FieldAssistant.main.fieldData);
		_mechString = mechanicsCollector.MechanicsToString();
	}

	public void OnLevelComplete() {
		UpdateDepositsCount();
		UpdateAdsViewCount();
		TrackLevelCompleted();
	}
    
    /// <summary>
    /// Also records coins earned from the finish data; the parameterless overload leaves coins
    /// earned at 0.
    /// </summary>
    public void OnLevelComplete(LevelFinishData lfd) {
        _coinsEarned = lfd.coins;
        UpdateDepositsCount();
        UpdateAdsViewCount();
        TrackLevelCompleted();
    }

	public void OnLevelFail() {
		UpdateDepositsCount();
		UpdateAdsViewCount();
		TrackLevelFailed();
	}

	public void OnTurnsRefill(GameSettings.DealForFail deal, bool fueMode = false) {
		// Counted before the enabled check so TotalTries stays complete; refill, moves, time and
		// coin totals only grow when analytics is available.
		_turnsRefillCount++;		
		if (!_enabled || !AnalyticsController.HasInstance) {
			return;
		}
		AnalyticsController.Instance.TrackUseTurnsRefill(deal.PackageIndex, deal.price);
		_refillCount++;
		_movesAdded += deal.moves;
		_timeAdded += deal.time;
		_coinsSpent += deal.price;
	}

	public void OnReturnLizard(int price) {
		_returnLizardCount++;		
		if (!_enabled || !AnalyticsController.HasInstance) {
			return;
		}
		AnalyticsController.Instance.TrackUseReturnLizard(price);
		_coinsSpent += price;
	}

	public void OnUseBooster(BoosterType type) {
		if (!_enabled || !AnalyticsController.HasInstance) {
			return;
		}
		_boostersUsed++;
		// Sends the level id, the current booster count plus one, and whether a daily challenge is
		// being played.
		AnalyticsController.Instance.TrackUsePowerUp(_m3LevelId, type, 
			GameController.Instance.GetBoosterCount(type)+1,
			LevelLoadController.SequenceMode == LevelSequenceMod.DailyChallangeMode
		);

		if (_boostsUsage.ContainsKey(type)) {
			_boostsUsage[type]++;
		} else {
			_boostsUsage.Add(type, 1);
		}
	}
	
	public void CacheMovesCount() {
		_cachedMovesCount = _levelLogic.MovesCount;
	}

	public void OnEnergyCollected() {
		_energyCounter++;
	}
	
	public void OnTutorStepSeen(NewFUE.FUEMechanic mechanic, int index) {
		_isTutorial = true;
		
		if (AnalyticsController.HasInstance) {
			AnalyticsController.Instance.SendMatch3FUE(mechanic.name, index, false);
			if (mechanic.analyticsStep > 0) {
				// Each tutorial step takes two sequence numbers: seen is analyticsStep + 2*index,
				// done is that plus one; e.g. analyticsStep 10, index 2 gives 14 seen and 15 done.
				AnalyticsController.Instance.SendTutorialSequence(mechanic.analyticsStep + 2 * index);
			}
		}
	}

	public void OnTutorStepDone(NewFUE.FUEMechanic mechanic, int index) {
		if (AnalyticsController.HasInstance) {
			AnalyticsController.Instance.SendMatch3FUE(mechanic.name, index, true);
			
			if (mechanic.analyticsStep > 0) {
				AnalyticsController.Instance.SendTutorialSequence(mechanic.analyticsStep + 2 * index + 1);
			}

			if (mechanic.tournamentSteps != null && mechanic.tournamentSteps.Length > 0) {
				// When present, tournamentSteps is read by the step index; entries of zero or
				// below are not reported.
				var step = mechanic.tournamentSteps[index];
				if (step > 0) {
					AnalyticsController.Instance.TrackTournamentTutorialSequence(step);
				}
			}
		}
	}

	public void OnTutorCompleted(string fueKey) {
		_fueKey = fueKey;
	}

	public void OnMoveCountChanged() {
		if (!string.IsNullOrEmpty(_fueKey)) {
			if (AnalyticsController.HasInstance) {
				AnalyticsController.Instance.SendMoveAfterMatch3FUE(_fueKey);
			}
			_fueKey = null;
		}
	}

	void UpdateDepositsCount() {
        var iapHistory = StorageController.Instance.IAPHistory;
		// Copies the purchase figures gathered since the last level, then clears them so each
		// level reports only its own; a second call in the same level would read the cleared
		// values.
		_depositsCount = iapHistory.DepositsBeforeLevel;
		_newDepositor = iapHistory.NewDepositBeforeLevel;
		_gross = iapHistory.GrossBeforeLevel;
		iapHistory.ClearBeforeLevels();
	}

	void UpdateAdsViewCount() {
		var ads = GameController.Instance.Ads;
		// At most one rewarded video view is reported, and the flag is reset for the next level.
		_rewardedVideoViews = ads.AdViewForLivesBeforeLevel ? 1 : 0;
		ads.AdViewForLivesBeforeLevel = false;
	}
	
	void TrackLevelStart() {
		if (!_enabled || !AnalyticsController.HasInstance) {
			return;
		}
		AnalyticsController.Instance.TrackLevelStart(_m3LevelId, GetLevelStartAnalyticsData(), _levelLogic.ABLevelData);
	}

	bool IsLevelNearWin() {
		var coef = CalculateIncompletedCoef();
		// Near win when the weighted unfinished goals sum to 3 or less; e.g. 5 missing fruit at
		// 0.3 each (1.5) plus 1 honey (1) gives 2.5, so near win.
		return coef <= 3;
	}

	float CalculateIncompletedCoef() {
		var coef = 0f;
		
		var collectLogic = _levelLogic as CollectLevelLogic;
		if (collectLogic != null) {
			coef += CalculateIncompletedCoef(collectLogic);
		}
		
		foreach (var mini in _levelLogic.GetMiniLogics()) {
			coef += CalculateIncompletedCoef(mini);
		}
		
		return coef;
	}

	float CalculateIncompletedCoef(LevelMiniLogic miniLogic) {
		if (miniLogic is HoneyMiniLogic) {
			// Each remaining honey adds 1; other mini logics add nothing.
			return 1 * (miniLogic as HoneyMiniLogic).HoneyCount;
		}
		return 0;
	}

	float CalculateIncompletedCoef(CollectLevelLogic collectLogic) {
		var coef = 0f;
		// Only goals still missing add to the score; ColorBlock and PhotoFrag goals are scored
		// from the whole field rather than by the missing count.
		for (var i = 0; i < collectLogic.Collecting.Length; i++) {
			var collectingData = collectLogic.Collecting[i];
			var missing = collectingData.need - collectingData.collected;
			if (missing > 0) {
				var chipType = (ChipType) collectingData.id;
				switch (chipType) {
				case ChipType.ColorBlock:
					coef += GetIncompletedCoefForColorBlocks();
					break;
				
				case ChipType.PhotoFrag:
					coef += GetIncompletedCoefForPhotos();
					break;

				default:
					coef += missing * GetCoefByChipType(chipType);
					break;
				}
			}
		}
		return coef;
	}

	float GetIncompletedCoefForPhotos() {
		var count = 0;
		
		var field = FieldAssistant.main.field;

		// Sums jelly layers on cells that also hold a photo piece, at 0.5 each; e.g. cells with 2
		// and 1 jelly give 1.5.
		if (field.jellies != null && field.photo != null) {
			for (int i = 0; i < field.width; i++) {
				for (int j = 0; j < field.height; j++) {
					if (field.jellies[i, j] > 0 && field.photo[i, j] > 0) {
						count += field.jellies[i, j];
					}
				}
			}
		}
		
		return count * 0.5f;
	}

	float GetIncompletedCoefForColorBlocks() {
		var field = FieldAssistant.main.field;
 
		// Only cells with a positive block value count, each weighted through AnalyticsConstants;
		// a null block array gives 0.
		return GetItems(field.blocks, field.width, field.height).Sum(x => x > 0 ? AnalyticsConstants.GetStatsMissingColorBlock(x) : 0);
	}

	/// <summary>
	/// Yields nothing for a null array; otherwise walks width by height, column by column.
	/// </summary>
	IEnumerable<T> GetItems<T>(T[,] array, int width, int height) {
		if (array != null) {
			for (var x = 0; x < width; x++) {
				for (var y = 0; y < height; y++) {
					yield return array[x, y];
				}
			}
		}
	}
	
	/// <summary>
	/// Weight per missing item; chip types not listed weigh 0.
	/// </summary>
	float GetCoefByChipType(ChipType chipType) {
		switch (chipType) {
		case ChipType.Cherry:
		case ChipType.Apple:
		case ChipType.Bilberry:
		case ChipType.Lemon:
		case ChipType.Grape:
		case ChipType.Raspberry:
			return 0.3f;
		case ChipType.Nut:
			return 1f;
		case ChipType.Ground:
			return 1f;
		case ChipType.Lizard:
			return 1f;
		case ChipType.Jam:
			return 3f;
		case ChipType.Ladybug:
			return 1f;
		}
		return 0;
	}
	
	LevelStartAnalyticsData GetLevelStartAnalyticsData() {
		var result = new LevelStartAnalyticsData();
		result.challengeId = _challengeId;
		if (result.IsChallengeLevel()) {
			// Reset count is looked up only for challenge levels.
			result.challengeResets = GameController.Instance.DailyChallenges.GetDailyChallengeById(result.challengeId).Resets;
		}
		result.sequenceMode = _sequenceMode;
		return result;
	}

	LevelEndAnalyticsData GetLevelEndAnalyticsData(bool success) {
		var result = new LevelEndAnalyticsData();
		result.levelVersion = LevelLoadController.currLevelBalance.level_version;
		result.isTutorial = _isTutorial;
		result.challengeId = _challengeId;
		if (result.IsChallengeLevel()) {
			var currentChallenge = GameController.Instance.DailyChallenges.GetDailyChallengeById(result.challengeId);
			result.challengeResets = currentChallenge.Resets;
			// The challenge counts as completed only on a win at its last level.
			result.challengeCompleted = success && currentChallenge.IsLastLevel(_m3LevelId);
		}
		var collectLogic = _levelLogic as CollectLevelLogic;
		if (collectLogic != null) {
			result.collectProgress = new List<CollectLevelLogic.CollectingProgressData>();
			for (int i = 0; i < collectLogic.Collecting.Length; i++) {
				result.collectProgress.Add(collectLogic.Collecting[i]);
			}
		}
		result.energyCounter = _energyCounter;
		// movesLeft is reported only for a win with no fails; movesLeftTotal for any win.
		result.movesLeft = success && _levelLogic.FailsCount == 0 ? _cachedMovesCount : 0;
		result.movesLeftTotal = success ? _cachedMovesCount : 0;
		// Seconds since OnLevelStart, truncated to a whole number.
		result.durationSeconds = (int) (Time.time - _analyticsStartTime);
		result.tries = TotalTries;
		result.isNearWin = !success && IsLevelNearWin();
		result.boostersUsed = _boostersUsed;
		// Passes the collector's own dictionary instance, not a copy.
		result.boostUsage = _boostsUsage;
		result.refillCount = _refillCount;
		result.coinsSpent = _coinsSpent;
		result.coinsEarned = _coinsEarned;
		result.depositsCount = _depositsCount;
		result.newDepositor = _newDepositor;
		result.gross = _gross;
		result.rewardedVideoViews = _rewardedVideoViews;
		result.losingStreak = _losingStreak;
		result.mechString = _mechString;
		result.sequenceMode = _sequenceMode;
		result.isSuccess = success;
		result.isTimerSession = _levelLogic.IsTimerSession;
		if (result.isTimerSession) {
			result.timeTotal = LevelLoadController.currLevelBalance == null ? 0 : LevelLoadController.currLevelBalance.time;

			var timeLeft = (int) Mathf.Max(_levelLogic.TimeLeft, 0);
			// Without added time, time spent is base time minus time left; with added time the
			// base counts as fully spent and the rest comes from the extra, e.g. base 60, added
			// 15, 5 left gives 60 and 10.
			if (_timeAdded == 0) {
				result.timeSpent = result.timeTotal - timeLeft;
			} else {
				result.timeSpent = result.timeTotal;
				result.addTimeSpent = (int) _timeAdded - timeLeft;
			}
		} else {
			result.movesTotal = LevelLoadController.currLevelBalance == null ? 0 : LevelLoadController.currLevelBalance.steps;
			// Same split for moves: e.g. 20 base, 5 added, 2 left gives movesSpent 20 and
			// addMovesSpent 3.
			if (_movesAdded == 0) {
				result.movesSpent = result.movesTotal - _cachedMovesCount;
			} else {
				result.movesSpent = result.movesTotal;
				result.addMovesSpent = _movesAdded - _cachedMovesCount;
			}
		}
		return result;
	}

	void TrackLevelCompleted() {
		if (!_enabled || !AnalyticsController.HasInstance) {
			return;
		}
		var levelEndData = GetLevelEndAnalyticsData(true);
		AnalyticsController.Instance.TrackLevelCompleted(_m3LevelId, levelEndData, _levelLogic.ABLevelData);
		// A tournament score event is sent as well, only when points were earned and score data
		// exists.
		if (_levelLogic.TournamentPoints > 0) {
			var tournamentData = GameController.Instance.M3Tournaments.GetTournamnetScoreData();
			if (tournamentData != null) {
				tournamentData.scoreReceived = _levelLogic.TournamentPoints;
				AnalyticsController.Instance.TrackTournamentScore(_m3LevelId, levelEndData, _levelLogic.ABLevelData, tournamentData);	
			}
		}
	}
	
	void TrackLevelFailed() {
		if (!_enabled || !AnalyticsController.HasInstance) {
			return;
		}
		
		var levelEndData = GetLevelEndAnalyticsData(false);
		AnalyticsController.Instance.TrackLevelFailed(_m3LevelId, levelEndData, _levelLogic.ABLevelData);		
	}

	string GetChallengeId() {
		if (LevelLoadController.SequenceMode != LevelSequenceMod.DailyChallangeMode) {
			return null;
		}
		// Null outside daily challenge mode; otherwise the id of the challenge now being played.
		return GameController.Instance.DailyChallenges.GetCurrentPlayingChallenge().Id;
	}
}
