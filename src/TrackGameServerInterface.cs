/*
 * Posts analytics events, batches of offline events and purchase receipts to the server. Event
 * tracking needs session authorization and is silently dropped without it. Receipt validation is
 * sent without that check, and its reply is reduced to a ValidationResult for the caller.
 */
using System;
using UnityEngine;

public class TrackGameServerInterface : BaseGameServerInterface {

	public TrackGameServerInterface(GameServerAPI api) : base(api)
	{
	}

	public void TrackEvent(JSONObject eventData, GameServerAccount account)
	{
		if (!account.IsAuthorized(GameServerAuthType.Session))
			return;

		GameServerPostRequest request = new GameServerPostRequest();
		request.path = "track";
		request.postData = eventData;
		request.callback = (x) =>
		{
			DebugResponse("ON_TRACK_EVENT", x);
		};
		DebugRequest("TRACK_EVENT", request);

		API.Post(request, account);
	}

	public void TrackOfflineEvent(GameServerOfflineEventsPack ep, GameServerDataCallback<TrackOfflineEventResponseDTO> callback)
	{
		// The offline pack itself is checked for authorization and is passed to Post in place of
		// an account. The caller's callback is attached directly, so the response is not
		// debug-logged here.
		if (!ep.IsAuthorized(GameServerAuthType.Session))
			return;

		GameServerPostRequest<OfflineEventsPackDTO, TrackOfflineEventResponseDTO> request = new GameServerPostRequest<OfflineEventsPackDTO, TrackOfflineEventResponseDTO>();
		request.path = "track.offline";
		request.postData = new OfflineEventsPackDTO(ep.List);
		request.callback = callback;
		DebugRequest("TRACK_OFFLINE_EVENT", request);

		API.Post(request, ep);
	}

	public void ValidatePurchase(JSONObject depositData, Action<ValidationResult> onValidateCallback, GameServerAccount account)
	{
		GameServerPostRequest request = new GameServerPostRequest();
		request.path = "track.deposit";
		request.postData = depositData;
		request.callback = (x) => OnValidatePurchase(x, onValidateCallback);
		DebugRequest("VALIDATE_RECEIPT", request);

		API.Post(request, account);
	}

	private void OnValidatePurchase(GameServerResponse response, Action<ValidationResult> callback)
	{
		DebugResponse("ON_VALIDATE_RECEIPT", response);

		if (callback == null)
			return;

		// Ok with data gives Success, or TestSuccess when the test flag is true. Ok without data,
		// and a game error with code 4, give Failed. Every other outcome gives Error.
		if (response.status == GameServerResponseStatus.Ok)
		{
			if (response.data != null)
			{
				string id = (string)response.data["id"];
				bool test = response.data["test"].AsBool;
				Debug.Log("Received transaction id = " + id + " " + test);

				callback(test ? ValidationResult.TestSuccess : ValidationResult.Success);
			}
			else
			{
				callback(ValidationResult.Failed);
			}
		}
		else if (response.status == GameServerResponseStatus.GameError && response.errorCode == 4)
		{
			callback(ValidationResult.Failed);
		}
		else
		{
			callback(ValidationResult.Error);
		}
	}
}
