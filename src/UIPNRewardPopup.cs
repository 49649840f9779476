/*
 * Shows the rewards set by SetData. When the window reaches the closed state, it plays the coins
 * reward animation in the game UI from a fixed start point.
 */
using UnityEngine;

public class UIPNRewardPopup : UIBaseWindow
{
    [SerializeField]
    private UIRouletteReward _reward;

    [SerializeField]
    private RectTransform _startAnimPoint;

    private CoinsReward _coinReward;

    public void SetData( RewardsList rl )
    {
        _reward.SetData(rl);
        _coinReward = rl.GetCoinsReward();
    }

    public override void OnWindowStateChanged()
    {
        base.OnWindowStateChanged();


        if (CurrentState == WindowState.Closed)
        {
            if (_coinReward != null)
                UIMainController.Instance.GetWindow<UIGameWindow>(UIWindowType.GameUI).RewardAnimation.PlayRewardAnimation(_coinReward, _startAnimPoint, null, false);
            // Cleared so the animation plays at most once for each SetData.
            _coinReward = null;
        }
    }

    public override void CloseWindow()
    {
        base.CloseWindow();

        // Any running reward animation is killed when closing is requested; the coin animation
        // starts later, on the Closed state.
        UIMainController.Instance.GetWindow<UIGameWindow>(UIWindowType.GameUI).RewardAnimation.KillRewardAnimation();
    }
};
