/*
 * Called with the response of a game-server request whose data is read as JSON.
 */
public delegate void GameServerCallback(GameServerResponse response);
