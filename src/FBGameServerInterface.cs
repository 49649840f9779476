/*
 * Sends Facebook-related POST requests to the game server; the only one here enqueues a
 * notification built from a template key and an optional delay. SendFBRequest picks the auth type
 * from the account and wraps the caller's callback so each response is debug-logged first. It then
 * hands the request to the shared API.
 */
using UnityEngine;
using System;

public class FBGameServerInterface : BaseGameServerInterface {

	public FBGameServerInterface(GameServerAPI api) : base(api)
	{
	}

	#region Notifications

	public void ScheduleFBNotification(string key, GameServerAccount account, int timeInSeconds = 0)
	{
		SendFBRequest("notifications.enqueue", GetFBNotificationPostData (key, timeInSeconds), account);
	}
	#endregion

	#region Private METHODS

	public void SendFBRequest(string path, JSONObject json, GameServerAccount account, GameServerResponseDataType respDataType = GameServerResponseDataType.JSONClass, Action<GameServerResponse> callback = null)
	{
		GameServerAuthType defaultAuthType = GameServerAuthType.Session;
		// Session auth is preferred and Facebook auth is the fallback. An account with neither
		// sends nothing and never gets a callback.
		if (!account.IsAuthorized(GameServerAuthType.Session))
		{
			if (account.IsAuthorized(GameServerAuthType.Facebook))
				defaultAuthType = GameServerAuthType.Facebook;
			else
				return;
		}

		var request = new GameServerPostRequest();
		request.path = path;
		request.callback = (x) => OnSendFBRequest(path, x, callback);
		request.postData = json;
		request.responseDataType = respDataType;

		DebugRequest("FB_REQUEST_" + path, request);

		API.Post(request, account, defaultAuthType);
	}

	private void OnSendFBRequest(string path, GameServerResponse response, Action<GameServerResponse> callback)
	{
		DebugResponse("ON_FB_RESPONSE_" + path, response);

		if (callback != null)
			callback(response);
	}

	private JSONObject GetFBNotificationPostData(string key, int timeInSeconds = 0)
	{
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("template", key);

		// A zero or negative delay leaves out the timeout field. For example, key "k" with 0 gives
		// only {"template":"k"}, while 60 also adds "timeout":60.
		if (timeInSeconds > 0)
		{
			json.AddField("timeout", timeInSeconds);
		}

		return json;
	}
	#endregion
}
