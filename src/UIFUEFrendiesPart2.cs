/*
 * Runs the second half of the friends tutorial, where only stage 2 adds behaviour. It waits until
 * the game UI has no open non-FUE child window and the platform flag allows the check, then
 * advances to stage 3.
 */
using UnityEngine;

public class UIFUEFrendiesPart2 : UIRichFUEObject
{
    public override void SwitchStage(int stageIndex) {
        base.SwitchStage(stageIndex);
        switch (stageIndex) {            
            case 1:
                OnSwitchStage1();
                break;
            case 2:
                OnSwitchStage2();
                break;
            case 3:
                OnSwitchStage3();
                break;
        }
    }

    private void OnSwitchStage1()
    {
        
    }

    private void OnSwitchStage2()
    {
        var window = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        
        SetUpdateAction(() =>
        { 
            if (!window.IsAnyChildWindowOpenedWithoutFUE() && SocialController.Instance.FriendsPlatform.canFrendiesFueCheckWindows)
            {
                // Clearing the flag consumes it, so the move to stage 3 happens once each time the
                // flag is set.
                SocialController.Instance.FriendsPlatform.canFrendiesFueCheckWindows = false;
                SwitchStage(3);
            }
        }, true);
    }

    private void OnSwitchStage3()
    {
        
    }
}
