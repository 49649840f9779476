/*
 * What the "data" field of a game-server response is read as: nothing, a JSON object or a JSON array.
 */
public enum GameServerResponseDataType
{
	Empty,
	JSONClass,
	JSONArray
}
