/*
 * Drives a two-stage highlight that tracks the game window's challenge notification element. Stage
 * 0 looks up the GameUI window and, if the element exists, registers a per-frame action that moves
 * circleMask onto it. OnIconClick switches to stage 1, which sets the daily challenge step to
 * OpenedDCWindow, triggers the element's own click and stops the action. Stage 0 must run first,
 * because stage 1 and FUEUpdate use fields it sets.
 */
using UnityEngine;
public class UIFUEDCAppear : UIRichFUEObject
{
    public Transform circleMask;
    private UIChallengeNotificationElement _chNotificationElement;
    private UIGameWindow gameUI;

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
        }
    }

    public void OnSwitchStage0()
    {
        gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");

        // With no GameUI, no action is registered and _chNotificationElement keeps its earlier
        // value.
        if (gameUI == null)
        {
            return;
        }

        _chNotificationElement = gameUI.notificationsPanel.challengesNotificationElement;
        if (_chNotificationElement != null)
        {
            SetUpdateAction(() =>
            {
                FUEUpdate();
            }, true);
        }
    }

    public void OnSwitchStage1()
    {
        MonoSingleton<GameController>.Instance.DailyChallenges.ChangeFUEStep(DailyChallengeSystem.FUEsStep.OpenedDCWindow);
        if (_chNotificationElement != null)
        {
            _chNotificationElement.OnButtonClick();
        }
        BreakUpdateAction();
    }

    public void FUEUpdate()
    {
        // The mask follows only while the window is opening or open; in other states it stays put.
        if (gameUI.CurrentState == UIBaseWindow.WindowState.OpenAnimation || gameUI.CurrentState == global::UIBaseWindow.WindowState.Open)
        {
            circleMask.position = _chNotificationElement.transform.position;
        }
    }

    public void OnIconClick()
    {
        SwitchStage(1);
    }
}
