/*
 * Result of taking the reward of a push notification: received, no token stored, rewards not
 * loaded from the server, or no reward for the token.
 */
public enum PNGetRewardResult
{
	Success,
	TokenIsEmpty,
	ConnectionError,
	RewardNotFound
}
