/*
 * Walks a ground animal along a waypoint list at a set speed. Each frame it moves toward the first
 * waypoint and turns smoothly to face it on the horizontal plane. On arrival it drops that
 * waypoint and may pause for the waypoint's pauseTime. After the last waypoint it destroys its own
 * object, which raises the removal event.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaypointsMovementAI : BaseAnimalAI
{
    #region PrivateConstants

    const float ROTATION_SPEED = 3f;

    #endregion

    #region PrivateFields


    Transform _transform;
    Quaternion _newRotation;

    Animator _animator;

    bool _isRotate;
    bool _isMoving;
    bool _isPaused;
    bool _canAnim;

    float _pauseEndTime;
    /// <summary>
    /// Rotation stops once within _delta degrees of the target.
    /// </summary>
    float _delta = 0.005f; //значение дельта для остановки вращения в update
    float _deltarotationSpeed = 1f;
    float _currentSpeed = 1f;

    #endregion

    #region PrivateFields

    private List<WayPoint> _waypoints = new List<WayPoint>();
    private string animParName = "forward";

    #endregion


    #region MonoBehaviourMethods

    void Start()
    {
        _transform = GetComponent<Transform>();
        _animator = GetComponent<Animator>();
        _canAnim = _animator != null;
    }

    #endregion

    #region PublicMethods

    public void SetWaypointsToMove(List<WayPoint> path)
    {
        // Keeps its own list; a null or empty path leaves movement off.
        if (path == null) return;
        _waypoints.Clear();
        _waypoints.AddRange(path);
        if (_waypoints.Count > 0)
        {
            _isMoving = true;
        }
    }

    public void SetCurrentSpeed(float speed)
    {
        _currentSpeed = speed;
    }

    #endregion

    #region PrivateMethods

    void Update()
    {
        if (isAIRunning && !_isPaused)
        {
            if (_isRotate)
            {
                // The lerp factor is 3 times 1 or 2 times deltaTime, so turning doubles within 1
                // unit of the waypoint.
                _transform.rotation = Quaternion.Lerp(_transform.rotation, _newRotation,
                    ROTATION_SPEED * _deltarotationSpeed * Time.deltaTime);
                float angle = Quaternion.Angle(transform.rotation, _newRotation);

                if (angle <= _delta)
                {
                    _isRotate = false;
                }
            }
            if (_isMoving)
            {
                if (_canAnim)
                {
                    _animator.SetFloat(animParName, _currentSpeed);
                }

                var target = _waypoints[0].wayPoint;
                Vector3 newTarget = target - _transform.position;
                // Zeroing y keeps the turn about the vertical axis only.
                newTarget.y = 0;

                _newRotation = Quaternion.LookRotation(newTarget);

                _isRotate = true;

                _transform.position = Vector3.MoveTowards(_transform.position, target, _currentSpeed * Time.deltaTime);

                if (Vector3.Distance(_transform.position, target) < 0.15f)
                {
                    if (_waypoints[0].pauseTime > 0.0f)
                    {
                        _isPaused = true;
                        _pauseEndTime = Time.time + _waypoints[0].pauseTime;
                    }

                    // The waypoint is dropped even when a pause starts, so movement resumes toward
                    // the next one.
                    _waypoints.RemoveAt(0);
                    if (_waypoints.Count < 1)
                    {
                        _isMoving = false;
                        Destroy(_transform.gameObject);
                    }
                }

                _deltarotationSpeed = Vector3.Distance(_transform.position, target) > 1f ? 1 : 2;
            }
        }
        else
        {
            // During a pause the animator speed is 0 and rotation is reset to identity until the
            // pause time has passed.
            if (_isPaused)
            {
                if (_canAnim)
                {
                    _animator.SetFloat(animParName, 0f);
                }
                _transform.rotation = Quaternion.identity;

                if (_pauseEndTime - Time.time < 0f)
                {
                    _isPaused = false;
                }
            }
        }
    }

    #endregion
}
