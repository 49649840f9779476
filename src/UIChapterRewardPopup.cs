/*
 * Shows a chapter-completion mail reward: a coin amount that, once the window is open, flies into
 * the HUD and then switches the view to an "area restored" panel, plus an optional share button.
 * The game UI's bottom elements are hidden on open and restored on close, and any running reward
 * animation is killed on close. A shared social post closes the window.
 */
using Match3Engine;
using UnityEngine;

public class UIChapterRewardPopup : UIBaseMailPopup {
    [SerializeField]
    private GameObject _shareButton;

    [SerializeField]
    private GameObject _goMoney;

    [SerializeField]
    private GameObject _goAreaRestored;

    /// <summary>
    /// Stays null until SetData is called, and the share button remains hidden while it is null.
    /// </summary>
    private string _chapterId;

    protected override void CreateWindow() {
        base.CreateWindow();
        UpdateShareButton();
    }

    public override void OpenWindow() {
        base.OpenWindow();
        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").HideBottomElements();
        SwitchMoney(true);
    }

    public override void OnWindowStateChanged() {
        if (CurrentState == WindowState.Open) {
            // The accepted callback is fired once, on the first transition to Open, and then
            // cleared, so later state changes do not invoke it again.
            if (_callback != null) {
                _callback(new PopupCallbackParameters() {
                    CallbackType = PopupCallbackType.Accepted
                });
                _callback = null;
            }

            CoinsMailReward coins = GetCurrentCoinsReward();
            if (coins != null) {
                BaseReward reward = BaseReward.CreateRewardByType(RewardType.Coins, coins.Coins);
                UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").RewardAnimation.PlayRewardAnimation(reward, startPointOfCoinAnim, () => {
                    // The money view is swapped for the area-restored view only when the coin
                    // animation completes; without a coin reward, the money view stays shown.
                    SwitchMoney(false);
                });
            }
        }
    }

    public override void ReceiveUIEvents(UIEventsArgs args) {
        switch (args.eventType) {
        case UIEventType.SocialPostShared:
            CloseWindow();
            break;
        }
    }

    public override void CloseWindow() {
        UIGameWindow uigw = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        uigw.RewardAnimation.KillRewardAnimation();
        uigw.ShowBottomElements();

        base.CloseWindow();
    }

    private void UpdateShareButton() {
        bool available = _chapterId != null && MonoSingleton<SocialController>.Instance.IsShareAvailable(SocialShareType.LocationCompleted);
        _shareButton.SetActive(available);
    }

    public void SetData(string chapterId) {
        _chapterId = chapterId;
        // Visibility depends on the id, so it is re-evaluated here as well as in CreateWindow.
        UpdateShareButton();
    }

    public void OnShareButtonClick() {
        MonoSingleton<SocialController>.Instance.ShareWithLogin(SocialShareType.LocationCompleted, _chapterId);
    }

    /// <summary>
    /// The money and area-restored objects are always in opposite states.
    /// </summary>
    private void SwitchMoney(bool value) {
        _goMoney.SetActive(value);
        _goAreaRestored.SetActive(!value);
    }
}
