/*
 * The outcome of loading the saves from the game server: the response status and, when it is Ok,
 * the loaded save.
 */
public class SaveLoadResult
{
	public GameServerResponseStatus status;
	public SaveLoadRespDTO save;
}
