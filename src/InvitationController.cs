using System.Collections.Generic;
using Assets.Scripts.Core;
using SimpleJSON;
using UnityEngine;

// Rewards for inviting Facebook friends. The tiers come from Resources/InvitationRewards (JSON:
// "rewards" is a list of {"friends": least friends invited, "items": [{"id": RewardType, "amount", "itemId"}]}).
// The invite popup shows the tier for the friends checked and keeps it waiting (WaitForReward);
// when Facebook reports the invitations sent, ReceiveReward gives it and counts the friends invited.
public class InvitationController : IGameUnit
{
    private const string SETTINGS_NAME = "InvitationRewards";
    private const string ANALYTICS_CATEGORY = "Invitation";

    private readonly List<KeyValuePair<int, RewardsList>> _tiers = new List<KeyValuePair<int, RewardsList>>();
    private RewardsList _waitingReward;

    public void OnGameReset()
    {
        _waitingReward = null;
        ReadRewards();
    }

    public void OnGameStart()
    {
    }

    public void OnLevelChanged(string levelName)
    {
    }

    public bool IsInvitationRewardsAvailable()
    {
        return _tiers.Count > 0;
    }

    // The tier of the most friends not above friendsAmount, or null when fewer friends than any tier are checked.
    public RewardsList GetRewardList(int friendsAmount)
    {
        RewardsList result = null;
        int best = 0;
        foreach (var tier in _tiers)
        {
            if (tier.Key <= friendsAmount && tier.Key > best)
            {
                best = tier.Key;
                result = tier.Value;
            }
        }
        return result;
    }

    public void WaitForReward(RewardsList rewards)
    {
        _waitingReward = rewards;
    }

    public void ReceiveReward(int friendsAmount)
    {
        if (StorageController.HasInstance && StorageController.Instance.InvitationHistory != null)
        {
            InvitationHistory history = StorageController.Instance.InvitationHistory;
            int prevAmount = history.FriendsInvited;
            history.FriendsInvited = prevAmount + friendsAmount;

            if (AnalyticsController.HasInstance)
                AnalyticsController.Instance.TrackNewFriendsInvited(prevAmount, history.FriendsInvited);
        }

        RewardsList rewards = _waitingReward;
        _waitingReward = null;
        if (rewards == null)
            return;

        rewards.ReceiveAllRewards(false);

        if (AnalyticsController.HasInstance)
            AnalyticsController.Instance.TrackCoinsEarned(rewards, friendsAmount.ToString(), ANALYTICS_CATEGORY);
    }

    private void ReadRewards()
    {
        _tiers.Clear();

        TextAsset asset = Resources.Load<TextAsset>(SETTINGS_NAME);
        if (asset == null)
            return;

        JSONArray tiers = JSONNode.Parse(asset.text)["rewards"] as JSONArray;
        if (tiers == null)
            return;

        for (int i = 0; i < tiers.Count; i++)
        {
            int friends = tiers[i]["friends"].AsInt;
            JSONArray items = tiers[i]["items"] as JSONArray;
            if (friends <= 0 || items == null)
                continue;

            _tiers.Add(new KeyValuePair<int, RewardsList>(friends, new RewardsList(items)));
        }
    }
}
