/*
 * A server time estimate in seconds together with how far it can be trusted.
 */
public class GameServerTimerResult
{
	public GameServerTimerStatus status;
	public int value;
}
