/*
 * Outcome of a game-server request: Ok, a transport failure (WWWError), an error reported by the
 * game server (GameError), a response that could not be read (ParseError), or any other failure.
 */
public enum GameServerResponseStatus
{
	Ok,
	WWWError,
	GameError,
	ParseError,
	Error
}
