/*
 * Holds level-start fields; a non-empty challengeId marks a challenge level.
 */
using Match3Engine;

public class LevelStartAnalyticsData
{
	public string challengeId;

	public int challengeResets;

	public LevelSequenceMod sequenceMode;

	public bool IsChallengeLevel()
	{
		return !string.IsNullOrEmpty(challengeId);
	}
}
