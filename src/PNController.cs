/*
 * Moves reward tokens delivered in push-notification payloads into saved progress and pays out the
 * rewards that go with them. The reward lists, keyed by token, are fetched from GameServer when
 * the game resets and each time GardenScene loads. TryReceiveReward always takes the first stored
 * token. It looks up that token's list, falling back to a "default" entry, grants the rewards, and
 * notifies the open windows so they refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;
using UnityEngine;

public class PNController:IGameUnit
{
    /// <summary>
    /// Stays null until the server first answers. Until then, TryReceiveReward reports
    /// ConnectionError and keeps the token.
    /// </summary>
    private Dictionary<string, RewardsList> _rewardLists;
    private UIEventsArgs _pnRewardUpdated = new UIEventsArgs() {eventType = UIEventType.PNRewardUpdated};
    
    public void OnGameReset()
    {
        ReadRewardTokens();
    }

    public void OnGameStart()
    {
        
    }

    public void OnLevelChanged(string levelName)
    {
        if ("GardenScene".Equals(levelName))
        {
            UpdateRewardsList();   
        }
    }

    public void ReadRewardTokens()
    {
        // Without storage, the pending notification data is left untouched, so it can be read on a
        // later reset.
        if (!StorageController.HasInstance) return;
        var pnList = RemoteNotifications.Instance.ReadPNData();

        foreach (var dic in pnList)
        {
            if (dic.ContainsKey("reward_token"))
            {
                var reward = dic["reward_token"];
                StorageController.Instance.Progress.AddRewardToken(reward);
            }
        }

        // The notification data is cleared after its tokens have been copied, so the same tokens
        // are not stored twice.
        RemoteNotifications.Instance.ClearPNData();
        
        UpdateRewardsList();
        RaisePnRewardUpdated();
    }
    
    public bool IsPNReward()
    {
        if (!StorageController.HasInstance) return false;
        var firstToken = StorageController.Instance.Progress.GetNextRewardToken();
        return !string.IsNullOrEmpty(firstToken);
    }

    public PNGetRewardResult TryReceiveReward(out RewardsList rl)
    {
        rl = null;
        var firstToken = StorageController.Instance.Progress.GetNextRewardToken();
        if (string.IsNullOrEmpty(firstToken))
        {
            return PNGetRewardResult.TokenIsEmpty;
        }

        // The token is not removed on this path, so the reward can be claimed once the server list
        // has arrived.
        if (_rewardLists == null)
        {
            return PNGetRewardResult.ConnectionError;
        }

        rl = GetRewardListByToken(firstToken);
        if (rl == null)
        {
            // A token with no matching list and no default entry is dropped anyway, so it cannot
            // block the tokens queued behind it.
            StorageController.Instance.Progress.RemoveRewardToken(firstToken);
            RaisePnRewardUpdated();
            return PNGetRewardResult.RewardNotFound;
        }

        StorageController.Instance.Progress.RemoveRewardToken(firstToken);
        rl.ReceiveAllRewards(false);     
        RaisePnRewardUpdated();
        if(AnalyticsController.HasInstance)
            AnalyticsController.Instance.TrackCoinsEarned(rl, firstToken, "PushNotifications"); 
        return PNGetRewardResult.Success;
    }

    /// <summary>
    /// For example, token "abc" with no "abc" key but a "default" key gets the default list. With
    /// neither key, the result is null.
    /// </summary>
    private RewardsList GetRewardListByToken(string token)
    {
        if (_rewardLists.ContainsKey(token))
        {
            return _rewardLists[token];
        }

        if (_rewardLists.ContainsKey("default"))
        {
            return _rewardLists["default"];
        }
        
        return null;
    }

    private void RaisePnRewardUpdated()
    {
        UIMainController.Instance.NotifyActiveWindows(_pnRewardUpdated);
    }

    private void UpdateRewardsList()
    {
        GameServer.Instance.GetPNRewards(OnRewardDataReceived);
    }

    private void OnRewardDataReceived(IEnumerable<PNRewardDTO> data)
    {
        if (data == null) return;
        // Null data keeps whatever lists were loaded before. ToDictionary throws if two entries
        // share a key.
        _rewardLists = data.ToDictionary(x => x.key, x => new RewardsList(x.rewards));
    }
}
