/*
 * Passes a rewards list to each configured element and pairs each element that can animate with
 * its matching reward.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIRouletteReward : MonoBehaviour
{
    [SerializeField]
    private UIBaseRouletteRewardElement[] _elements;
    
    public void SetData(RewardsList rl)
    {
        foreach (BaseReward r in rl.Rewards)
        {
            Debug.Log("UI NAME = " + r.GetUIPrefabName());
        }
        foreach (UIBaseRouletteRewardElement element in _elements)
        {
            element.SetData(rl);
        }
    }

    /// <summary>
    /// Lazy sequence that skips elements with no AnimElement and elements with no matching reward,
    /// so it may yield fewer items than _elements holds.
    /// </summary>
    public IEnumerable<RewardAnimationData> GetRewardAnimationData(RewardsList rl)
    {
        foreach (UIBaseRouletteRewardElement elem in _elements)
        {
            if (elem.AnimElement)
            {
                BaseReward br = elem.GetRewardFromRewardList(rl);

                if (br != null)
                {
                    yield return new RewardAnimationData()
                    {
                        uiElement = elem.AnimElement,
                        reward    = br
                    };
                }
            }
        }
    }
}
