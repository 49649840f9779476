/*
 * Shows a set of crafted booster rewards. SetData grants each reward immediately and creates a UI
 * item for it from the "RewardPrefabs" resources. Opening the window plays a fly-out animation
 * from each item's icon, and closing it destroys the items and empties the map, ready for the next
 * SetData.
 */
using System.Collections.Generic;
using UnityEngine;

public class UICraftedBoostersPopUp : UIBaseWindow {
    public RectTransform rewardsRoot;
    /// <summary>
    /// Keyed by the reward instance, so passing the same reward object twice makes Dictionary.Add
    /// throw.
    /// </summary>
    private Dictionary<BaseReward, UIRewardItem> _rewards = new Dictionary<BaseReward, UIRewardItem>();

    public void SetData(List<BaseReward> rewards) {
        foreach (var r in rewards) {
            string uiPrefab = r.GetUIPrefabName();

            // The reward is granted before its prefab is looked up, so it is credited even when no
            // UI prefab exists for it.
            r.ReceiveReward(false);
            
            GameObject resource = ResourceManager.GetResource<GameObject>("RewardPrefabs", uiPrefab);

            if (resource != null) {
                var reward = Instantiate(resource).GetComponent<UIRewardItem>();
                reward.SetReward(r, true);
                reward.transform.SetParent(rewardsRoot, false);
                _rewards.Add(r, reward);
            }
        }
    }

    private void PlayRewardAnimations() {
        if (_rewards == null) return;
        UIGameWindow uigw = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");

        foreach (var keyValue in _rewards) {
            uigw.RewardAnimation.PlayRewardAnimation(keyValue.Key, keyValue.Value.iconRect, null, true);
        }
    }

    public override void OnWindowStateChanged() {
        base.OnWindowStateChanged();

        if (CurrentState == WindowState.Open) {
            PlayRewardAnimations();
        }
        else if (CurrentState == WindowState.Closed) {
            // Items are destroyed only on reaching Closed, which keeps them visible through the
            // close transition.
            foreach (var item in _rewards.Values) {
                Destroy(item.gameObject);
            }
            _rewards.Clear();
        }
    }
}
