/*
 * Shows the friends who can be invited, lets the player tick them, and sends invitations for the
 * ticked ones. Opening hides the panel and shows a loading label. It then fills the container from
 * the platform's cached list, or has the platform load the list and call FacebookFriendsReady.
 * Update polls the ticked state every frame to keep the select-all flag, the AllSelected field and
 * the invite button in step. When invitation rewards exist, every change of selection recomputes
 * the reward list and the visible bomb rewards, and InviteFriends hands that list on before
 * sending.
 */
using System.Collections.Generic;
using System.Linq;
using static FacebookSocialPlatform;
using TMPro;
using UnityEngine;

public class UIInviteFriendsPopUp : UIPopupWindow
{
	public UIFriendsContainer FriendsContainer;
	public GameObject SelectAllFlag;
	public UnityEngine.UI.Button ButtonObject;
	public GameObject NoFriendsLabel;
	public GameObject LoadingLabel;
	public GameObject topPanel;
    public GameObject rewardBombs;
	public GameObject inviteBRewardText;
	public GameObject[] bombRewards;

    /// <summary>
    /// Rewritten every frame by Update; CheckAll reads it to decide whether one click ticks or
    /// unticks everything.
    /// </summary>
    private bool AllSelected = true;
	/// <summary>
	/// Set only by OpenPopUpWithRewardSet; it gates every call to SetRewardForInviting.
	/// </summary>
	private bool _showRewardBombs;
    /// <summary>
    /// Counts denied friend-permission checks since the last opening; FacebookFriendsReady only
    /// raises it from zero to one.
    /// </summary>
    private int _permissionRequestsCounter;
    /// <summary>
    /// Last list computed by SetRewardForInviting for the current ticked count; InviteFriends
    /// passes it to WaitForReward.
    /// </summary>
    private RewardsList _rewardList;
    private InvitationType _type;

	protected override void CreateWindow()
	{
		base.CreateWindow();

		FriendsContainer.Init();
	}

	public override void OpenWindow()
	{
		base.OpenWindow();

		NoFriendsLabel.SetActive(false);
		topPanel.SetActive(false);
		ButtonObject.gameObject.SetActive(false);
		LoadingLabel.SetActive(true);
	    _permissionRequestsCounter = 0;

        List<FBFriend> fbfriends = SocialController.Instance.FriendsPlatform.GetInvitableFriends();

		// A non-empty cached list is used at once; otherwise the platform loads the list and calls
		// FacebookFriendsReady when done.
		if (fbfriends != null && fbfriends.Count != 0)
		{
			FacebookFriendsReady (SocialController.Instance.FriendsPlatform.GetInvitableFriends ());
		}
		else
		{
            SocialController.Instance.FriendsPlatform.LoadInvitableFriends(FacebookFriendsReady);
		}
	}

	public override void CloseWindow()
	{
		base.CloseWindow();

		FriendsContainer.ClearAllItems();
	}

	public override void ReceiveUIEvents( UIEventsArgs args )
	{
		if ( args.eventType == UIEventType.SelectFriend )
		{
			// Ticking or unticking one friend changes the ticked count, so the reward display is
			// rebuilt.
			if (_showRewardBombs)
				SetRewardForInviting();
		}
	}

    public void FacebookFriendsReady(List<FBFriend> list)
	{
	    // A null or empty list leads to a permission check instead of an empty grid.
	    bool hasFriends = list != null && list.Count > 0;
		if (!hasFriends)
		{
		    // Only a granted permission switches to the no-friends state; a denial leaves the
		    // loading label visible and just counts the attempt.
		    SocialController.Instance.FriendsPlatform.CheckPermissions(canUseFriends =>
		    {
		        if (!canUseFriends)
		        {
		            if (_permissionRequestsCounter > 0)
		                return;
                    _permissionRequestsCounter++;
		        }
		        else
		        {
		            topPanel.SetActive(false);
                    FriendsContainer.ClearAllItems();

                    NoFriendsAction();
                }

		    });

			return;
		}

		LoadingLabel.SetActive( false );
		// The container is filled from the platform's list again, not from the list argument.
		FriendsContainer.UpdateContainer(SocialController.Instance.FriendsPlatform.GetInvitableFriends());
		topPanel.SetActive(true);
		ButtonObject.gameObject.SetActive( true );
	    if (_showRewardBombs)
	        SetRewardForInviting();
    }

