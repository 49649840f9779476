/*
 * Lets the player pick Facebook friends and send them lives. Opening the window uses the cached
 * friend list, or asks the friends platform to load it, and FacebookFriendsReady then either fills
 * FriendsContainer or shows the no-friends state. Update re-derives the all-selected state and
 * whether the send button works from the container items. CheckAll and SendLives act on the state
 * left by the last Update.
 */
using System.Collections.Generic;
using static FacebookSocialPlatform;
using UnityEngine;
using UnityEngine.UI;

public class UISendLivesPopup : UIPopupWindow
{
    public UIFriendsContainer FriendsContainer;
    
    public GameObject SelectAllFlag;
    public Button ButtonObject;
    public GameObject NoFriendsLabel;

    private bool _allSelected = true;

    public bool AllSelected
    {
        get { return _allSelected; }
    }

    protected override void CreateWindow()
    {
        base.CreateWindow();
        FriendsContainer.Init();
    }
	
    public override void OpenWindow()
    {
        base.OpenWindow();

        NoFriendsLabel.SetActive(false);
        // Reset on each opening, so the denied-permission branch in FacebookFriendsReady gets past
        // its guard once per opening.
        _permissionRequestsCounter = 0;
        var list = SocialController.Instance.FriendsPlatform.GetFriends();
        if (list == null || list.Count == 0)
        {
            SocialController.Instance.FriendsPlatform.LoadFriends(FacebookFriendsReady);
        }
        else
        {
            FacebookFriendsReady(SocialController.Instance.FriendsPlatform.GetFriends());
        }
    }

    public void Close()
    {
        CloseWindow();
        var invitePopup = UIMainController.Instance.GetWindow<UIInvitePopup>("InvitePopup");
        invitePopup.OpenPopup(x => { });
    }
	
    public void FacebookFriendsReady(List<FBFriend> list)
    {
        if (list == null || list.Count == 0)
        {
            SocialController.Instance.FriendsPlatform.CheckPermissions(canUseFriends =>
            {
                if (!canUseFriends)
                {
                    if (_permissionRequestsCounter > 0)
                    {
                        return;
                    }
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
            // Fills from the platform's current list rather than from the list argument.
            FriendsContainer.UpdateContainer(SocialController.Instance.FriendsPlatform.GetFriends());
        }
    }
    
    public void SendLives()
    {
        var lst = new List<string>();
        FriendsContainer.Foreach(x =>
        {
            if (x.Active)
                lst.Add(x.Origin.FriendInfo.FriendId);
        });
        // The ids are sent together with _allSelected as last set by Update, and CloseWindow runs
        // as the completion callback.
        MessagesManager.Instance.SendLives(lst, _allSelected, CloseWindow);
        
    }

    public void CheckAll()
    {
        foreach (var item in FriendsContainer.GetAllItems())
        {
            // When every item is active, each item gets false, otherwise each gets true, so the
            // one control toggles between clearing and selecting all.
            item.Value.Check(!_allSelected);
        }
    }
	
    public void Update()
    {
        // flag ends true only when no item is inactive, so an empty container counts as all
        // selected. notNull is true when at least one item is active. For example, two of three
        // active gives flag false and an interactable button.
        bool flag = true;
        bool notNull = false;
        foreach (var item in FriendsContainer.GetAllItems())
        {
            if (item.Value.Active)
                notNull = true;
            else if (flag)
                flag = false;
        }
        SelectAllFlag.SetActive(flag);
        _allSelected = flag;
        ButtonObject.interactable = notNull;
    }

    private int _permissionRequestsCounter = 0;

    private void NoFriendsAction()
    {
        NoFriendsLabel.SetActive(true);
        ButtonObject.gameObject.SetActive(false);
        SelectAllFlag.SetActive(false);
    }
}
