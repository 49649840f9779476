/*
 * Kinds of events a session records for the game server.
 */
public enum GameServerOfflineEventType
{
	SessionStart,
	SessionPause,
	SessionResume,
	SessionEnd,
	SetLevel
}
