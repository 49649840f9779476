/*
 * Guides the player to the friends counter and through Facebook login. Stage 0 tracks the counter
 * with the mask. Stage 1 either starts a login or opens the friends popup directly. The tutorial
 * moves to stage 2 when the login fails, or once the popup and its child windows have closed.
 */
using Assets.Scripts.Core;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class UIFUEFrendies : UIRichFUEObject {
    
    public override void SwitchStage(int stageIndex) {
        base.SwitchStage(stageIndex);
        switch (stageIndex) {
            case 0:
                OnSwitchStage0();
                break;
            case 1:
                OnSwitchStage1();
                break;
            case 2:
                OnSwitchStage2();
                break;
        }
    }
    
    public override void OnWindowClose()
    {
        base.OnWindowClose();
        // This unsubscribe pairs with the subscription made in stage 1, so the handler stops
        // running after the tutorial closes.
        SocialController.Instance.FriendsPlatform.OnFbLogin -= WaitForClosingRewardPopUp;
    }
    
    
    private void OnSwitchStage0() {
        var window = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");

        if (window != null)
        {
            SetUpdateAction(() => { 
                GetcurrentStage().circleMask.position = window.frendiesCounterTextElement.transform.position;
            }, true);
        }
    }
    
    private void OnSwitchStage1() {
        // Stops the counter tracking from stage 0 before the login or the popup takes over.
        BreakUpdateAction();
        if (!SocialController.Instance.FriendsPlatform.IsLoggedIn())
        {
            SocialController.Instance.FriendsPlatform.OnFbLogin += WaitForClosingRewardPopUp;
            SocialController.Instance.FriendsPlatform.TryLoginToFB(null);
        }
        else
        {
            ShowFrendiesPopUp();
        }
        
    }

    private void OnSwitchStage2() {
        
    }

    private void WaitForClosingRewardPopUp(bool status)
    {
        if (status)
        {
            // After a successful login, the friends popup opens only once the reward window is
            // hidden; with no reward window shown, it opens at once.
            var rewardWindow = UIMainController.Instance.GetWindow<UIRewardWindow>("RewardReceived");
            SetUpdateAction(() =>{ if (!rewardWindow.IsWindowVisible()) ShowFrendiesPopUp(); }, true);
        }
        else
        {
            SwitchStage(2);
        }
    }

    private void ShowFrendiesPopUp()
    {
        var window = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        window.OnFrendiesButtonClick();
        
        SetUpdateAction(() =>
        { 
            // Once no child window of the game UI is open, the wait ends with SwitchStage(2).
            if (!window.IsAnyChildWindowOpened())
            {
                 SwitchStage(2);
            }
        }, true);
        
    }
}
