/*
 * Walks the player through a daily challenge tied to a garden. Stage 0 pans the camera to the
 * garden, pins it there and keeps the circle mask over the garden's light point. Stage 1 frees the
 * camera and tracks the challenge notification. Stage 2 opens the daily challenges popup and
 * tracks the chosen challenge's button, and stage 3 unlocks the popup and presses that button.
 * Stages must run in order, because later stages reuse the camera controller, notification, popup
 * and item cached by earlier ones.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class UIFUEDCGarden : UIRichFUEObject {

    /// <summary>
    /// Offset added to the garden's camera anchor, so the camera aims near the garden rather than
    /// exactly at it.
    /// </summary>
    public Vector3 camPosFix;
    
    private CameraController _cameraController;
    private UIChallengeNotificationElement _chNotificationElement;
    private UIDailyChallengesPopup _dchWindow;
    private UIDailyChallengeItem _chItem;
    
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
            case 3:
                OnCloseWindow();
                break;
        }
    }
    
    private void OnSwitchStage0() {
        var plantationName = (_fueWindow.FUEParams as DCFUEParams).PlantationName;
        var plantation = GameController.Instance.Plantation.GetPlantationById(plantationName);
        var camTarget = plantation.cameraAttach == null ? plantation.transform : plantation.cameraAttach;
        _cameraController = GameController.Instance.GetMainCamera();
        _cameraController.MoveCameraByTargetPosition(camTarget.position + camPosFix, _cameraController.defaultLerpValue, CameraController.CommandPriority.FUE);
        // Raising the minimum priority to FUE keeps lower-priority camera commands from moving the
        // view until stage 1 lowers it again.
        _cameraController.MinCommandPriority = CameraController.CommandPriority.FUE;
        var fueLight = plantation.fueLight == null ? plantation.transform : plantation.fueLight;
        SetUpdateAction(() => {
            // The world point is projected to screen space, then into the UI camera's world space
            // if there is one. Without a UI camera the screen position is used as is.
            var screenPos = _cameraController.MainCamera.WorldToScreenPoint(fueLight.position);
            var uiCamera = UIMainController.Instance.GetUICamera();
            GetcurrentStage().circleMask.position = uiCamera == null ? screenPos : uiCamera.ScreenToWorldPoint(screenPos);
        }, true);
    }
    
    private void OnSwitchStage1() {
        _cameraController.MinCommandPriority = CameraController.CommandPriority.Default;
        var gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        if (gameUI == null) { return; }
        
        _chNotificationElement = (gameUI).notificationsPanel.challengesNotificationElement;
        
        if (_chNotificationElement != null) {
            SetUpdateAction(() => {
                // The mask follows the notification only while the game UI is opening or fully
                // open, not during its other states.
                if (gameUI.CurrentState == UIBaseWindow.WindowState.OpenAnimation || gameUI.CurrentState == UIBaseWindow.WindowState.Open)
                    GetcurrentStage().circleMask.position = _chNotificationElement.transform.position;
            }, true);
        }
        else { SetUpdateAction(null, true); }
    }
    
    private void OnSwitchStage2() {
        if (_chNotificationElement != null) {
            _chNotificationElement.OnButtonClick();
        }
        _dchWindow = UIMainController.Instance.GetWindow<UIDailyChallengesPopup>("DailyChallengesPopup");
        // Escape is blocked here and released only in OnCloseWindow at stage 3.
        _dchWindow.BlockWindowEscape(true);
        var dchId = (_fueWindow.FUEParams as DCFUEParams).DailyChallengeName;
        _chItem = _dchWindow.ChallengesContainer.GetAllItems().Values.FirstOrDefault(x => dchId.Equals(x.Origin.Id));
        
        if (_chItem != null) {
            // The matched challenge is moved to the first slot, so the highlighted button sits at
            // the head of the list.
            _dchWindow.ChallengesContainer.MoveElementToFirstPosition(_chItem.Origin);
            SetUpdateAction(() => { GetcurrentStage().circleMask.position = _chItem.ButtonText.transform.position; }, true);
        }
        else { SetUpdateAction(null, true); }
        _fueWindow.BringToTheForeground();
    }
    
    private void OnCloseWindow() {
        _dchWindow.BlockWindowEscape(false);
        if (_chItem != null) _chItem.OnButtonClick();
    }
}
