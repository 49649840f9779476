/*
 * Requests push-notification rewards by posting the client's platform, its major bundle version
 * and the server-side version of the "uibundle" bundle. The typed reply goes through OnResponse,
 * so the callback gets the reward array, or null on any non-Ok status.
 */
using System;
using UnityEngine;

public class PNGameServerInterface : BaseGameServerInterface {

	public PNGameServerInterface(GameServerAPI api) : base(api)
	{
	}

	public void GetPNRewards(Action<PNRewardDTO[]> callback)
	{
		GameServerPostRequest<ClientVersionsDTO, PNRewardDTO[] > request = new GameServerPostRequest<ClientVersionsDTO, PNRewardDTO[]>();
		request.path = "pnrewards";
		request.postData = GetClientVersionsData();
		request.callback = (x) => OnResponse(x, callback);
		DebugRequest("PN_REWARDS", request);

		API.Post(request);
	}

	private ClientVersionsDTO GetClientVersionsData()
	{
		var data = new ClientVersionsDTO();
		data.platform = ConstantsNetwork.GetPlatformType();
		data.gameversion = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
		data.version = AssetBundlesLoader.Instance.GetServerBundleParams("uibundle").version;

		return data;
	}
}
