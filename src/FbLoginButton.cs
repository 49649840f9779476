/*
 * Facebook reminder button that starts with its Button and Image disabled and waits for the
 * platform's OnCallFbReminder event. When that event fires, ActivateButton shows the button,
 * listens for OnFbLogin and schedules its own destruction after the configured lifetime. A
 * successful login deactivates it before then. Clicking starts a login for the serialized reward
 * type.
 */
using UnityEngine;
using UnityEngine.UI;

public class FbLoginButton : MonoBehaviour
{
	[SerializeField] private FacebookSocialPlatform.FbLoginRewardedType _rewardedType;
	private Button _button;
	private Image _image;
    private bool _isSubscridedToFbCb;

	void Awake()
	{
		_button = GetComponent<Button>();
		_image = GetComponent<Image>();

		SocialController.Instance.FriendsPlatform.OnCallFbReminder += ActivateButton;

		_button.enabled = false;
		_image.enabled = false;
	}
    
	public void ClickButtonAction()
	{
	    SocialController.Instance.FriendsPlatform.LoginToFbWithInternetChecking( _rewardedType, null );
	}
	
	public void ActivateButton()
	{
		_button.enabled = true;
		_image.enabled = true;
        // Records the OnFbLogin subscription so OnDestroy removes it only when it was added.
        _isSubscridedToFbCb = true;

        SocialController.Instance.FriendsPlatform.OnFbLogin += FbLoginCallBack;

		float lifetime = ResourceManager.GetGameSettings().facebook_reminder_button_lifetime;
		Destroy( gameObject, lifetime );
	}

	public void FbLoginCallBack( bool succes )
	{
		if ( succes )
			gameObject.SetActive( false );
	}

	void OnDestroy()
	{
		if ( SocialController.HasInstance )
			SocialController.Instance.FriendsPlatform.OnCallFbReminder -= ActivateButton;

	    if (_isSubscridedToFbCb)
	    {
            SocialController.Instance.FriendsPlatform.OnFbLogin -= FbLoginCallBack;

	    }
    }
}
