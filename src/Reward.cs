/*
 * Holds a list of rewards built from JSON, old-format data or new RewardData, each made by
 * BaseReward.CreateRewardByRewardData. The list can then be received, post-processed and
 * summarised for analytics in one call. A caller normally receives all rewards before reading coin
 * totals, since random coin rewards only know their value after being received.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Text;

[Serializable]
public struct RewardDataOldFormat
{
    public RewardType id;
    public int amount;
    public string itemId;

    /// <summary>
    /// Maps the old id field to the new type field; amount and itemId carry over unchanged.
    /// </summary>
    public RewardData ToNewFormat()
    {
        return new RewardData() {type = id, amount = amount, itemId = itemId};
    }
}

public class RewardsList
{
    public List<BaseReward> Rewards;

    public RewardsList(SimpleJSON.JSONArray rewardsJSON, string fieldName = "id")
    {
        Rewards = new List<BaseReward>();

        for (int i = 0; i < rewardsJSON.Count; i++)
        {
            // The key holding the type name can be changed and defaults to "id".
            var typeString = (string)rewardsJSON[i][fieldName];
            // Enum.Parse ignores case here, but throws on a name that is not a RewardType.
            var type = (RewardType)Enum.Parse(typeof(RewardType), typeString, true);

            var amount = rewardsJSON[i]["amount"].AsInt;
            var itemId = (string)rewardsJSON[i]["itemId"];

            var reward = BaseReward.CreateRewardByRewardData(new RewardData() { type = type, amount = amount, itemId = itemId });
            Rewards.Add(reward);
        }
    }

    public RewardsList(IEnumerable<RewardDataOldFormat> list)
    {
        Rewards = list.Select(x => BaseReward.CreateRewardByRewardData(x.ToNewFormat())).ToList();
    }

    public RewardsList(IEnumerable<RewardData> list)
    {
        Rewards = list.Select(BaseReward.CreateRewardByRewardData).ToList();
    }

    public void ReceiveAllRewards(bool purchased = false)
    {
        // Only the purchased flag is passed on; ignoreSave keeps its default.
        Rewards.ForEach(x => x.ReceiveReward(purchased));
    }

    public int GetReceivedCoinsValue()
    {
        // An empty list returns 0; otherwise it sums every reward's reported coin value.
        if (Rewards.Count <= 0)
            return 0;

        return Rewards.Sum(x => x.GetReceivedCoinsValue());
    }

    public void InvokeAllPostActions()
    {
        Rewards.ForEach(x => x.DoPostAction());
    }

    public CoinsReward GetCoinsReward()
    {
        // Returns the first CoinsReward or null when there is none.
        return Rewards.FirstOrDefault(x => x is CoinsReward) as CoinsReward;
    }

    public T GetRewardByType<T>() where T : BaseReward
    {
        // Also matches subclasses of T; returns null when none match.
        return Rewards.FirstOrDefault(x => x is T) as T;
    }

    public string GetFullAnalyticsName()
    {
        var sb = new StringBuilder();

        for (int i = 0; i < Rewards.Count; i++)
        {
            sb.Append(Rewards[i].GetFullAnalyticsName());
            
            // Commas go only between entries, so rewards "a" and "b" give "a,b" with no trailing
            // comma.
            if(i < Rewards.Count - 1)
                sb.Append(',');
        }
           
        return sb.ToString();
    }

    public string GetAnalyticsName()
    {
        var sb = new StringBuilder();

        for (int i = 0; i < Rewards.Count; i++)
        {
            sb.Append(Rewards[i].GetAnalyticsName());
            if (i < Rewards.Count - 1)
                sb.Append(',');
        }
        return sb.ToString();
    }
}
