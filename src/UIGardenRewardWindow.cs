/*
 * Shows a garden reward with the matching preset reward view, and on continue animates the amount
 * as coins from that view's icon before closing. SetData builds a name-to-object map of the
 * presets on first use and activates only the one whose name equals the reward's UI prefab name.
 * Closing fires the accepted callback once, kills any running reward animation and broadcasts the
 * current coin total.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIGardenRewardWindow : UIPopupWindow {
    [SerializeField]
    private GameObject[] _rewards;

    private BaseReward _currentReward;
    private UIRewardItem _rewardItem;
    private Dictionary<string, GameObject> _rewardsDict = new Dictionary<string, GameObject>();

    private void Init() {
        for (int i = 0; i < _rewards.Length; i++) {
            // Presets with a duplicate name keep the first entry.
            if (!_rewardsDict.ContainsKey(_rewards[i].name)) {
                _rewardsDict.Add(_rewards[i].name, _rewards[i]);
            }
        }
    }

    public void SetData(BaseReward reward) {
        _currentReward = reward;
        _rewardItem = null;
        if (_rewardsDict.Count == 0) {
            Init();
        }

        foreach (KeyValuePair<string, GameObject> keyValue in _rewardsDict) {
            keyValue.Value.SetActive(false);
        }

        // A reward with no matching preset leaves every preset hidden and _rewardItem null.
        if (_rewardsDict.ContainsKey(reward.GetUIPrefabName())) {
            _rewardItem = _rewardsDict[reward.GetUIPrefabName()].GetComponent<UIRewardItem>();
            _rewardItem.SetReward(reward, false);
            _rewardsDict[reward.GetUIPrefabName()].SetActive(true);
        }
    }

    public void OnContinueButtonClick() {
        if (_currentReward != null) {
            // The animation is always a coins reward of the same amount, whatever the original
            // reward type.
            BaseReward coinsReward = BaseReward.CreateRewardByType(RewardType.Coins, _currentReward.GetAmount());
            if (_rewardItem != null) {
                UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").RewardAnimation.PlayRewardAnimation(coinsReward, _rewardItem.iconRect, CloseWindow);
            } else {
                CloseWindow();
            }
                
            // Cleared so that further clicks do nothing while the window closes.
            _currentReward = null;
        }
    }

    public override void CloseWindow() {
        if (_callback != null) {
            _callback(new PopupCallbackParameters() {
                CallbackType = PopupCallbackType.Accepted
            });
            _callback = null;
        }
        
        base.CloseWindow();
        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").RewardAnimation.KillRewardAnimation();
        // Active windows are sent the current coin total so that coin displays refresh after the
        // reward.
        UIMainController.Instance.NotifyActiveWindows(new UIEventsValueChangedArgs() {
            eventType = UIEventType.CoinsUpdated,
            NewValue = MonoSingleton<GameController>.Instance.GetCoins()
        });
    }
}
