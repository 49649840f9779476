/*
 * The events recorded during one server session. The pack is sent on behalf of that session, so it
 * is authorized only for the Session kind and only while it has a session id.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GameServerOfflineEventsPack : IGameServerCredentials
{
	public string Session;
	public List<GameServerOfflineEvent> List = new List<GameServerOfflineEvent>();

	public GameServerOfflineEventsPack()
	{
	}

	public GameServerOfflineEventsPack(string session)
	{
		Session = session;
	}

	public bool IsAuthorized(GameServerAuthType authType)
	{
		return authType == GameServerAuthType.Session && !string.IsNullOrEmpty(Session);
	}

	public string GetAuthorizationString(GameServerAuthType authType)
	{
		return IsAuthorized(authType) ? "Session " + Session : null;
	}
}
