/*
 * Snapshot of the ids from external login services, refreshed by UpdateServicesData; IsChanged
 * compares two snapshots.
 */
using Facebook.Unity;


public class UserAccountData
{
	public string FBUserId
	{
		get; private set;
	}

	public string FBToken
	{
		get; private set;
	}

	public string GooglePlayId
	{
		get; private set;
	}

	public string GameCenterId
	{
		get; private set;
	}

	public UserAccountData()
	{
		UpdateServicesData();
	}

	public void UpdateServicesData()
	{
		// Each value is null while its service is not logged in or authenticated.
		FBUserId = !SocialController.Instance.FriendsPlatform.IsLoggedIn() ? null : AccessToken.CurrentAccessToken.UserId;
		FBToken = !SocialController.Instance.FriendsPlatform.IsLoggedIn() ? null : AccessToken.CurrentAccessToken.TokenString;
		GooglePlayId = !SocialServices.SocialServicesPlatform.IsAuthenticated() ? null : SocialServices.SocialServicesPlatform.GetLocalUserId();
	}

	public bool IsChanged(UserAccountData other)
	{
		// The Facebook token is not compared, so a refreshed token for the same user does not
		// count as a change.
		return FBUserId != other.FBUserId
			|| GooglePlayId != other.GooglePlayId
			|| GameCenterId != other.GameCenterId;
	}
}
