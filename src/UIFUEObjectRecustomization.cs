/*
 * Runs the bench recustomization tutorial from its own Update loop. On opening it points and
 * freezes the camera on a fixed target and shows a marker at a world position. Stage 0 waits for
 * the customize building window to start opening. Stage 1 waits for that window to close fully,
 * then closes the tutorial. Any other visible window during stage 0 ends the tutorial and releases
 * the camera.
 */
using UnityEngine;

public class UIFUEObjectRecustomization : UIFUEObject {
    
    public UIMapAttachedElement benchAttach;
    
    public Vector3 cameraTarget;
    public Vector3 worldPosition;
    
    private UICustomizeBuildingWindow _customizeBuildingWindow;
    private UIGameWindow _uiGameWindow;
    
    private CameraController _cameraController;
    /// <summary>
    /// Reset to 0 in OnOpen; Update moves it to 1 once the customize window starts opening.
    /// </summary>
    private int _stageIndex;

    public override void OnOpen(UIGameFUEWindow fueWindow)
    {
        base.OnOpen(fueWindow);

        _stageIndex = 0;
        
        _cameraController = GameController.Instance.GetMainCamera();
        _cameraController.MoveCameraByTargetPosition(cameraTarget, _cameraController.defaultLerpValue, CameraController.CommandPriority.FUE);
        _cameraController.MinCommandPriority = CameraController.CommandPriority.FUE;
        _cameraController.IsFreezed = true;

        benchAttach.gameObject.SetActive(true);
        benchAttach.enabled = true;
        benchAttach.SetTarget(null, worldPosition);

        _customizeBuildingWindow = UIMainController.Instance.GetWindow<UICustomizeBuildingWindow>("CustomizeBuilding");
        _uiGameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
    }

    private void Update() {
        if (_stageIndex == 0) {
            if (!_customizeBuildingWindow.IsWindowCompletelyClosed()) {
                benchAttach.gameObject.SetActive(false);
                _stageIndex = 1;
                SwitchStage(1);
                _cameraController.MinCommandPriority = CameraController.CommandPriority.Default;
                _cameraController.IsFreezed = false;
            }
            else if (_uiGameWindow.CheckAnyWindow(x => !"GameFUE".Equals(x.nameId) && x.IsWindowVisible())) {
                benchAttach.gameObject.SetActive(false);
                // Setting enabled to false stops Unity from calling Update after the tutorial
                // closes.
                enabled = false; 
                 _fueWindow.CloseWindow();
                _cameraController.MinCommandPriority = CameraController.CommandPriority.Default;
                _cameraController.IsFreezed = false;
            }
        }

        // In the frame where stage 1 begins, the customize window is still not closed, so this
        // check only succeeds on a later frame.
        if (_stageIndex == 1 && _customizeBuildingWindow.IsWindowCompletelyClosed()) {
            enabled = false;
            _fueWindow.CloseWindow();
        }
    } 
}
