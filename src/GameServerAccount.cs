/*
 * Holds one game-server login (id, bearer token, session) and builds Authorization header strings
 * for three schemes. An account built from a login response counts as linked when it carries a
 * session, while one built from id and token starts unlinked. StartLinking, SetLinked and Unlink
 * move LinkingState between its states. SaveDate starts at -1 and IsSynchronized only reports true
 * once something sets it above zero. Facebook authorization comes from the social platform's login
 * state and the SDK's current access token, not from fields here.
 */
using Facebook.Unity;

public class GameServerAccount : IGameServerCredentials
{
  public GameServerAccount(LoginResponseDTO loginData)
  {
    this.Id = loginData.id;
    this.Token = loginData.token;
    this.Session = loginData.session;
    // Linked only when the response carries a non-empty session string.
    this.LinkingState = string.IsNullOrEmpty(loginData.session) ? AccountLinkingState.NotLinked : AccountLinkingState.Linked;
    // -1 marks no known save date; IsSynchronized needs a positive value.
    this.SaveDate = -1L;
    this.AB = loginData.ab;
  }

  /// <summary>
  /// Unlike the login-response constructor, leaves Session and AB null.
  /// </summary>
  public GameServerAccount(string id, string token)
  {
    this.Id = id;
    this.Token = token;
    this.LinkingState = AccountLinkingState.NotLinked;
    this.SaveDate = -1L;
  }

  public AccountLinkingState LinkingState { get; private set; }

  public GameServerAuthType AuthType { get; private set; }

  public string Id { get; private set; }

  public string Token { get; private set; }

  public string Session { get; private set; }

  public long SaveDate { get; set; }

  public string[] AB { get; set; }

  public SaveUploadDTO PendingSaveUpload { get; set; }

  public SaveUploadDTO DelayedSaveUpload { get; set; }

  public void StartLinking()
  {
    this.LinkingState = AccountLinkingState.Linking;
  }

  public void SetLinked(string session)
  {
    this.LinkingState = AccountLinkingState.Linked;
    this.Session = session;
  }

  public void SetAB(string[] ab)
  {
    this.AB = ab;
  }

  public void Unlink()
  {
    this.LinkingState = AccountLinkingState.NotLinked;
  }

  /// <summary>
  /// Any positive date counts, so 0 and the initial -1 both read as not synchronized.
  /// </summary>
  public bool IsSynchronized()
  {
    return this.SaveDate > 0L;
  }

  /// <summary>
  /// Unknown auth types are never authorized.
  /// </summary>
  public bool IsAuthorized(GameServerAuthType authType)
  {
    switch (authType)
    {
      case GameServerAuthType.Facebook:
        return MonoSingleton<SocialController>.Instance.FriendsPlatform.IsLoggedIn();
      case GameServerAuthType.Bearer:
        return !string.IsNullOrEmpty(this.Token);
      case GameServerAuthType.Session:
        return !string.IsNullOrEmpty(this.Session);
      default:
        return false;
    }
  }

  /// <summary>
  /// Returns a header value such as "Bearer abc" for token abc; a null or empty token or session is
  /// still formatted, so check IsAuthorized first.
  /// </summary>
  public string GetAuthorizationString(GameServerAuthType authType)
  {
    switch (authType)
    {
      case GameServerAuthType.Facebook:
        if (MonoSingleton<SocialController>.Instance.FriendsPlatform.IsLoggedIn())
          return "Facebook " + AccessToken.CurrentAccessToken.TokenString;
        // Not logged in to Facebook falls through to return null.
        break;
      case GameServerAuthType.Bearer:
        return "Bearer " + this.Token;
      case GameServerAuthType.Session:
        return "Session " + this.Session;
    }
    return null;
  }

  public void UpdateSessionId(string newSessionId)
  {
    this.Session = newSessionId;
  }
}
