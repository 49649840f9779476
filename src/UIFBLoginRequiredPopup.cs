/*
 * Asks the player to log in to Facebook. On click, the popup closes first; then, if the player is
 * not logged in, a first-time user gets the sign-in window and a returning user goes straight to
 * login with an internet check.
 */
using Assets.Scripts.Core;
using UnityEngine;

public class UIFBLoginRequiredPopup : UISimplePopupWindow {
    public void OnFBLoginButtonClick() {
        CloseWindow();

        if (!MonoSingleton<SocialController>.Instance.FriendsPlatform.IsLoggedIn()) {
            if (!MonoSingleton<StorageController>.Instance.Progress.EverLoginToFacebook) {
                UIMainController.Instance.GetWindow("FacebookSignIn").OpenWindow();
            } else {
                MonoSingleton<SocialController>.Instance.FriendsPlatform.LoginToFbWithInternetChecking(FacebookSocialPlatform.FbLoginRewardedType.None, null);
            }
        }
    }
}
