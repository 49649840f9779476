/*
 * Starts Facebook login through the scene loader when FacebookLogin is called. On destruction it
 * detaches the Facebook background window's close callback from the social controller's login
 * event.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FacebookLoginButton : MonoBehaviour {
    private void Awake() {
    }

    private void Start() {
    }

    public void FacebookLogin() {
        MonoSingleton<SceneLoader>.Instance.StartFacebook();
    }

    private void OnDestroy() {
        // This check comes first so nothing is looked up or unsubscribed when no social controller
        // exists.
        if (MonoSingleton<SocialController>.HasInstance) {
            var menuPanel = UIMainController.Instance.GetWindow<UIFacebookBackGround>("BackForFb");
            MonoSingleton<SocialController>.Instance.FriendsPlatform.OnFbLogin -= menuPanel.CloseFbNativeLoginWindowCallBack;
        }
    }
}
