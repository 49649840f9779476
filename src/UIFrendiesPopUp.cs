/*
 * Shows the player's Facebook friends and a progress bar toward friend-count reward tiers, and
 * grants any newly reached tier rewards. Opening the window uses the cached friends list, or loads
 * it and continues in FacebookFriendsReady. With friends present, that method fills the list, pads
 * it with placeholder items and calls FrendiesSet, which computes the bar fill and collects
 * pending rewards. The collected reward is granted and animated in PlayFrendiesAnim, either
 * immediately if the window is already Open or later from OnWindowStateChanged. The stored
 * CurrentFriendsRewardCount records the highest tier paid, so each tier pays out once.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core;
using DG.Tweening;
using Match3Engine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIFrendiesPopUp : UIBaseWindow
{
	[SerializeField]
	private float progressBarSpeed = 3.0f;

	public GameObject noFriendsLabel;
	public GameObject loadingLabel;
	public GameObject titleLabel;
	public UIFrendiesContainer frendiesContainer;
	public Image progressFillImg;
	public TextMeshProUGUI friendsCountT;
	public GameObject friendsCountLabel;
	public GameObject fakeTemplate;
	public GameObject fakePlusTemplate;

	[SerializeField]
	private UIFrendiesSet[] frendiesSets;

	/// <summary>
	/// Cleared only for the duration of the close inside InviteFriends, so the tutorial window
	/// stays open in that case.
	/// </summary>
	bool _closeFue = true;
	private int _permissionRequestsCounter = 0;

	/// <summary>
	/// Holds the highest newly reached tier until its reward has been granted; null means nothing
	/// is pending.
	/// </summary>
	private UIFrendiesSet _curRewardSet;
	private float _finalFillAmount;

	private int _totalReward;

	protected override void CreateWindow()
	{
		base.CreateWindow();

		var frendiesSettings = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<FrendiesSettings>(
			"settings",
			"FrendiesSettings");

		for (int i = 0;i < frendiesSets.Length;i++)
		{
			// Tiers are copied by index; sets beyond the settings list keep their existing values.
			if (i < frendiesSettings.frendiesRewards.Count)
			{
				frendiesSets[i].FriendsCount = frendiesSettings.frendiesRewards[i].friendCount;
				frendiesSets[i].FrendiesReward = frendiesSettings.frendiesRewards[i].frendiesReward;
			}
		}
	}

	public override void OpenWindow()
	{
		base.OpenWindow();
		noFriendsLabel.SetActive(false);
		titleLabel.SetActive(false);
		loadingLabel.SetActive(true);
		_permissionRequestsCounter = 0;
		_totalReward = 0;

		var friendsList = MonoSingleton<SocialController>.Instance.FriendsPlatform.GetFriends();

		// An empty or missing cached list triggers an asynchronous load that reports back to
		// FacebookFriendsReady.
		if (friendsList == null || friendsList.Count == 0)
		{
			MonoSingleton<SocialController>.Instance.FriendsPlatform.LoadFriends(FacebookFriendsReady);
		}
		else
		{
			FacebookFriendsReady(MonoSingleton<SocialController>.Instance.FriendsPlatform.GetFriends());
		}

		MonoSingleton<GameController>.Instance.FUE.TryShowFUEConditionsByName("dc_frendies_part2", true);
	}

	public override void CloseWindow()
	{
		base.CloseWindow();
		UIGameWindow uigw = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
		uigw.RewardAnimation.KillRewardAnimation();
		uigw.ShowBottomElements();

		if (_closeFue)
		{
			UIGameFUEWindow gameFUEWindow = UIMainController.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
			gameFUEWindow.CloseWindow();
		}
		
		frendiesContainer.ClearAllItems();
	}

	public void FacebookFriendsReady(List<FacebookSocialPlatform.FBFriend> list)
	{
		// With no friends, both permission outcomes end in the "no friends" label; when permission
		// is granted, previously listed items and the count label are also cleared.
		if (list == null || list.Count == 0)
		{
			MonoSingleton<SocialController>.Instance.FriendsPlatform.CheckPermissions(canUseFriends =>
			{
				if (!canUseFriends)
				{
					NoFriendsAction();
					if (_permissionRequestsCounter>0)
						return;
					_permissionRequestsCounter++;
				}
				else
				{
					frendiesContainer.ClearAllItems();
					friendsCountLabel.gameObject.SetActive(false);
					NoFriendsAction();
				}
			});
		} 
		else
		{
			friendsCountLabel.gameObject.SetActive(true);
			loadingLabel.SetActive(false);
			titleLabel.SetActive(true);
			frendiesContainer.UpdateContainer(MonoSingleton<SocialController>.Instance.FriendsPlatform.GetFriends());
			SpamFakeUIFrendies(MonoSingleton<SocialController>.Instance.FriendsPlatform.GetFriends().Count);

			FrendiesSet();
		}
	}

	private void NoFriendsAction()
	{
		loadingLabel.SetActive(false);
		noFriendsLabel.SetActive(true);
	}

	public void InviteFriends()
	{
		UIGameWindow uigw = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
		uigw.OnInviteFriendsButtonClick();
		_closeFue = false;
		CloseWindow();
		_closeFue = true;
	}

	void FrendiesSet()
	{
		int frendiesCount = 0;

		// Outside Production, the star count stands in for the friend count.
		if (ResourceManager.GetGeneralSettings().environment == GeneralSettings.Environment.Production) {
			frendiesCount = MonoSingleton<SocialController>.Instance.FriendsPlatform.GetFriends().Count;
		} else {
			frendiesCount = MonoSingleton<GameController>.Instance.GetStars();
		}

		friendsCountT.text = frendiesCount.ToString();

		if (frendiesCount > 0)
		{
			_finalFillAmount = 0.0f;
			int firstUnlockedSetIdx = 0;

			// Each tier is worth a sixth of the bar. The walk stops contributing after the first
			// tier not reached, which adds the fraction of the way between the previous threshold
			// and its own. Example: thresholds 5, 10, 20 and 13 friends give 1/6 + 1/6 +
			// ((13-10)/(20-10))/6 ≈ 0.383, with firstUnlockedSetIdx = 2.
			for (int i = 0; i < frendiesSets.Length; i++)
			{
				if (firstUnlockedSetIdx >= i)
				{
					if (frendiesCount >= frendiesSets[i].FriendsCount || frendiesCount == 0)
					{
						//unlocked;
						firstUnlockedSetIdx++;
						_finalFillAmount += 1.0f / 6;
					}
					else
					{
						//still locked;
						int prevSetFriendsReq = i <= 0 ? 0 : frendiesSets[i - 1].FriendsCount;

						float localFill = (float)(frendiesCount - prevSetFriendsReq) / (float)(frendiesSets[i].FriendsCount - prevSetFriendsReq);
						_finalFillAmount += localFill / 6f;
					}
				}
			}

			for(int i=0;i < frendiesSets.Length;i++)
			{
				frendiesSets[i].Unlock(firstUnlockedSetIdx > i);

				int currentFrendiesRewardCount = MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.Progress.CurrentFriendsRewardCount;

				// Every tier above the stored paid count and at or below the friend count is paid,
				// and the amounts are summed. With a stored count of 5, thresholds 5, 10, 20 and
				// 13 friends, only the 10 tier pays, and _curRewardSet ends as the last tier paid.
				if (currentFrendiesRewardCount < frendiesSets[i].FriendsCount && frendiesSets[i].FriendsCount <= frendiesCount)
				{
					GetFrendiesReward(frendiesSets[i]);
				}
			}
		}

		if (_curRewardSet!=null)
		{
			// With a reward pending, the bar tweens for a time proportional to its fill (3 × 0.383
			// ≈ 1.15 s at the default speed); otherwise it is set instantly.
			progressFillImg.DOFillAmount(_finalFillAmount, progressBarSpeed * _finalFillAmount);
			if (CurrentState == WindowState.Open)
			{
				PlayFrendiesAnim();
			}
		} 
		else
		{
			progressFillImg.fillAmount = _finalFillAmount;
		}
		
	}

	void GetFrendiesReward(UIFrendiesSet set)
	{
		_totalReward += set.FrendiesReward;
		_curRewardSet = set;
		if (MonoSingleton<AnalyticsController>.HasInstance)
		{
			MonoSingleton<AnalyticsController>.Instance.FrendiesForFriendsReceived(set.FriendsCount, set.FrendiesReward);
		}
	}

	void PlayFrendiesAnim()
	{
		if (_curRewardSet!=null)
		{
			// All pending tiers are granted as one combined reward, and the stored count advances
			// to the highest tier's threshold. Clearing _curRewardSet afterwards keeps a second
			// call from paying again.
			BaseReward reward = BaseReward.CreateRewardByType(RewardType.Frendies, _totalReward);
			reward.ReceiveReward(false);
			MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.Progress.CurrentFriendsRewardCount = _curRewardSet.FriendsCount;

			UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").RewardAnimation.PlayRewardAnimation(reward, _curRewardSet.FrendiesRect());

			_curRewardSet = null;
		}
	}

	public override void OnWindowStateChanged()
	{
		base.OnWindowStateChanged();
		if (CurrentState == WindowState.Open)
		{
			PlayFrendiesAnim();
		}
	}
	
	/// <summary>
	/// Adds one invite button and then blank placeholders until friends, invite button and
	/// placeholders total 30. For example, 12 friends give 1 invite button and 17 placeholders; 29
	/// or more friends give none.
	/// </summary>
	private void SpamFakeUIFrendies(int spamedItemsCount) {
		var plusItem = Instantiate(fakePlusTemplate);

		plusItem.transform.SetParent(frendiesContainer.elementsRoot, false);
		plusItem.GetComponent<Button>().onClick.AddListener(InviteFriends);
		spamedItemsCount++;

		if (spamedItemsCount < 30) {
			for (int i = 0; i < 30 - spamedItemsCount; i++) {
				var item = Instantiate(fakeTemplate);
				item.transform.SetParent(frendiesContainer.elementsRoot, false);
			}
		}
	}
}
