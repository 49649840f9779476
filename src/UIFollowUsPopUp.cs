/*
 * Popup that shows a coin reward read from game settings when it opens. On confirmation it records
 * the click, grants the coins and opens an external page in a new tab. It then shows the reward
 * window, closes itself and reports the earnings to analytics.
 */
using TMPro;
using UnityEngine;

public class UIFollowUsPopUp : UIBaseWindow
{
    [SerializeField]
    private TMP_Text _rewardLabel;
    
    private int _rewardCoins;
    
    public override void OpenWindow()
    {
        base.OpenWindow();
        // The reward is read after the base open, and the same value is both shown and granted.
        _rewardCoins = ResourceManager.GetGameSettings().follow_us_reward_value;
        _rewardLabel.text = _rewardCoins.ToString();
    }
    
    public void ActionButtonOkClick()
    {
        // The progress flag is set before the coins are added.
        MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.Progress.EverClickFollowUs = true;
        MonoSingleton<GameController>.Instance.AddCoins(_rewardCoins);
        AppUtils.OpenLinkInNewTab("https://www.facebook.com/ExampleGamePage-000000000000000/");
        
        UIRewardWindow window = UIMainController.Instance.GetWindow<UIRewardWindow>("RewardReceived");
        window.ChangeRewardPopUp(UIRewardType.Coins, _rewardCoins);
        // An empty callback is passed, so nothing runs when the reward popup closes.
        window.OpenPopup(_ => { });
        CloseWindow();
        
        // Coins are tracked only when analytics exists and the reward is positive.
        if (MonoSingleton<AnalyticsController>.HasInstance && _rewardCoins > 0)
        {
            MonoSingleton<AnalyticsController>.Instance.TrackCoinsEarned(_rewardCoins, "FollowUs", "FollowUs");
        }
    }
}
