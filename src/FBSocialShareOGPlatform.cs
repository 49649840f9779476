/*
 * Posts an Open Graph object. If the current token already has the publish permission, it posts at
 * once; otherwise it requests that permission and posts only when the login was neither cancelled
 * nor failed. The POST goes through the Graph API requester held by SocialController's
 * FriendsPlatform, to the query from the share settings, with the object URL and an explicit-share
 * flag as form fields. Results are only logged.
 */
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;

// реализация кроссплатформенных функций поделиться фейсбуком, пользуется крос плат. FB реализацие
public class FBSocialShareOGPlatform : FacebookSocialSharePlatform
{
	private const string PUBLISH_ACTIONS_PERMISSION = "publish_actions";

	/// <summary>
	/// Share object with Open Graph protocol
	/// </summary>
	protected override void Share(SocialShareParams shareParams)
	{
		// Reads the permission list of the current token, so a token has to be present at this
		// point.
		if (AccessToken.CurrentAccessToken.Permissions.Contains(PUBLISH_ACTIONS_PERMISSION))
		{
			PublishOG(shareParams);
		}
		else
		{
			FB.LogInWithPublishPermissions(new List<string> { PUBLISH_ACTIONS_PERMISSION }, 
				delegate(ILoginResult res)
				{
					OnLoginWithPublishPermissions(res);
					// When the login is cancelled or fails, the share is dropped and the only
					// trace is the log.
					if (res.Cancelled == false && string.IsNullOrEmpty(res.Error))
					{
						PublishOG(shareParams);
					}
				});
		}
	}

	private void PublishOG(SocialShareParams shareParams)
	{
		// The form key is the configured object parameter name and its value is the object URL. If
		// that name were also fb:explicitly_shared, the initializer would throw on the duplicate
		// key.
		Dictionary<string, string> formData = new Dictionary<string, string>
		{
			{shareParams.GetFBObjectParam(), shareParams.GetFBObjectURL()},
			{"fb:explicitly_shared", "true"}
		};

		MonoSingleton<SocialController>.Instance.FriendsPlatform.GraphAPIRequester.API(
            shareParams.GetFBQuery(), 
			HttpMethod.POST, 
			OnPostOpenGraphStory, 
			formData);
	}
	
	/// <summary>
	/// FB post 
	/// </summary>
	private void OnPostOpenGraphStory(IGraphResult result)
	{
		if (!string.IsNullOrEmpty(result.Error))
		{
			UnityEngine.Debug.Log("POST OG ERROR = " + result.Error);
		}
		else
		{
			UnityEngine.Debug.Log("POST OG RAW RESULT = " + result.RawResult);
		}
	}

	/// <summary>
	/// FB login callback
	/// </summary>
	private void OnLoginWithPublishPermissions(ILoginResult result)
	{
		UnityEngine.Debug.Log("ACCESS TOKEN RECEIVED = " + (AccessToken.CurrentAccessToken != null));
		if (!string.IsNullOrEmpty(result.Error))
		{
			UnityEngine.Debug.Log("LOGIN WITH PUBLISH PERMS ERROR = " + result.Error);
		}
		else
		{
			UnityEngine.Debug.Log("LOGIN WITH PUBLISH PERMS RAW RESULT = " + result.RawResult);
		}
	} 
}
