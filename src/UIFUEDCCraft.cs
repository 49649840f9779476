/*
 * Guides a booster choice in the TasksForLevelAdvanced window. Stage 0 blocks escape from that
 * window and, if it has an element for boosterType, keeps the current stage's circleMask on that
 * element each frame. Stage 1 re-enables escape and fires the window's booster click for
 * boosterType.
 */
using UnityEngine;

public class UIFUEDCCraft : UIRichFUEObject
{
    public BoosterType boosterType;
    private UIMatch3TaskAdvancedWindow _match3TaskWindow;
    private UIBoosterElement _boosterElement;

    public override void SwitchStage(int stageIndex)
    {
        base.SwitchStage(stageIndex);
        switch (stageIndex)
        {
            case 0:
                OnSwitchStage0();
                break;
            case 1:
                OnSwitchStage1();
                break;
            case 2:
                OnCloseWindow();
                break;
        }
    }

    private void OnSwitchStage0()
    {
        _match3TaskWindow = UIMainController.Instance.GetWindow<UIMatch3TaskAdvancedWindow>("TasksForLevelAdvanced");
        // Escape stays blocked until stage 1 releases it.
        _match3TaskWindow.PreventWindowEscape(true);
        _boosterElement = _match3TaskWindow.GetBoosterElement(boosterType);
        if (_boosterElement != null)
        {
            SetUpdateAction(() =>
            {
                // The mask is taken from whichever stage is current when the action runs.
                GetcurrentStage().circleMask.position = _boosterElement.transform.position;
            }, true);
        }
    }

    private void OnSwitchStage1()
    {
        _match3TaskWindow.PreventWindowEscape(false);
        _match3TaskWindow.OnBoosterButtonClick(boosterType, true);
    }

    private void OnCloseWindow()
    {
        
    }
}