	public void InviteFriends()
	{
		var selectedFriendsList = new List<string>();

		FriendsContainer.Foreach(x =>
		{
			// Items with Active set are the ticked friends.
			if (x.Active)
				selectedFriendsList.Add(x.Origin.FriendInfo.FriendId);
		});

		// Reward invitations register the current reward list before the window closes.
		if (_type == InvitationType.Reward)
		{
            GameController.Instance.Invitation.WaitForReward(_rewardList);
		}

		// Must come after the ids are collected, because closing clears the container items.
		CloseWindow();

        SocialController.Instance.FriendsPlatform.InviteFriends(selectedFriendsList.ToArray(), _type,
            0, true);
	}

	public void CheckAll()
	{
		foreach (var kvp in FriendsContainer.GetAllItems())
		{
			// Every item gets the same value: if all were ticked, all are unticked, otherwise all
			// become ticked.
			kvp.Value.Check(!AllSelected);
		}

		if (_showRewardBombs)
		    SetRewardForInviting();
	}

	private void NoFriendsAction()
	{
		LoadingLabel.SetActive( false );
		NoFriendsLabel.SetActive( true );

        ButtonObject.gameObject.SetActive( false );
		SelectAllFlag.SetActive( false );
	}

	public void Update()
	{
	    // An empty container leaves allSelected true and canInvite false, so the flag shows and
	    // the invite button is not interactable.
	    bool allSelected = true;
        bool canInvite = false;

        foreach (var pair in FriendsContainer.GetAllItems())
        {
            if (pair.Value.Active)
            {
                canInvite = true;
            }
            else if(allSelected)
            {
                allSelected = false;
            }
        }

        SelectAllFlag.SetActive(allSelected);
        AllSelected = allSelected;

        ButtonObject.interactable = canInvite;
	}

    // If GameController.Instance.Invitation.IsInvitationRewardsAvailable() then type will be overridden by InvitationType.Reward
    public void OpenPopUpWithRewardSet(InvitationType type = InvitationType.MainScene)
    {
        var hasReward = GameController.Instance.Invitation.IsInvitationRewardsAvailable();

        _type = hasReward ? InvitationType.Reward : type;

		// Reward visuals are switched on when rewards exist; SetRewardForInviting hides them again
		// while no friend is ticked.
		rewardBombs.SetActive (hasReward);
		inviteBRewardText.SetActive (hasReward);
		_showRewardBombs = hasReward;

		OpenWindow ();
	}

	public int CheckedFriendAmount()
	{
		return FriendsContainer.GetAllItems().Count(x => x.Value.Active);
	}

	public void SetRewardForInviting()
	{
		// With 3 friends ticked, the reward list for 3 is requested; with 0, the visuals are
		// hidden and _rewardList keeps its old value.
		int checkedFriendAmount = CheckedFriendAmount();

        if (checkedFriendAmount < 1)
		{
			rewardBombs.SetActive (false);
			inviteBRewardText.SetActive (false);
			return;
		}

		rewardBombs.SetActive (true);
		inviteBRewardText.SetActive (true);

        _rewardList = GameController.Instance.Invitation.GetRewardList(checkedFriendAmount);

        // A null list leaves every bomb object in its previous state.
        if (null == _rewardList)
            return;

	    // Each bomb object ends up shown, with the reward's invitation text, exactly when some
	    // reward's UI prefab name equals the object's name. Each non-matching reward checked
	    // before a match hides the object, and the break stops later rewards from hiding it again.
	    // With an empty reward list, no bomb object is touched.
	    for (int i = 0; i < bombRewards.Length; i++)
	    {
	        for (int b = 0; b < _rewardList.Rewards.Count; b++)
	        {
                if (_rewardList.Rewards[b].GetUIPrefabName() == bombRewards[i].name)
                {
                    bombRewards[i].GetComponentInChildren<TextMeshProUGUI>(true).text =
                        _rewardList.Rewards[b].GetUITextForFriendInvitation();

                    bombRewards[i].SetActive(true);
                    break;
                }
                else
                {
                    bombRewards[i].SetActive(false);
                }
	        }
	    }

	}
}
