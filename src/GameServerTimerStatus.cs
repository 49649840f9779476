/*
 * How far a server time estimate can be trusted: no server time yet, drifted too far, or reliable.
 */
public enum GameServerTimerStatus
{
	NotConnected,
	NotReliable,
	Reliable
}
