/*
 * Shares a link through the Facebook SDK share dialog and reports the outcome to SocialController.
 * The link comes from the share params, with an empty title and description and no image. The
 * callback maps cancel, error and success to SocialShareResult values tagged with the share type
 * and id.
 */
using Facebook.Unity;
using System;

// реализация кроссплатформенных функций поделиться фейсбуком, пользуется крос плат. FB реализацие
public class FBSocialShareLinkPlatform : FacebookSocialSharePlatform
{
	/// <summary>
	/// Share link on Facebook with some parameters
	/// </summary>
	protected override void Share(SocialShareParams shareParams)
	{
		// new Uri throws UriFormatException if GetFBShareLink does not produce an absolute URI,
		// which happens before the SDK is called.
		FB.ShareLink(new Uri(shareParams.GetFBShareLink()), string.Empty, string.Empty, null, 
			delegate (IShareResult x) 
			{
				// The delegate captures shareParams so that the result can be reported with the
				// right type and id.
				OnShareLink(x, shareParams);
			});
	}

	/// <summary>
	/// FB link sharing callback.
	/// </summary>
	private void OnShareLink(IShareResult result, SocialShareParams shareParams)
	{
		// Cancel is checked first, so a cancelled result is reported as Cancelled even when Error
		// is also set.
		if (result.Cancelled)
		{
			UnityEngine.Debug.Log("POST LINK CANCELLED = " + result.Error);
			MonoSingleton<SocialController>.Instance.OnShare(shareParams.GetShareType(), shareParams.GetShareId(), SocialShareResult.Cancelled);
		}
		else if (!string.IsNullOrEmpty(result.Error))
		{
			UnityEngine.Debug.Log("POST LINK ERROR = " + result.Error);
			MonoSingleton<SocialController>.Instance.OnShare(shareParams.GetShareType(), shareParams.GetShareId(), SocialShareResult.Error);
		}
		else
		{
			UnityEngine.Debug.Log("POST LINK POST ID = " + result.PostId);
			UnityEngine.Debug.Log("POST LINK RAW RESULT = " + result.RawResult);
			MonoSingleton<SocialController>.Instance.OnShare(shareParams.GetShareType(), shareParams.GetShareId(), SocialShareResult.Ok);
		}
	}

	/// <summary>
	/// FB login callback.
	/// </summary>
	private void OnLoginWithPublishPermissions(ILoginResult result)
	{
		// Only logs whether a token now exists and then the error or raw result; no share is
		// started from here.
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
