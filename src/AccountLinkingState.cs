/*
 * Whether a game-server account is linked to a server session, or is being linked.
 */
public enum AccountLinkingState
{
	NotLinked,
	Linking,
	Linked
}
