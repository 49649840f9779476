/*
 * Request types for the two API styles. Untyped requests carry a JSONObject body, a
 * GameServerCallback and the expected response data type. Generic requests carry a typed body, a
 * typed callback and a timeout.
 */
using SimpleJSON;

public class GameServerGetRequest : GameServerRequest
{
}

public class GameServerGetRequest<T> : GameServerRequest<T>
{
}

public class GameServerPostRequest : GameServerRequest
{
	public JSONObject postData; 
}

public class GameServerPostRequest<TReq, TResp> : GameServerRequest<TResp>
{
    public TReq postData;
}

public abstract class GameServerRequest
{
	public string path;
	public GameServerCallback callback;
	public GameServerResponseDataType responseDataType = GameServerResponseDataType.JSONClass;
}

public abstract class GameServerRequest<T>
{
	public string path;
	public GameServerDataCallback<T> callback;
	public float timeOut;
}
