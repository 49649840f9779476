/*
 * Highlights the lives counter. Stage 0 keeps the circle mask over the game UI's hearts counter
 * while that window is opening or open. Stage 1 adds nothing to the base stage switch. If the game
 * UI window is missing, no tracking action is installed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIFUEInfiniteLives : UIRichFUEObject
{
    public override void SwitchStage(int stageIndex) {
        base.SwitchStage(stageIndex);
        switch (stageIndex) {
            case 0:
                OnSwitchStage0();
                break;
            case 1:
                OnCloseWindow();
                break;
        }
    }
    
    private void OnSwitchStage0() {
        UIGameWindow gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        if (gameUI == null) { return; }

        var _element = gameUI.heartsCountTextElement;
        
        if (_element != null) {
            SetUpdateAction(() =>
            {
                if (gameUI.CurrentState == UIBaseWindow.WindowState.OpenAnimation || gameUI.CurrentState == UIBaseWindow.WindowState.Open)
                    GetcurrentStage().circleMask.position = _element.transform.position;
            }, true);
        }
    }

    private void OnCloseWindow() {
        
    }
    
}
