/*
 * Whatever a game-server request is sent on behalf of: it tells whether it holds the credentials of
 * an authorization kind and gives the Authorization header value for it.
 */
public interface IGameServerCredentials
{
	bool IsAuthorized(GameServerAuthType authType);

	string GetAuthorizationString(GameServerAuthType authType);
}
