/*
 * Shows incoming life gifts and life requests from friends and lets the player answer them one at
 * a time or all at once. Opening picks one of four content blocks: no friends, not logged in, or
 * the request list. The request list is filled when MessagesManager reports through
 * OnRequestsReady. Gifts add one heart each while the heart limit is not reached, and requests are
 * answered by sending lives and closing the request. The window closes after a bulk process, or
 * when a single answer leaves the list empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using UnityEngine;

public class UILivesInboxPopup : UIPopupWindow
{
	public UILivesInboxContainer RequestsContainer;
	public List<RequestInfo> Requests;
	
	[SerializeField]
	private GameObject _requestsBlock;
	[SerializeField]
	private GameObject _lostConnectionBlock;
	[SerializeField]
	private GameObject _noFriendsBlock;
	[SerializeField]
	private GameObject _noFBConectBlock;
	[SerializeField]
	private GameObject _girlImg;

	/// <summary>
	/// Block shown now, so SwitchBlock can hide it before showing another; it is null until the
	/// first switch.
	/// </summary>
	private GameObject _currentOpenedBlock;

	protected override void CreateWindow()
	{
	    RequestsContainer.Init();

		base.CreateWindow();
	}

	public override void OpenWindow()
	{
		base.OpenWindow();

	    // The friends check runs before the login check, so a player with no friends sees the
	    // no-friends block even when not logged in.
	    if (!SocialController.Instance.FriendsPlatform.HaveAnyFriend())
	    {
	        SwitchBlock(InboxBlock.noFriendsBlock);
	        return;
	    }

		if (!SocialController.Instance.FriendsPlatform.IsLoggedIn())
		{
			SwitchBlock(InboxBlock.noFBConectBlock);
			return;
		}

		SwitchBlock(InboxBlock.requestsBlock);
	    // Results arrive through OnGotRequests; the handler is set before the receiver starts and
	    // cleared in CloseWindow.
	    SimpleMonoSingleton<MessagesManager>.Instance.OnRequestsReady = OnGotRequests;
        SimpleMonoSingleton<MessagesManager>.Instance.StartMessagesReceiver();
	}

	public override void CloseWindow()
	{
		base.CloseWindow();

		SimpleMonoSingleton<MessagesManager>.Instance.OnRequestsReady = null;
	}

	public void Process()
	{
		List<string> askers = new List<string>();

		RequestsContainer.Foreach(x =>
		{
			// Only request entries are answered here; gifts are left for AcceptAllGifts.
			if (x.Origin.Type == RequestInfo.RequestType.Request)
				askers.Add(x.Origin.Sender.FriendId);
		});

		if (askers.Count > 0)
		{
            // After lives are sent, the callback accepts gifts with sentSomething true, so the
            // lives-full check is skipped and the window closes.
            SimpleMonoSingleton<MessagesManager>.Instance.SendLives(askers, true, AcceptAllGiftsAndClose);
            SimpleMonoSingleton<MessagesManager>.Instance.CloseRequest(askers);
		}
		else
		{
			// With no requests, gifts are accepted directly, unless hearts are already at the
			// limit, in which case the lives-full popup opens.
			AcceptAllGifts(false);
		}
	}

	public void InviteFriends()
	{
		CloseWindow ();

        SocialController.Instance.FriendsPlatform.OpenFbInviteFriends(InvitationType.ReminderLivesPopup);
	}

	public void ConnectToFacebook()
	{
		CloseWindow();

        SocialController.Instance.FriendsPlatform.LoginToFbWithInternetChecking(FacebookSocialPlatform.FbLoginRewardedType.None, null);
	}

	private void AcceptAllGifts(bool sentSomething)
	{
		// Opens the lives-full popup and keeps this window open only when nothing was sent and
		// hearts are already full.
		if (!sentSomething && GameController.Instance.IsHeartsLimitReached())
		{
			var popup = UIMainController.Instance.GetWindow<UILivesFullPopup>(UIWindowType.LivesFullPopup);
			popup.OpenPopup((x) => { });
			return;
		}

		RequestsContainer.Foreach(x =>
		{
			if (x.Origin.Type == RequestInfo.RequestType.Gift)
			{
				// The limit is checked again before each gift, so gifts are taken one heart at a
				// time until it is reached, and the remaining gifts are not accepted.
				if (!GameController.Instance.IsHeartsLimitReached())
				{
                    SimpleMonoSingleton<MessagesManager>.Instance.AcceptGift(new List<string>() { x.Origin.Sender.FriendId });
					GameController.Instance.AddHearts(1);
				}
			}
		});

		CloseWindow();
	}

	private void AcceptAllGiftsAndClose()
	{
		AcceptAllGifts(true);
	}

	private void CheckForClose()
	{
		// Closes once no items remain, such as after the last gift is accepted or the last request
		// answered.
		if (RequestsContainer.GetAllItems().Count <= 0)
			CloseWindow();
	}

	private void ItemClicked(UIRequestItem info)
	{
		// A gift is accepted and removed only below the heart limit; otherwise the lives-full
		// popup opens and the item stays. A request is answered, closed and removed at once, and
		// the close check runs in the send callback.
		if (info.Origin.Type == RequestInfo.RequestType.Gift)
		{
			if (!GameController.Instance.IsHeartsLimitReached())
			{
                SimpleMonoSingleton<MessagesManager>.Instance.AcceptGift(new List<string>() { info.Origin.Sender.FriendId });

				GameController.Instance.AddHearts(1);
				RequestsContainer.Remove(info);
				CheckForClose();
			}
			else
			{
				var popup = UIMainController.Instance.GetWindow<UILivesFullPopup>(UIWindowType.LivesFullPopup);
				popup.OpenPopup((x) => { });
			}
		}
		else
		{
			SimpleMonoSingleton<MessagesManager>.Instance.SendLives(new List<string>() { info.Origin.Sender.FriendId }, true, CheckForClose);
            SimpleMonoSingleton<MessagesManager>.Instance.CloseRequest(new List<string>() { info.Origin.Sender.FriendId });
			RequestsContainer.Remove(info);
		}
	}

	private void OnGotRequests(bool error, List<RequestInfo> requests)
	{
		if (error)
		{
			// On error the list is emptied and the lost-connection block replaces it.
			RequestsContainer.ClearContainer();
			SwitchBlock(InboxBlock.lostConnectionBlock);
			return;
		}
		else
		{
			Requests = requests;
			// Each entry gets ItemClicked as its click handler before the container is rebuilt
			// from the list.
			Requests.ForEach(x => { x.OnItemClick = ItemClicked; });
			RequestsContainer.UpdateContainer(Requests);
		}
	}

	private void SwitchBlock(InboxBlock block)
	{
		if (_currentOpenedBlock != null)
		{
			_currentOpenedBlock.SetActive(false);
		}

		// Exactly one block is visible at a time; the girl image shows only with the no-friends
		// and no-login blocks.
		switch (block)
		{
		case InboxBlock.requestsBlock:
		{
			_currentOpenedBlock = _requestsBlock;
			_currentOpenedBlock.SetActive(true);
			_girlImg.SetActive(false);
			break;
		}
		case InboxBlock.lostConnectionBlock:
		{
			_currentOpenedBlock = _lostConnectionBlock;
			_currentOpenedBlock.SetActive(true);
			_girlImg.SetActive(false);
			break;
		}
		case InboxBlock.noFriendsBlock:
		{
			_currentOpenedBlock = _noFriendsBlock;
      		_currentOpenedBlock.SetActive(true);
			_girlImg.SetActive(true);
			break;
		}
		case InboxBlock.noFBConectBlock:
		{
			_currentOpenedBlock = _noFBConectBlock;
      		_currentOpenedBlock.SetActive(true);
			_girlImg.SetActive(true);
			break;
		}
		}
	}
}
