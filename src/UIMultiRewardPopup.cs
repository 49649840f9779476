/*
 * Builds one UI item for each reward of a mail, with a plus separator between neighbours, inside
 * the layout group.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMultiRewardPopup : UIBaseMailPopup
{
    public UIAdvancedLayoutGroup layourGroup;

    private List<UIRewardItem> _rewardItems = new List<UIRewardItem>();
    private List<GameObject> _plusItems = new List<GameObject>();

    protected override void SetMail(Mail mail)
    {
        base.SetMail(mail);

        // Items from an earlier mail are destroyed first, so repeated calls do not stack rewards.
        foreach (var rewardItem in _rewardItems)
        {
            Destroy(rewardItem.gameObject);
        }
        _rewardItems.Clear();

        foreach (var rewardItem in _plusItems)
        {
            Destroy(rewardItem);
        }
        _plusItems.Clear();

        int index = 0;
        startPointOfCoinAnim = null;

        foreach (var reward in mail.Rewards)
        {
            // A plus goes before every reward except the first: 3 rewards give 3 items and 2
            // pluses.
            if (index != 0)
            {
                var prefab = ResourceManager.GetResource<GameObject>("RewardPrefabs", "DayCompletePlus");
                GameObject plusItem = Instantiate(prefab);
                plusItem.transform.SetParent(layourGroup.transform, false);

                _plusItems.Add(plusItem);
            }

            var rewardPrefab = ResourceManager.GetResource<GameObject>("RewardPrefabs", reward.GetUIPrefabName());
            var rewardItem = Instantiate(rewardPrefab).GetComponent<UIRewardItem>();
		    rewardItem.SetReward(reward);
            rewardItem.transform.SetParent(layourGroup.transform, false);
            // Coin animations start from the last coins item; with no coins reward the start point
            // stays null.
            if (reward is CoinsMailReward)
            {
                startPointOfCoinAnim = rewardItem.GetComponent<RectTransform>();
            }
            _rewardItems.Add(rewardItem);
            index++;
        }

        // The layout is rebuilt once, after all children are added.
        layourGroup.RebuildLayout();
    }
}
