/*
 * Sends requests to the game server's v2 API over HTTP (WWW, run as coroutines on a MonoBehaviour)
 * at the base URL of the general settings, and hands each response to the request's callback.
 * A request is authorized by the Authorization header its credentials give for the chosen kind.
 * Responses look like {"status": "ok", "data": ...} or {"status": "error", "message": ..., "code": n}.
 * Plain requests carry a JSONObject and get the "data" field as JSON; typed requests carry a
 * TReq encoded by the content type (JSON or MessagePack) and get a ResponseData<TResp>.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using SimpleJSON;
using UnityEngine;

public class GameServerAPI
{
	/// <summary>
	/// Every request runs as a coroutine of this MonoBehaviour, so a request stops if its
	/// GameObject is deactivated or destroyed.
	/// </summary>
	private readonly MonoBehaviour _coroutineRunner;
	/// <summary>
	/// Encodes typed request bodies and decodes typed responses; plain requests bypass it and
	/// always use JSON.
	/// </summary>
	private readonly IGameServerContentType _contentType;

	public GameServerAPI(MonoBehaviour coroutineRunner, IGameServerContentType contentType)
	{
		_coroutineRunner = coroutineRunner;
		_contentType = contentType;
	}

	public void Post(GameServerPostRequest request, IGameServerCredentials credentials, GameServerAuthType authType = GameServerAuthType.Session)
	{
		// A null postData still sends an empty JSON object, so the body is never empty.
		string body = request.postData == null ? "{}" : request.postData.ToString();
		byte[] bytes = Encoding.UTF8.GetBytes(body);
		Dictionary<string, string> headers = CreateHeaders(credentials, authType, "application/json");

		_coroutineRunner.StartCoroutine(SendRequest(request, bytes, headers));
	}

	public void Post<TReq, TResp>(GameServerPostRequest<TReq, TResp> request, IGameServerCredentials credentials = null, GameServerAuthType authType = GameServerAuthType.Session)
	{
		byte[] bytes = _contentType.GetBytes(request.postData);
		// When the content type gives no header, the body is labelled as JSON.
		Dictionary<string, string> headers = CreateHeaders(credentials, authType, _contentType.GetContentTypeHeader() ?? "application/json");

		_coroutineRunner.StartCoroutine(SendRequest(request, bytes, headers));
	}

	private string GetURL(string path)
	{
		// Plain concatenation with no separator added, so path must carry any joining character
		// itself.
		return ConstantsNetwork.GetBaseURL() + ConstantsNetwork.NEW_API_REQUEST + path;
	}

	private Dictionary<string, string> CreateHeaders(IGameServerCredentials credentials, GameServerAuthType authType, string contentType)
	{
		var headers = new Dictionary<string, string>();
		headers["Content-Type"] = contentType;

		// Authorization is added only when the credentials accept this kind and give a non-empty
		// string. For example, a GameServerOfflineEventsPack with session "abc" gives "Session
		// abc" for Session but no header for Bearer, and the request is still sent.
		if (credentials != null && credentials.IsAuthorized(authType))
		{
			string authorization = credentials.GetAuthorizationString(authType);
			if (!string.IsNullOrEmpty(authorization))
				headers["Authorization"] = authorization;
		}

		return headers;
	}

	/// <summary>
	/// Waits for the transfer with no time limit, then reads it as the request's data type.
	/// </summary>
	private IEnumerator SendRequest(GameServerRequest request, byte[] body, Dictionary<string, string> headers)
	{
		WWW www = new WWW(GetURL(request.path), body, headers);
		yield return www;

		GameServerResponse response = ReadResponse(www, request.responseDataType);
		www.Dispose();

		if (request.callback != null)
			request.callback(response);
	}

	private IEnumerator SendRequest<T>(GameServerRequest<T> request, byte[] body, Dictionary<string, string> headers)
	{
		WWW www = new WWW(GetURL(request.path), body, headers);

		// A request with a time-out gives up waiting once it has passed and reports a WWW error.
		float startTime = Time.realtimeSinceStartup;
		bool timedOut = false;
		while (!www.isDone)
		{
			// A timeOut of zero or less waits without limit. With timeOut 10, the loop gives up on
			// the first frame more than 10 real seconds after the start. Real time is used, so a
			// paused time scale doesn't stretch it.
			if (request.timeOut > 0f && Time.realtimeSinceStartup - startTime > request.timeOut)
			{
				timedOut = true;
				break;
			}
			yield return null;
		}

		// A timed-out request is disposed while still in flight and reports WWWError with the
		// time-out text instead of any partial reply.
		GameServerResponse<T> response = timedOut ? CreateTimeoutResponse<T>() : ReadResponse<T>(www);
		www.Dispose();

		if (request.callback != null)
			request.callback(response);
	}

	private GameServerResponse ReadResponse(WWW www, GameServerResponseDataType dataType)
	{
		var response = new GameServerResponse();
		response.dataType = dataType;

		if (!string.IsNullOrEmpty(www.error))
		{
			response.status = GameServerResponseStatus.WWWError;
			response.responseString = www.error;
			return response;
		}

		response.responseString = www.text;

		JSONClass json;
		try
		{
			// A reply that isn't a JSON object ends as null here and becomes a ParseError. That
			// covers an array, a bare value or unparsable text.
			json = JSONNode.Parse(response.responseString) as JSONClass;
		}
		catch (Exception)
		{
			json = null;
		}

		if (json == null)
		{
			response.status = GameServerResponseStatus.ParseError;
			return response;
		}

		// The match ignores case, so "OK" passes; a missing status counts as a game error.
		if (!IsOk(json["status"]))
		{
			response.status = GameServerResponseStatus.GameError;
			response.gameErrorMessage = json["message"];
			response.errorCode = json["code"].AsInt;
			return response;
		}

		response.status = GameServerResponseStatus.Ok;
		// For Empty, neither data nor arrayData is set. A "data" field of the wrong shape leaves
		// the chosen one null while the status stays Ok.
		switch (dataType)
		{
			case GameServerResponseDataType.JSONClass:
				response.data = json["data"] as JSONClass;
				break;
			case GameServerResponseDataType.JSONArray:
				response.arrayData = json["data"] as JSONArray;
				break;
		}

		return response;
	}

	private GameServerResponse<T> ReadResponse<T>(WWW www)
	{
		var response = new GameServerResponse<T>();

		if (!string.IsNullOrEmpty(www.error))
		{
			response.status = GameServerResponseStatus.WWWError;
			response.responseString = www.error;
			return response;
		}

		try
		{
			// Any decoding failure of the content type becomes a ParseError, logged only in debug
			// mode.
			response.responseString = _contentType.GetResponseString(www);
			response.responseData = _contentType.GetResponse<ResponseData<T>>(www);
		}
		catch (Exception e)
		{
			if (ResourceManager.GetGeneralSettings().DebugMode)
				Debug.LogWarningFormat("Game server response parse error: {0}", e.Message);
			response.responseData = null;
		}

		if (response.responseData == null)
		{
			response.status = GameServerResponseStatus.ParseError;
			return response;
		}

		// A GameError keeps the decoded body, so callers read the error's details from
		// responseData.
		response.status = IsOk(response.responseData.status) ? GameServerResponseStatus.Ok : GameServerResponseStatus.GameError;
		return response;
	}

	private GameServerResponse<T> CreateTimeoutResponse<T>()
	{
		var response = new GameServerResponse<T>();
		response.status = GameServerResponseStatus.WWWError;
		response.responseString = ConstantsNetwork.TIMEOUT_ERROR;
		return response;
	}

	private static bool IsOk(string status)
	{
		return string.Equals(status, "ok", StringComparison.OrdinalIgnoreCase);
	}
}
