/*
 * Lets the player pick Facebook friends and send them life requests. On open it uses the friends
 * already held by the social controller's friends platform, or asks the platform to load them, and
 * then fills the friends container. If no friends come back, it checks permissions and shows a
 * no-friends state only when permission is granted. Every frame, Update works out whether every
 * friend is checked and whether any is, which drives the select-all flag and the send button.
 * AskLives collects the checked friends' ids and hands them, with the all-selected state, to the
 * messages manager.
 */
using Assets.Scripts.Core;
using MiniJSON;
using UnityEngine;
using UnityEngine.UI;

public class UIAskLivesPopup : UIPopupWindow
{
    public UIFriendsContainer FriendsContainer;
    public GameObject SelectAllFlag;
    public Button ButtonObject;
    public GameObject NoFriendsLabel;

    /// <summary>
    /// Whether every item was checked at the last Update. CheckAll reads it to decide which way to
    /// toggle, and AskLives passes it on.
    /// </summary>
    private bool AllSelected = true;
    /// <summary>
    /// Counts permission denials in one opening of the popup. OpenWindow resets it to zero.
    /// </summary>
    private int _permissionRequestsCounter = 0;

    protected override void CreateWindow()
    {
        base.CreateWindow();
        FriendsContainer.Init();
    }

    public override void OpenWindow()
    {
        base.OpenWindow();

        NoFriendsLabel.SetActive(false);
        _permissionRequestsCounter = 0;

        // Logs the access token expiry only in debug mode.
        if (ResourceManager.GetGeneralSettings().DebugMode)
            Debug.Log(Facebook.Unity.AccessToken.CurrentAccessToken.ExpirationTime.ToString("yy-MM-dd HH:mm:ss"));


        // меняем способ запроса, если список пуст - запрашиваем, иначе берем из хэша
        var facebookFriends = MonoSingleton<SocialController>.Instance.FriendsPlatform.GetFriends();
        if (facebookFriends == null || facebookFriends.Count == 0)
        {
            MonoSingleton<SocialController>.Instance.FriendsPlatform.LoadFriends(FacebookFriendsReady); // запрашиваем инфу по друзьям
        }
        else
        {
            FacebookFriendsReady(MonoSingleton<SocialController>.Instance.FriendsPlatform.GetFriends()); // обновляем Layout
        }
    }

    /// <summary>
    /// Closes this popup and then opens the invite popup with an empty callback.
    /// </summary>
    public void Close()
    {
        CloseWindow();
        UIInvitePopup _popup = UIMainController.Instance.GetWindow<UIInvitePopup>("InvitePopup");
        _popup.OpenPopup(((x) =>
        {

        }));
    }

    public void FacebookFriendsReady(System.Collections.Generic.List<FacebookSocialPlatform.FBFriend> list)
    {
        // An empty or null list leads to a permission check instead of filling the container.
        if (list == null || list.Count == 0)
        {
            MonoSingleton<SocialController>.Instance.FriendsPlatform.CheckPermissions((canUseFriends) =>
            {
                // A denial only increments the counter, once per opening. Later denials return
                // early and nothing is shown for them.
                if (!canUseFriends)
                {
                    if (_permissionRequestsCounter > 0)
                        return;

                    _permissionRequestsCounter++;
                }
                else
                {
                    NoFriendsAction();
                }
            });
        }
        else
        {
            // Reads the friends again from the platform rather than using the list argument.
            FriendsContainer.UpdateContainer(MonoSingleton<SocialController>.Instance.FriendsPlatform.GetFriends());
        }
    }

    public void AskLives()
    {
        System.Collections.Generic.List<string> lst = new System.Collections.Generic.List<string>();
        // Only checked items contribute their friend id.
        FriendsContainer.Foreach((x) =>
        {
            if (x.Active)
            {
                lst.Add(x.Origin.FriendInfo.FriendId);
            }
        });

        SimpleMonoSingleton<MessagesManager>.Instance.AskLives(lst, AllSelected, CloseWindow);
    }

    /// <summary>
    /// Sets every item to the opposite of AllSelected. When all are checked, this unchecks them
    /// all; otherwise it checks them all.
    /// </summary>
    public void CheckAll()
    {
        foreach (var x in FriendsContainer.GetAllItems())
        {
            x.Value.Check(!AllSelected);
        }
    }

    /// <summary>
    /// With an empty container the flag stays true and nothing counts as selected, so the
    /// select-all flag shows and the send button is not interactable.
    /// </summary>
    public void Update()
    {
        bool groupAllSelected = true;
        bool hassSelectedFriends = false;

        foreach (var x in FriendsContainer.GetAllItems())
        {
            if (x.Value.Active)
            {
                hassSelectedFriends = true;
            }
            else if (groupAllSelected)
            {
                groupAllSelected = false;
            }
        }

        SelectAllFlag.SetActive(groupAllSelected);
        AllSelected = groupAllSelected;
        ButtonObject.interactable = hassSelectedFriends;
    }

    /// <summary>
    /// Shows the no-friends label and hides both the send button and the select-all flag.
    /// </summary>
    private void NoFriendsAction()
    {
        NoFriendsLabel.SetActive(true);
        ButtonObject.gameObject.SetActive(false);
        SelectAllFlag.SetActive(false);
    }
}
