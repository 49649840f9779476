/*
 * Account backed by the current Facebook access token; it counts as active only while the friends
 * platform reports a login.
 */
using Facebook.Unity;

public class FacebookUserAccount : UserAccount
{
	public FacebookUserAccount() : base()
	{
	}

	public override string GetId()
	{
		return AccessToken.CurrentAccessToken.UserId;
	}

	public override string GetToken()
	{
		return AccessToken.CurrentAccessToken.TokenString;
	}

	public override bool IsActive()
	{
		return SocialController.Instance.FriendsPlatform.IsLoggedIn();
	}

	public override string GetServerAuthType()
	{
		return "Facebook";
	}
}
