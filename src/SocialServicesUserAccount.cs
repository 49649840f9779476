
/// <summary>
/// Account tied to the social services platform's local user, whose id also serves as the token;
/// active only while authenticated.
/// </summary>
public class SocialServicesUserAccount : UserAccount
{
	public SocialServicesUserAccount() : base()
	{
	}

	public override string GetId()
	{
		return SocialServices.SocialServicesPlatform.GetLocalUserId();
	}

	public override string GetToken()
	{
		return SocialServices.SocialServicesPlatform.GetLocalUserId();
	}

	public override bool IsActive()
	{
		return SocialServices.SocialServicesPlatform.IsAuthenticated();
	}
}
