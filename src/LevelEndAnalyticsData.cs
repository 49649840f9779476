/*
 * Holds end-of-level statistics as public fields and derives summary values from them: booster
 * counts split into two key groups, a numeric level type, and the challenge id only when one is
 * set.
 */
using System.Collections.Generic;
using System.Linq;
using static Match3Engine.CollectLevelLogic;

public class LevelEndAnalyticsData
{
	public int levelVersion;

	public bool isTutorial;

	public List<CollectingProgressData> collectProgress;

	public string challengeId;

	public int challengeResets;

	public bool challengeCompleted;

	public int energyCounter;

	public int movesLeft;

	public int movesLeftTotal;

	public int durationSeconds;

	public int tries;

	public bool isNearWin;

	public int boostersUsed;

	public int refillCount;

	public int coinsSpent;

	public int coinsEarned;

	public Dictionary<BoosterType, int> boostUsage;

	public int depositsCount;

	public bool newDepositor;

	public float gross;

	public int rewardedVideoViews;

	public bool isTimerSession;

	public int movesSpent;

	public int addMovesSpent;

	public int movesTotal;

	public int timeSpent;

	public int addTimeSpent;

	public int timeTotal;

	public int addMovesPurchased;

	public int losingStreak;

	public string mechString;

	public Match3Engine.LevelSequenceMod sequenceMode;

	public bool isSuccess;

	public bool IsChallengeLevel()
	{
		return !string.IsNullOrEmpty(challengeId);
	}

	public int BoostUsageBeforeLevel()
	{
		// Sums the counts for the five bomb-style booster keys; keys that are absent add nothing,
		// and an empty dictionary gives zero.
		return boostUsage.Where((KeyValuePair<BoosterType, int> x) => x.Key == BoosterType.TwoBombs || x.Key == BoosterType.DoubleBombs || x.Key == BoosterType.DynamiteAndLightning || x.Key == BoosterType.DepthBomb || x.Key == BoosterType.MegaBomb).Sum((KeyValuePair<BoosterType, int> x) => x.Value);
	}

	public int BoostUsageOnLevel()
	{
		// Only the Hammer and Swap counts are summed.
		return boostUsage.Where((KeyValuePair<BoosterType, int> x) => x.Key == BoosterType.Hammer || x.Key == BoosterType.Swap).Sum((KeyValuePair<BoosterType, int> x) => x.Value);
	}

	public int GetLevelType()
	{
		// Shifts the sequence mode's underlying value up by one, so a mode of 0 reports as 1.
		return (int)(sequenceMode + 1);
	}

	public string GetLevelTypeId()
	{
		// Returns null for both a null and an empty challengeId, never an empty string.
		return (!IsChallengeLevel()) ? null : challengeId;
	}
}
