/*
 * Called with the response of a game-server request whose data is read as a T.
 */
public delegate void GameServerDataCallback<T>(GameServerResponse<T> response);
