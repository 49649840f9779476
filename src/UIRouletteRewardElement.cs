/*
 * Reward element that matches the first reward whose UI prefab name equals _rewardName,
 * case-sensitively.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIRouletteRewardElement : UIBaseRouletteRewardElement
{
    [SerializeField]
    private string _rewardName;
    
    public override BaseReward GetRewardFromRewardList(RewardsList rl)
    {
        return rl.Rewards.FirstOrDefault(x => _rewardName.Equals(x.GetUIPrefabName()));
    }
}
