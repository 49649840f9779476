/*
 * Shows a reward-detail popup placed next to the button that opened it. SetData converts the
 * button's position into centerBg space, lines polzynok up under it and stacks bg above, then adds
 * one reward item per reward entry under rewardsRoot. CloseWindow destroys those items, so each
 * SetData starts from an empty list.
 */
using UnityEngine;

public class DetailRewardPopUp : UIBaseWindow
{
    public RectTransform polzynok;
    public RectTransform rewardsRoot;
    public RectTransform bg;
    public RectTransform centerBg;
    public override void OpenWindow()
    {
        base.OpenWindow();
        BringToTheForeground();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        foreach (Transform child in rewardsRoot)
        {
            Object.Destroy(child.gameObject);
        }
    }

    public void SetData(M3TournamentReward m3Reward, RectTransform butRect)
    {
        // The button position is taken into centerBg local space so both offsets below share one
        // frame. For example, a button at local x 100 with polzynok 40 wide gives polzynok x 120.
        Vector3 pos = centerBg.InverseTransformPoint(butRect.position);
        polzynok.localPosition = new Vector3(pos.x + polzynok.sizeDelta.x / 2, polzynok.localPosition.y, polzynok.localPosition.z);
        bg.localPosition = new Vector3(bg.localPosition.x, pos.y + bg.sizeDelta.y + polzynok.sizeDelta.y / 2 + polzynok.localPosition.y, bg.localPosition.z);
        // A null reward set or null list still positions the popup but adds no items.
        if (m3Reward != null && m3Reward.rewards != null )
        {
            for (int i = 0; i < m3Reward.rewards.Length; i++)
            {
                BaseReward reward = BaseReward.CreateRewardByRewardData(m3Reward.rewards[i]);
                GameObject rewardObject = ResourceManager.GetResource<GameObject>("RewardPrefabs", reward.GetUIPrefabName());
                // Rewards whose UI prefab cannot be loaded are skipped without an item.
                if (rewardObject != null)
                {
                    UIRewardItem nrmui = GameObject.Instantiate(rewardObject, rewardsRoot, false).GetComponent<UIRewardItem>();
                    nrmui.SetReward(reward, true);
                }
            }
        }
    }
}
