/*
 * Result of a purchase check on the game server: valid, valid test purchase, rejected, or not
 * checked because the request failed.
 */
public enum ValidationResult
{
	Success,
	TestSuccess,
	Failed,
	Error
}
