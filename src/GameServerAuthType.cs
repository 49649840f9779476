/*
 * Kind of Authorization header sent with a game-server request: the Facebook access token, the
 * account's bearer token or its server session.
 */
public enum GameServerAuthType
{
	Facebook,
	Bearer,
	Session
}
