/*
 * A multi-reward popup that hides the game UI's bottom elements while it is open and restores them
 * after closing.
 */
using UnityEngine;

public class UIDayCompletedRewardPopup : UIMultiRewardPopup {
    public override void OpenWindow() {
        base.OpenWindow();
        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").HideBottomElements();
    }

    public override void CloseWindow() {
        base.CloseWindow();
        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").ShowBottomElements();
    }
}
