/// <summary>
/// Window whose invite button opens the platform's friend invitation for the main scene, then
/// closes it.
/// </summary>
public class UIInviteFriendsWindow : UIBaseWindow
{
    public void InviteFriendsButtonAction()
    {
        MonoSingleton<SocialController>.Instance.FriendsPlatform.TryOpenInviteFriends(InvitationType.MainScene);
        CloseWindow();
    }
    public void ButtonCloseAction()
    {
        CloseWindow();
    }
}
