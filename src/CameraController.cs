/*
 * Drives an orthographic camera from mouse drags, single-finger drags, two-finger pinches and
 * scripted move or follow commands. Each input path only sets a target position and a target
 * orthographic size. LateUpdate then lerps the size and moves the camera toward the target through
 * the current ICameraMovement strategy. Target positions are clamped to _currentCameraRectLimits,
 * which depends on orthographicSize, so RecalculateCameraRectLimits must run after every size
 * change. A command whose CommandPriority is below MinCommandPriority is ignored, and presses over
 * UI graphics are screened out with a GraphicRaycaster hit test.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class CameraController : MonoBehaviour {
    /// <summary>
    /// IsCommandValid compares these numerically and accepts a command only when its value is at
    /// least MinCommandPriority, so setting MinCommandPriority to High blocks drag and default
    /// commands alike.
    /// </summary>
    public enum CommandPriority {
        Default = 0,
        FUE = 1,
        Drag = 2,
        High = 3
    }

    public BaseInputController inputController;

    public Camera MainCamera { get; private set; }

    public float movingSpeed;
    public float zoomSpeed;
    public float initialOrthographicSize;
    public float minOrthographicSize;
    public float maxOrthographicSize;
    public float defaultOrthographicSize;
    public float minOrthographicSizeTouch;
    public float maxOrthographicSizeTouch;
    public Rect cameraVisibleRect;
    public float defaultLerpValue = 15f;
    public float CutsceneLerpValue = 3f;
    public float zoomLerpValue = 3f;
    public float maxToleranceForCameraMovement;
    public float epsilon;
    public float slideCoefficient = 0.3f;
    public float zoomCoefficient = 5f;
    [SerializeField] private AnimationCurve _slideCurve;
    public bool IsFreezed { get; set; }

    private bool _drag;

    private Vector2 _targetPosition; // position on grid's plane
    private Vector2 _initialTouchPosition;
    private Vector2 _initialCameraPosition;

    /// <summary>
    /// True while a pinch controls zoom; LateUpdate then skips its own size lerp because
    /// ChangeOrthographicSizeByMultiTouch sets the size directly.
    /// </summary>
    private bool _zoomingByTouch;
    private float _targetOrthograpicSize;
    private float _initialOrthograpicSize;
    private float _initialTouchDistance;
    private Vector2 _initialMidPointScreen;
    private Vector2 _initialWorldPointBeforeZoom;

    /// <summary>
    /// Captured once in Awake and used to turn orthographicSize (half the view height) into half
    /// the view width.
    /// </summary>
    private float _ascpectRatio;

    /// <summary>
    /// Range of camera centre positions that keeps the whole view inside cameraVisibleRect at the
    /// current zoom.
    /// </summary>
    private Rect _currentCameraRectLimits;

    /// <summary>
    /// Captured in Awake; GetPointOnCameraPlane casts backward along it.
    /// </summary>
    public Vector3 _targetForward;
    private Plane _cameraPlane;

    public bool IsMovingToTarget { get; private set; }
    public bool IsZooming { get; private set; }

    public bool _followTransform;
    public Transform _targetTransform;

    public CommandPriority MinCommandPriority { get; set; }

    private GraphicRaycaster _graphicRaycaster;
    /// <summary>
    /// The list and pointer data are reused by every UI raycast instead of being allocated per
    /// call.
    /// </summary>
    private List<RaycastResult> _cachedList = new List<RaycastResult>();
    private readonly PointerEventData _cashedPointerEventData = new PointerEventData(null);

    /// <summary>
    /// Movement of the last drag frame and that frame's duration, which DragRelease turns into a
    /// fling velocity.
    /// </summary>
    private Vector2 _prevTouchPosition;
    private Vector2 _lastDelta;
    private float _lastDeltaTime;

    /// <summary>
    /// Replaced by each move or follow command, so the latest command decides how the camera eases.
    /// </summary>
    private ICameraMovement _cameraMovement;

    public void MoveCameraToPosition(Vector2 worldPosition, CommandPriority commandPriority = CommandPriority.Default) {
        MoveCameraToPosition(worldPosition, defaultLerpValue, commandPriority);
    }
    /// <summary>
    /// Installs a new lerp strategy and clamps at once, so GetPosition returns a point the camera
    /// can actually reach.
    /// </summary>
    public void MoveCameraToPosition(Vector2 worldPosition, float lerpValue, CommandPriority commandPriority = CommandPriority.Default) {
        if (!IsCommandValid(commandPriority)) return;
        _targetPosition = worldPosition;
        _cameraMovement = new LerpCameraMovement(lerpValue);
        ClampTargetPosition();
    }

    public void MoveCameraToPositionByAnimCurve(Vector2 worldPosition, CommandPriority commandPriority = CommandPriority.Default) {
        if (!IsCommandValid(commandPriority)) return;
        _targetPosition = worldPosition;
        _cameraMovement = new AnimCurveCameraMovement(transform.position, _slideCurve);
        ClampTargetPosition();
    }

    /// <summary>
    /// Projects a world point onto the camera plane along the camera's forward axis, so the camera
    /// ends up looking straight at it. The follow reset is issued at Default priority, so it is
    /// skipped whenever MinCommandPriority is above Default.
    /// </summary>
    public void MoveCameraByTargetPosition(Vector3 targetPosition, float lerpValue, CommandPriority commandPriority = CommandPriority.Default) {
        if (!IsCommandValid(commandPriority)) return;

        Vector2 resultPosition;
        if(GetPointOnCameraPlane(targetPosition, out resultPosition)) {
            ResetTargetTransform(CommandPriority.Default);
            MoveCameraToPosition(resultPosition, lerpValue, commandPriority);
        } else {
            Debug.LogError("Wrong targetPosition");
        }
    }

    /// <summary>
    /// Only stores follow state; LateUpdate re-projects the transform's position into
    /// _targetPosition every frame.
    /// </summary>
    public void SetTargetTransform(Transform targetTransform, float lerpValue, CommandPriority commandPriority = CommandPriority.Default) {
        if (!IsCommandValid(commandPriority)) return;
        _cameraMovement = new LerpCameraMovement(lerpValue);
        _followTransform = true;
        _targetTransform = targetTransform;
    }

    private float ClampCameraOrtographicZoom(float value) {
        return Mathf.Clamp(value, minOrthographicSize, maxOrthographicSize);
    }

    /// <summary>
    /// value is a zoom factor: size = maxOrthographicSizeTouch / value, clamped to
    /// min/maxOrthographicSize. For example, with maxOrthographicSizeTouch 10, value 2 gives size
    /// 5, and value 0 gives infinity, which clamps to maxOrthographicSize. With the flag set, any
    /// value below 1 uses defaultOrthographicSize without clamping.
    /// </summary>
    public void ZoomCamera(float value, bool immediately = false, bool useDefaultOrthographicSizeIfValueLessThanOne = false) {
        _zoomingByTouch = false;
        _targetOrthograpicSize = useDefaultOrthographicSizeIfValueLessThanOne && !(value >= 1) ? defaultOrthographicSize : ClampCameraOrtographicZoom(maxOrthographicSizeTouch / value);

        // The immediate path skips the lerp and refreshes the limits; otherwise LateUpdate eases
        // toward the new size.
        if (immediately) {
            MainCamera.orthographicSize = _targetOrthograpicSize;
            RecalculateCameraRectLimits();
        }
    }

    /// <summary>
    /// Inverse of ZoomCamera's mapping, so passing the result back to ZoomCamera keeps a size that
    /// lies within the clamp range.
    /// </summary>
    public float GetCurrentZoomValue() {
        return maxOrthographicSizeTouch / MainCamera.orthographicSize;
    }

    public void ResetTargetTransform(CommandPriority commandPriority = CommandPriority.Default) {
        if (!IsCommandValid(commandPriority)) return;

        _followTransform = false;
        _targetTransform = null;
    }

    private void Awake() {
        MainCamera = GetComponent<Camera>();

        _ascpectRatio = (float)Screen.width / Screen.height;
        _targetPosition = transform.position;
        _targetOrthograpicSize = ClampCameraOrtographicZoom(initialOrthographicSize);
        MainCamera.orthographicSize = _targetOrthograpicSize;
        _cameraMovement = new LerpCameraMovement(defaultLerpValue);     //default camera movement - moving to target by lerp critertia

        _targetForward = transform.rotation * Vector3.forward;
        // The plane's normal is world forward and it passes through the camera, so projected
        // positions share the camera's z.
        _cameraPlane = new Plane(Vector3.forward, transform.position);

        // Needs orthographicSize to be set first, because the limits shrink with the view's size.
        RecalculateCameraRectLimits();

        // If no GraphicRaycaster exists, CheckUIRaycast always reports that no UI was hit.
        _graphicRaycaster = FindObjectOfType<GraphicRaycaster>();
    }

    public float GetDistanceToTargetPosition() {
        return Vector2.Distance(transform.position, _targetPosition);
    }

    /// <summary>
    /// Re-clamps every physics step, which pulls targets set within the drag tolerance back to
    /// strict limits once _drag is false, and also clamps follow targets.
    /// </summary>
    private void FixedUpdate() {
        if (IsFreezed) return;
        ClampTargetPosition();
    }

    private int _lastFingerId = -1;

    /// <summary>
    /// Order per frame: read input, lerp zoom, project any followed transform, then move toward the
    /// target.
    /// </summary>
    private void LateUpdate() {
        if (!IsFreezed) {
            if (Input.touchCount > 0) {
                if (Input.touchCount == 1) {
                    ProcessSingleTouch(Input.GetTouch(0));
                } else if (Input.touchCount == 2) {
                    ProcessDoubleTouch(Input.GetTouch(0), Input.GetTouch(1));
                } else {
                    // Three or more fingers cancel both drag and pinch.
                    _zoomingByTouch = false;
                    _drag = false;
                }
                // Remembering the finger lets ProcessSingleTouch restart the drag when a different
                // finger takes over.
                _lastFingerId = Input.touchCount == 1 ? Input.GetTouch(0).fingerId : -1;
            } else {
                _zoomingByTouch = false;
                ProcessMouse();

                // Zoom keys are ignored while the pointer is over UI.
                bool isPointerFree = !CheckUIRaycast(Input.mousePosition);
                if (inputController.ZoomOut) {
                    if (isPointerFree) {
                        // A larger orthographic size shows more of the world, so this zooms out;
                        // the zoom block below clamps the result.
                        _targetOrthograpicSize += zoomSpeed;
                    }
                }
                if (inputController.ZoomIn) {
                    if (isPointerFree) {
                        _targetOrthograpicSize -= zoomSpeed;
                    }
                }
            }
        } else {
            _zoomingByTouch = false;
            _drag = false;
        }

        //for touch and arrows zoom
        if (!_zoomingByTouch) {
            IsZooming = Mathf.Abs(_targetOrthograpicSize - MainCamera.orthographicSize) > epsilon;
            if (IsZooming) {
                // Each frame closes zoomLerpValue * deltaTime of the remaining gap, e.g. 3 * 0.016
                // ≈ 5%, giving an eased approach that stops once within epsilon.
                _targetOrthograpicSize = ClampCameraOrtographicZoom(_targetOrthograpicSize);
                MainCamera.orthographicSize = Mathf.Lerp(MainCamera.orthographicSize, _targetOrthograpicSize, zoomLerpValue * Time.deltaTime);
                RecalculateCameraRectLimits();
            }
        }

        Vector2 newTargetPosition;
        // Following overrides every other target each frame; if the projection fails, the previous
        // target stays.
        if(_followTransform && _targetTransform != null && GetPointOnCameraPlane(_targetTransform.position, out newTargetPosition)) {
            _targetPosition = newTargetPosition;
        }

        IsMovingToTarget = GetDistanceToTargetPosition() > epsilon;
        if(IsMovingToTarget && _cameraMovement != null) {
            Vector2 targetPosition = _cameraMovement.Move(transform, _targetPosition);
            // Only x and y come from the strategy; z is kept so the camera stays on its plane.
            transform.position = new Vector3(targetPosition.x, targetPosition.y, transform.position.z);
        }
    }

    private void ProcessMouse() {
        if (Input.GetMouseButton(0)) {
            DragCamera(Input.mousePosition);
            // On the first pressed frame DragCamera has just set _prevTouchPosition to this point,
            // so the delta starts at zero.
            _lastDelta = (Vector2)Input.mousePosition - _prevTouchPosition;
            _lastDeltaTime = Time.deltaTime;
            _prevTouchPosition = Input.mousePosition;
        } else if (_drag) {
            DragRelease(Input.mousePosition);
        }
    }

    private void ProcessSingleTouch(Touch touch0) {
        _zoomingByTouch = false;
        // A new finger or a new press resets the drag, so the next DragCamera call records fresh
        // anchors.
        if (_lastFingerId!= touch0.fingerId || IsTouchBegan(touch0))
            _drag = false;
        if (IsTouching(touch0)) {
            DragCamera(touch0.position);
            _lastDelta = touch0.deltaPosition;
            _lastDeltaTime = touch0.deltaTime;
        }

        if (IsTouchEnded(touch0)) {
            DragRelease(touch0.position);
        }
    }

    /// <summary>
    /// The first call records anchors, unless the press is over UI. Later calls set target =
    /// initial camera position minus (world(point) − world(initial press)), which keeps the grabbed
    /// world point under the pointer. Dragging by a screen distance worth 2 world units to the
    /// right moves the target 2 units left.
    /// </summary>
    private void DragCamera(Vector2 point) {
        if (!_drag) {
            // The clamped point is used only for the UI test; the anchor keeps the raw point.
            Vector2 clampPosition = ClampMousePositionByGameView(point);
            if (!CheckUIRaycast(clampPosition)) {
                _initialTouchPosition = point;
                _initialCameraPosition = MainCamera.transform.position;
                _prevTouchPosition = point;
                _drag = true;
            }
        } else {
            Vector2 delta = MainCamera.ScreenToWorldPoint(point) - MainCamera.ScreenToWorldPoint(_initialTouchPosition);
            Vector3 newTargetPosition = _initialCameraPosition;
            newTargetPosition.x -= delta.x;
            newTargetPosition.y -= delta.y;
            MoveCameraToPosition(newTargetPosition, CommandPriority.Drag);
        }
    }

    /// <summary>
    /// Flings by pushing the release point along the last frame's velocity for slideCoefficient
    /// seconds: 20 px in 0.02 s is 1000 px/s, so with 0.3 the point moves 300 px further. When
    /// _lastDeltaTime is 0, no fling happens and the last drag target stands.
    /// </summary>
    private void DragRelease(Vector2 point) {
        if (!_drag) {
            return;
        }

        // Cleared before moving, so ClampTargetPosition applies strict limits to the fling target
        // rather than the drag tolerance.
        _drag = false;
        if (_lastDeltaTime > 0) {
            point += _lastDelta * (slideCoefficient / _lastDeltaTime);

            Vector2 delta = MainCamera.ScreenToWorldPoint(point) - MainCamera.ScreenToWorldPoint(_initialTouchPosition);
            Vector2 newTargetPosition = _initialCameraPosition;
            newTargetPosition.x -= delta.x;
            newTargetPosition.y -= delta.y;

            MoveCameraToPositionByAnimCurve(newTargetPosition, CommandPriority.Drag);
        }
    }

    private Vector2 ClampMousePositionByGameView(Vector2 pos) {
        Vector2 newPosition = new Vector2(pos.x, pos.y);
        newPosition.x = Mathf.Clamp(newPosition.x, 0, Screen.width);
        newPosition.y = Mathf.Clamp(newPosition.y, 0, Screen.height);
        return newPosition;
    }

    /// <summary>
    /// The first frame starts a pinch if at least one finger is off UI and records the size, camera
    /// position, finger distance and midpoint. Later frames scale the size and pan so that the
    /// movement of the midpoint and the shift caused by zooming are both cancelled, which keeps the
    /// pinched world point under the fingers.
    /// </summary>
    private void ProcessDoubleTouch(Touch touch0, Touch touch1) {
        // Clearing _drag here skips DragRelease, so moving from drag to pinch never flings.
        _drag = false;
        if (!_zoomingByTouch) {
            if (!CheckUIRaycast(touch0.position) || !CheckUIRaycast(touch1.position)) {
                Vector2 touchPoint0 = touch0.position;
                Vector2 touchPoint1 = touch1.position;

                _initialOrthograpicSize = MainCamera.orthographicSize;
                _initialCameraPosition = MainCamera.transform.position;
                _initialTouchDistance = Vector2.Distance(touchPoint0, touchPoint1);
                _initialMidPointScreen = (touch0.position + touch1.position) * 0.5f;
                _initialWorldPointBeforeZoom = MainCamera.ScreenToWorldPoint(_initialMidPointScreen);

                _zoomingByTouch = true;
            }
        } else {
            float shakeValue = Vector2.Distance(touch0.position, touch1.position);
            // Spreading from 100 px to 200 px gives (100/200)² = 0.25, so the target size becomes
            // a quarter of the initial size before clamping.
            float scaleFactor = GetScaleFactor(shakeValue);

            Vector2 currentMidPointScreen = (touch0.position + touch1.position) * 0.5f;

            // The size only lerps toward its target, so the world conversions below use the
            // lagging current size.
            ChangeOrthographicSizeByMultiTouch(_initialOrthograpicSize * scaleFactor);

            Vector2 oldWorldPointToScreenCurrentZoom = MainCamera.ScreenToWorldPoint(_initialMidPointScreen);
            Vector2 oldWorldPointToScreenNewZoom = _initialWorldPointBeforeZoom - oldWorldPointToScreenCurrentZoom;

            Vector2 delta = MainCamera.ScreenToWorldPoint(currentMidPointScreen) - MainCamera.ScreenToWorldPoint(_initialMidPointScreen);
            Vector3 newTargetPosition = _initialCameraPosition;
            newTargetPosition.x -= delta.x - oldWorldPointToScreenNewZoom.x;
            newTargetPosition.y -= delta.y - oldWorldPointToScreenNewZoom.y;

            MoveCameraToPosition(newTargetPosition, CommandPriority.Drag);
        }
    }

    private void ChangeOrthographicSizeByMultiTouch(float orthographicSize) {
        _targetOrthograpicSize = orthographicSize;
        // Pinch zoom uses the touch bounds rather than min/maxOrthographicSize.
        _targetOrthograpicSize = Mathf.Clamp(_targetOrthograpicSize, minOrthographicSizeTouch, maxOrthographicSizeTouch);

        MainCamera.orthographicSize = Mathf.Lerp(MainCamera.orthographicSize, _targetOrthograpicSize, zoomLerpValue * Time.deltaTime);
    }

    /// <summary>
    /// While dragging, the target may overshoot the limits by maxToleranceForCameraMovement;
    /// otherwise it is held strictly inside them.
    /// </summary>
    private void ClampTargetPosition() {
        if (_drag) {
            _targetPosition.x = Mathf.Clamp(_targetPosition.x, _currentCameraRectLimits.xMin - maxToleranceForCameraMovement, _currentCameraRectLimits.xMax + maxToleranceForCameraMovement);
            _targetPosition.y = Mathf.Clamp(_targetPosition.y, _currentCameraRectLimits.yMin - maxToleranceForCameraMovement, _currentCameraRectLimits.yMax + maxToleranceForCameraMovement);
        } else {
            _targetPosition.x = Mathf.Clamp(_targetPosition.x, _currentCameraRectLimits.xMin, _currentCameraRectLimits.xMax);
            _targetPosition.y = Mathf.Clamp(_targetPosition.y, _currentCameraRectLimits.yMin, _currentCameraRectLimits.yMax);
        }
    }

    /// <summary>
    /// Shrinks the visible rect by the half width and half height on every side. For a rect at
    /// (0,0) sized 40×30, with size 5 and aspect 1.6, the half extents are (8,5), giving limits of
    /// x 8..32 and y 5..25.
    /// </summary>
    private void RecalculateCameraRectLimits() {
        Vector2 cameraSizeInfo = new Vector2(MainCamera.orthographicSize * _ascpectRatio, MainCamera.orthographicSize);
        _currentCameraRectLimits = new Rect(cameraVisibleRect.position + cameraSizeInfo, cameraVisibleRect.size - (cameraSizeInfo * 2));
    }

    /// <summary>
    /// Returns the squared distance ratio; a zero distance returns 1 instead of dividing by zero.
    /// </summary>
    private float GetScaleFactor(float currentDistance) {
        if (_initialTouchDistance == 0 || currentDistance == 0)
            return 1;

        float scaleFactor = (_initialTouchDistance / currentDistance);
        return scaleFactor * scaleFactor;
    }

    private bool IsTouchBegan(Touch touch) {
        return touch.phase == TouchPhase.Began;
    }

    private bool IsTouching(Touch touch) {
        // Began counts as touching so that the first frame of a touch records the drag anchors.
        return touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary;
    }

    private bool IsTouchEnded(Touch touch) {
        return touch.phase == TouchPhase.Ended;
    }

    /// <summary>
    /// Returns the clamped target rather than the current transform position, with z as 0.
    /// </summary>
    public Vector3 GetPosition() {
        return _targetPosition;
    }

    #region Plane transformation
    /// <summary>
    /// Casts from the point backward along the camera's forward axis to the plane through the
    /// camera's start position. The cast fails when the ray is parallel to the plane or points away
    /// from it, and the output keeps the hit's x and y.
    /// </summary>
    private bool GetPointOnCameraPlane(Vector3 targetPosition, out Vector2 cameraPosition) {
        float distance;
        Ray ray = new Ray(targetPosition, -_targetForward);

        if (_cameraPlane.Raycast(ray, out distance)) {
            Vector3 hitPoint = ray.GetPoint(distance);
            cameraPosition = hitPoint;
            return true;
        } else {
            cameraPosition = Vector2.zero;
            return false;
        }
    }
    #endregion

    #region UIRaycast
    /// <summary>
    /// True when any UI graphic lies under the point.
    /// </summary>
    private bool CheckUIRaycast(Vector2 screenPoint) {
        if (_graphicRaycaster == null) return false;
        _cashedPointerEventData.position = screenPoint;
        _cachedList.Clear();
        _graphicRaycaster.Raycast(_cashedPointerEventData, _cachedList);
        return _cachedList.Count > 0;
    }
    #endregion

    private bool IsCommandValid(CommandPriority commandPriority) {
        return commandPriority >= MinCommandPriority;
    }

    /// <summary>
    /// Draws the allowed view area and, inside it, the allowed range of camera centres.
    /// </summary>
    private void OnDrawGizmosSelected() {
        Gizmos.color = new Color(1, 0, 0, 0.25f);
        Gizmos.DrawCube(cameraVisibleRect.center, cameraVisibleRect.size);
        Gizmos.DrawCube(_currentCameraRectLimits.center, _currentCameraRectLimits.size);
    }
}
