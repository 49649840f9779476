/*
 * Response containers and payload DTOs. The untyped response fills either data or arrayData,
 * depending on dataType, and adds error text and a code. The generic response wraps a
 * ResponseData<T> that holds the typed payload along with the server's own status, message and
 * code. It also keeps the raw responseString, which is what gets logged on a parse error.
 */
using System.Collections.Generic;
using SimpleJSON;

public class CheckData
{
    public List<FBPaymentDTO> payments;
    public int requests;
    public int gifts;
    public long ts;
	public List<M3Tournaments.M3TournamentDTO> m3Tournaments;
}

public class FBPaymentDTO
{
    public string status;
    public string id;
    public int test;
    public List<FBPaymentItemDTO> items;
}

public class FBPaymentItemDTO
{
    public string product;
    public int quantity;
}

public class GameServerResponse
{
	public GameServerResponseStatus status;
	public string gameErrorMessage;
	public int errorCode;
	public string responseString;

	public GameServerResponseDataType dataType;
	public JSONClass data;
	public JSONArray arrayData;
}

public class GameServerResponse<T>
{
	public GameServerResponseStatus status;
	public string responseString;
	
	public ResponseData<T> responseData;
}

public class ResponseData<T>
{
	public string status;
	public T data;
	public string message;
	public int code;
}
