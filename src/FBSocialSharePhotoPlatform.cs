/*
 * Uploads an image with a message to the user's photos. After making sure the token has the
 * publish permission, requesting it if missing, a coroutine downloads the image from the share
 * URL, re-encodes it as PNG and posts it as multipart form data to me/photos. The outcome is only
 * logged; SocialController is not notified on this path.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;

// реализация кроссплатформенных функций поделиться фейсбуком, пользуется крос плат. FB реализацие
public class FBSocialSharePhotoPlatform : FacebookSocialSharePlatform
{
	private const string PUBLISH_ACTIONS_PERMISSION = "publish_actions";

	/// <summary>
	/// Share image with message
	/// </summary>
	protected override void Share(SocialShareParams shareParams)
	{
		// Uses the same permission gate as the Open Graph platform: post now, or post after a
		// successful permission login.
		if (AccessToken.CurrentAccessToken.Permissions.Contains(PUBLISH_ACTIONS_PERMISSION))
		{
			ShareImage(shareParams);
		}
		else
		{
			FB.LogInWithPublishPermissions(new List<string> { PUBLISH_ACTIONS_PERMISSION }, 
				delegate(ILoginResult res)
				{
					OnLoginWithPublishPermissions(res);
					if (res.Cancelled == false && string.IsNullOrEmpty(res.Error))
					{
						ShareImage(shareParams);
					}
				});
		}
	}

	private void ShareImage(SocialShareParams shareParams)
	{
		// The download has to yield, so the work runs as a coroutine on the shared runner.
		InvokeHelper.InvokeCoroutine(ShareImageCoroutine(shareParams));
	}

	private IEnumerator ShareImageCoroutine(SocialShareParams shareParams)
	{
		WWW wwwLoadTexture = new WWW(shareParams.GetImageURL());
		yield return wwwLoadTexture;
	    
	    // The texture is read before Dispose, because disposing the request releases the
	    // downloaded data.
	    Texture2D texture = wwwLoadTexture.texture;
	    wwwLoadTexture.Dispose();
	    // A failed download ends the share after an error log, and no Graph request is sent.
	    if (texture == null)
	    {
	        Debug.LogError("Texture not loaded! " + shareParams.GetImageURL());
	        yield break;
	    }
	    // Re-encoding matches the image/png type declared below, whatever format was downloaded.
	    byte[] encodedTexture = texture.EncodeToPNG();
	    // Only the encoded bytes are needed after this, so the texture is destroyed right away.
	    GameObject.Destroy(texture);

	    WWWForm wwwForm = new WWWForm();
	    wwwForm.AddBinaryData("image", encodedTexture, shareParams.GetImageName(), "image/png");
	    // The message is the localized title and body joined by a newline.
	    wwwForm.AddField("message", shareParams.GetLocalizedTitle() + "\n" + shareParams.GetLocalizedBody());
	    FB.API("me/photos", HttpMethod.POST, OnPostToFacebook, wwwForm);
	}

	private void OnPostToFacebook(IGraphResult result)
	{
	    if (result.Cancelled)
	    {
	        {
	            UnityEngine.Debug.Log("POSt /me/photos CANCELLED");
	        }

	    }
	    else if (!string.IsNullOrEmpty(result.Error))
	    {
	        UnityEngine.Debug.Log("POST /me/photos ERROR: " + result.Error);
	    }
	    else
	    {
	        UnityEngine.Debug.Log("POST /me/photos RESULT: " + result.RawResult);
	    }
	}

	/// <summary>
	/// FB login callback.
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
