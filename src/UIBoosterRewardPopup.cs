/*
 * Mail popup that also shows an item for each booster reward in the mail, placed under the
 * RectTransform set for that booster type. Items from the previous mail are destroyed before new
 * ones are made, and other reward kinds are skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBoosterRewardPopup : UIBaseMailPopup
{
    [Serializable]
    public class BoosterPlacement
    {
        public BoosterType boosterType;
        public RectTransform parent;
    }

    /// <summary>
    /// Maps booster types to parent transforms. The first entry for a type wins.
    /// </summary>
    [SerializeField] private BoosterPlacement[] _boosterPlacements;

    private List<UIRewardItem> _rewardItems = new List<UIRewardItem>();

    protected override void SetMail(Mail mail)
    {
        base.SetMail(mail);

        foreach (UIRewardItem item in _rewardItems)
        {
            Destroy(item.gameObject);
        }
        _rewardItems.Clear();

        foreach (MailRewardBase reward in mail.Rewards)
        {
            BoosterMailReward boosterReward = reward as BoosterMailReward;
            if (boosterReward != null)
            {
                // The prefab name comes from the reward itself.
                GameObject prefab = ResourceManager.GetResource<GameObject>("RewardPrefabs", reward.GetUIPrefabName());
                UIRewardItem rewardItem = Instantiate(prefab).GetComponent<UIRewardItem>();
                rewardItem.SetReward(reward);
                rewardItem.transform.SetParent(GetBoosterPlacement( boosterReward.Type), false);
                _rewardItems.Add(rewardItem);
            }
        }
    }

    /// <summary>
    /// Returns null for a type with no placement, and SetParent then takes the item out of any
    /// parent.
    /// </summary>
    private Transform GetBoosterPlacement(BoosterType boosterType)
    {
        for (int i = 0; i < _boosterPlacements.Length; i++)
        {
            if (_boosterPlacements[i].boosterType == boosterType)
            {
                return _boosterPlacements[i].parent;
            }
        }

        return null;
    }
}
