/*
 * Tutorial overlay that adds timed stages, a per-frame callback and click-to-advance to the basic
 * stage flow. Moving past the last stage closes the host window instead of showing anything.
 */
using System;
using UnityEngine;

public class UIRichFUEObject : UIFUEObject
{
    Action _updateAction;
    int _stageIndex;
    bool _calculateTimer;
    float _endTime;

    public override void SwitchStage(int stageIndex)
    {
        // Any running timer is cancelled first, so only the new stage's maxTime can apply.
        _calculateTimer = false;
        if (stageIndex >= stages.Length) {
            _fueWindow.CloseWindow();
        }
        else {
            _stageIndex = stageIndex;
            base.SwitchStage(stageIndex);
            var stage = GetcurrentStage();
            
            if (stage.maxTime > 0) {
                _calculateTimer = true;
                // For example, maxTime 5 at Time.time 10 advances the stage once Time.time passes
                // 15.
                _endTime = Time.time + stage.maxTime;
            }
        }
    }

    public UIFUEObject.FUEObjectStage GetcurrentStage() => stages[_stageIndex];

    /// <summary>
    /// Replaces any earlier action. By default the action also runs once right away.
    /// </summary>
    public void SetUpdateAction(Action updateAction, bool callImmediately = true)
    {
        _updateAction = updateAction;
        if (callImmediately && updateAction != null) {
            updateAction();
        }
    }

    public void BreakUpdateAction()
    {
        _updateAction = null;
    }


    public void Update()
    {
        // The timer is checked first, so in a frame where the stage advances the update action is
        // skipped.
        if (_calculateTimer && Time.time > _endTime) {
            SwitchStage(_stageIndex + 1);
        }
        else if (_updateAction != null) {
            _updateAction();
        }
    }

    // Можно поиграться в диалогах. Когда диалог закончился, нужно скипнуть стейдж
    // что бы перелистнуть диалог.
    public override void OnPopupClick() {
        SwitchStage(_stageIndex + 1);
    }
}
