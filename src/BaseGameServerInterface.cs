/*
 * Shared base for the game-server interfaces. It holds the GameServerAPI passed to the constructor
 * and reads the current credentials and session id from the GameServer singleton. It also gives
 * subclasses debug logging that runs only when the general settings' DebugMode is on. There are
 * two parallel logging families, one for untyped JSON requests and responses and one for the
 * generic typed ones, because the two request hierarchies share no base type.
 */
using System;
using UnityEngine;
using SimpleJSON;

public abstract class BaseGameServerInterface
{
	private GameServerAPI _api;

	public BaseGameServerInterface(GameServerAPI api)
	{
		_api = api;
	}

	protected GameServerAPI API
	{
		get	{ return _api; }
	}

	protected IGameServerCredentials CurrentCredentials
	{
		get { return GameServer.Instance.GetCurrentCredentials(); }
	}

	protected string GetCurrentSessionId()
	{
		return GameServer.Instance.GetCurrentSessionId();
	}

	/// <summary>
	/// Passes the callback the payload only when status is Ok and null for every other status, so a
	/// caller cannot tell an error from an Ok response whose data is null. The callback is always
	/// invoked, so it must not be null.
	/// </summary>
	protected void OnResponse<T>(GameServerResponse<T> response, Action<T> callback) where T : class
	{
		DebugResponse("ON_SOME_RESPONSE", response);

		callback(response.status != GameServerResponseStatus.Ok ? null : response.responseData.data);
	}

	#region Debug METHODS

	protected void DebugRequest(string name, GameServerRequest request)
	{
		if (!ResourceManager.GetGeneralSettings().DebugMode)
			return;

		// A GET request logs only its path, while a POST also logs its body, or the word null when
		// there is none.
		var postRequest = request as GameServerPostRequest;
		if (postRequest != null)
			Debug.LogWarningFormat("{0} POST {1} {2}", name, postRequest.path, postRequest.postData == null ? "null" : postRequest.postData.ToString());
		else
			Debug.LogWarningFormat("{0} GET {1}", name, request.path);
	}

	protected void DebugResponse (string name, GameServerResponse response)
	{
		if (!ResourceManager.GetGeneralSettings().DebugMode)
			return;

		// Statuses not listed here, and Ok responses with any other data type, log nothing.
		switch (response.status)
		{
			case GameServerResponseStatus.WWWError:
				Debug.LogErrorFormat("{0} SERVER ERROR", name);
				break;
			case GameServerResponseStatus.GameError:
				Debug.LogErrorFormat("{0} GAME ERROR {1}", name, response.gameErrorMessage);
				break;
			case GameServerResponseStatus.Ok:
				switch (response.dataType)
				{
					case GameServerResponseDataType.Empty:
						Debug.LogWarningFormat("{0} OK", name);
						break;
					case GameServerResponseDataType.JSONClass:
						Debug.LogWarningFormat("{0} OK {1}", name, response.data != null ? response.data.ToString() : string.Empty);
						break;
					case GameServerResponseDataType.JSONArray:
						Debug.LogWarningFormat("{0} OK {1}", name, response.arrayData != null ? response.arrayData.ToString() : string.Empty);
						break;
				}
				break;
		}
	}
	#endregion

	#region Debug METHODS 2

	/// <summary>
	/// This needs its own overload because GameServerPostRequest&lt;TReq, TResp&gt; does not derive
	/// from GameServerRequest. The body goes through SerializeIfNotString before it is logged.
	/// </summary>
	protected void DebugRequest<TReq, TResp>(string name, GameServerPostRequest<TReq, TResp> request)
	{
		if (!ResourceManager.GetGeneralSettings().DebugMode)
			return;

		Debug.LogWarningFormat("{0} POST {1} {2}", name, request.path, request.postData == null ? "null" : SerializationUtils.SerializeIfNotString(request.postData));
	}

	protected void DebugResponse<T>(string name, GameServerResponse<T> response)
	{
		if (!ResourceManager.GetGeneralSettings().DebugMode)
			return;

		switch (response.status)
		{
			case GameServerResponseStatus.WWWError:
				Debug.LogErrorFormat("{0} SERVER ERROR", name);
				break;
			case GameServerResponseStatus.GameError:
				Debug.LogErrorFormat("{0} GAME ERROR {1}", name, response.responseData.message);
				break;
			case GameServerResponseStatus.ParseError:
				Debug.LogErrorFormat("{0} PARSE ERROR {1}", name, response.responseString);
				break;
			case GameServerResponseStatus.Ok:
				Debug.LogWarningFormat("{0} OK {1}", name, response.responseData.data == null ? string.Empty : SerializationUtils.Serialize(response.responseData.data));
				break;
		}
	}
	#endregion
}
