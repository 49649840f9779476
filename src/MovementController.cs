/*
 * Moves a character along a list of waypoints and turns it toward where it is going. MoveToTarget
 * stores the speed, final facing and a delete flag, then queues a path request whose callback,
 * SetList, installs the path. Each Update steps toward Path[0], drops it once reached, and lerps
 * rotation toward a target. When Path empties, it stops: it either removes the character through
 * the characters controller or turns it to the stored direction. While no action is running,
 * forward raycasts insert detour points around other characters.
 */
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using CharacterSystem;
using UnityEngine;

public class MovementController : MonoBehaviour
{
    private Transform _transform;
    public bool IsMoving;
    public WaypointsZone Zone;

    public List<Vector3> Path = new List<Vector3>();

    /// <summary>
    /// Replaces _currentSpeed when ChangeSpeed is on, an action is running and the mesh is not
    /// visible.
    /// </summary>
    public float moveSpeedBehindCamera = 100;
    public float maxDistance = 1.5f;
    /// <summary>
    /// Facing applied on stop; -1 keeps the current rotation.
    /// </summary>
    private int _agentDirection;
    private float _currentSpeed;
    private bool _isRotate;
    private Quaternion _newRotation;
    /// <summary>
    /// Rotation rate multiplier: 2 while more than 1 unit from the current waypoint, otherwise 1.
    /// </summary>
    private float _deltarotationSpeed = 1f;
    private bool _deleteAfter;
    private const float ROTATION_SPEED = 4;
    private float _radius;
    /// <summary>
    /// Set while a detour around one blocker is active, so later frames don't insert more points
    /// for it.
    /// </summary>
    private bool _oneTimeDetected;
    private RaycastHit _hit;
    private SkinnedMeshRenderer _mesh;
    private bool _changeSpeed;
    private Vector3 _help;
    /// <summary>
    /// Distance to the blocker when it was detected.
    /// </summary>
    private float dist;
    private Transform _hitTr;
    /// <summary>
    /// Angle in degrees below which a rotation counts as finished.
    /// </summary>
    private float delta = .005f;
    private bool _checkObstacle = true;
    /// <summary>
    /// Rays start half a unit above the pivot.
    /// </summary>
    private Vector3 _halfUp = new Vector3(0, .5f, 0);
    private bool _canMove = true;

    public bool CanMove
    {
        get => _canMove;
        set => _canMove = value;
    }

    public bool ChangeSpeed
    {
        get => _changeSpeed;
        set => _changeSpeed = value;
    }

    public bool CheckObstacle
    {
        get => _checkObstacle;
        set => _checkObstacle = value;
    }

    public bool IsDeleteAfterMove => _deleteAfter;

    public void Awake()
    {
        _transform = transform;
        var sphereCollider = GetComponent<CapsuleCollider>();
        if (sphereCollider != null)
        {
            // Without a capsule, _radius stays 0, so detour offsets use only the other character's
            // radius.
            _radius = sphereCollider.radius;
        }

        _mesh = GetComponentInChildren<SkinnedMeshRenderer>();
    }

    private void Update()
    {
        if (_isRotate)
        {
            // The time-scaled lerp eases in: at 60 fps with multiplier 1, each frame covers about
            // 4/60 ≈ 6.7% of the remaining angle.
            _transform.rotation =
                Quaternion.Lerp(_transform.rotation, _newRotation, ROTATION_SPEED * _deltarotationSpeed * Time.deltaTime);

            var angle = Quaternion.Angle(transform.rotation, _newRotation);
            if (angle <= delta)
            {
                _isRotate = false;
            }
        }

        if (Path.Count > 0)
        {
            // With CanMove false the character holds still, but IsMoving is not cleared.
            if (CanMove)
            {
                MoveMethod();
            }
        }
        else if (IsMoving)
        {
            // An emptied path ends movement once, because AgentStop clears IsMoving.
            AgentStop();
        }
    }

    public void Stop()
    {
        if (IsMoving)
        {
            AgentStop();
        }
    }

    public void ResetMovement()
    {
        // If the character was moving, the next Update sees an empty path and calls AgentStop,
        // which applies any pending delete or final facing.
        Path.Clear();
    }

    private void AgentStop()
    {
        IsMoving = false;
        _currentSpeed = 0;
        // A deleting move removes the character through the characters controller, which destroys
        // this object, so no final facing is applied.
        if (_deleteAfter)
        {
            _deleteAfter = false;
            MonoSingleton<GameController>.Instance.Characters.RemoveCharacterFromScene(GetComponent<BaseCharacter>()
                .characterName);
        }
        else
        {
            SetDirection(_agentDirection);
        }
    }

    public void SetDirection(int direction)
    {
        if (direction == -1)
        {
            return;
        }

        _newRotation = Quaternion.Euler(0, GetAngleFromDirection(direction), 0);
        _isRotate = true;
    }

    public float GetCurrentSpeed()
    {
        return _currentSpeed;
    }

    public float GetCurrentSpeedFromCamera()
    {
        // Fetches the renderer again when the cached one's object has been deactivated.
        if (_mesh != null && !_mesh.gameObject.activeSelf)
            _mesh = GetComponentInChildren<SkinnedMeshRenderer>();
        
        
        // During a running action, an unseen character moves at moveSpeedBehindCamera (100 units/s
        // by default) instead of its walking speed.
        if (ChangeSpeed && MonoSingleton<ActionManager>.Instance.IsRunning &&
            _mesh != null && !_mesh.isVisible)
        {
            return moveSpeedBehindCamera;
        }

        return _currentSpeed;
    }

    public void SetCurrentSpeed(float speed)
    {
        _currentSpeed = speed;
    }

    public void FindPath(Vector3 startPosition, Vector3 endPosition)
    {
        // The request is queued with Zone's pathfinder, and SetList is the callback that receives
        // the path.
        PathfinderManager.Instance.ZonePathfinder(Zone).InsertInQueue(startPosition, endPosition, SetList);
    }

    protected virtual void SetList(List<Vector3> path)
    {
        // A null result leaves the current path and state unchanged.
        if (path == null)
        {
            return;
        }

        Path.Clear();
        // The received list itself becomes Path, so later inserts and removals edit that list.
        Path = path;
        if (Path.Count > 0)
        {
            IsMoving = true;
        }
        else
        {
            // An empty path counts as arrival: stop now, applying any delete or final facing.
            AgentStop();
        }
    }

    public void MoveToTarget(Vector3 target, float speed, int directionAfter = -1, bool deleteObj = false)
    {
        // Stored before the request so they apply when this path finishes.
        _deleteAfter = deleteObj;
        _currentSpeed = speed;
        _agentDirection = directionAfter;
        FindPath(_transform.position, target);
    }

    private void MoveMethod()
    {
        if (Path.Count <= 0)
        {
            return;
        }

        IsMoving = true;
        var t = Path[0];
        var direction = t - _transform.position;
        direction.y = 0;
        var newRotation = transform.rotation;
        // Keeps the current rotation when the waypoint is straight above or below, since
        // LookRotation needs a non-zero vector.
        if (direction.sqrMagnitude > Mathf.Epsilon)
        {
            newRotation = Quaternion.LookRotation(direction);
        }

        _newRotation = newRotation;
        _isRotate = true;
        // Step is speed × deltaTime; speed 2 at 60 fps moves about 0.033 units per frame, and
        // MoveTowards never overshoots the waypoint.
        _transform.position = Vector3.MoveTowards(_transform.position, t, GetCurrentSpeedFromCamera() * Time.deltaTime);

        if (_checkObstacle && !MonoSingleton<ActionManager>.Instance.IsRunning)
        {
            CheckForObstacle();
        }

        // Waypoints within 0.15 units count as reached.
        if (Vector3.Distance(_transform.position, t) < .15f)
        {
            Path.RemoveAt(0);
        }

        _deltarotationSpeed = Vector3.Distance(_transform.position, t) > 1f ? 2 : 1;
    }

    private void CheckForObstacle()
    {
        Vector3 forward = _transform.position + _halfUp;
        Vector3 left = forward + _transform.right / 4;
        Vector3 right = forward - _transform.right / 4;

        // Two rays offset a quarter of _transform.right to each side look ahead maxDistance. The
        // second ray is cast only if the first hits nothing, so _hit holds the hit that counted.
        if (Physics.Raycast(left, _transform.forward, out _hit, maxDistance) ||
            Physics.Raycast(right, _transform.forward, out _hit, maxDistance))
        {
            if (_hit.collider is CapsuleCollider coll)
            {
                // The name check skips this character's own collider; only capsules tagged
                // Character count as obstacles.
                if (coll.name != name)
                {
                    if (coll.gameObject.CompareTag("Character"))
                    {
                        if (!_oneTimeDetected)
                        {
                            _oneTimeDetected = true;
                            _hitTr = _hit.transform;
                            dist = Vector3.Distance(_transform.position, _hitTr.position);

                            var movController = coll.GetComponent<MovementController>();
                            if (movController == null)
                            {
                                // Here the detour flag stays set with no point inserted until the
                                // distance check below clears it.
                                return;
                            }

                            //Если другой чар стоит и находится на конечной точке куда мы идем, сбрасываем путь
                            if (!movController.IsMoving)
                            {
                                var t = _hitTr.position;
                                var result = (t - Path[Path.Count - 1]).sqrMagnitude;
                                // A squared distance under 20 means the blocker is within about
                                // 4.47 units of the path's last point.
                                if (result < 20)
                                {
                                    _oneTimeDetected = false;
                                    _hitTr = null;
                                    var ai = GetComponent<MainCharacterAI>();
                                    if (ai.ActionQueue.Count > 0)
                                    {
                                        // Obstacle checks are switched off and turned back on by a
                                        // delayed callback one second later, before the AI's stage
                                        // is broken.
                                        _checkObstacle = false;
                                        InvokeHelper.Invoke(() => { _checkObstacle = true; }, 1f);
                                        ai.BreakStage();
                                    }

                                    return;
                                }
                            }

                            // Sidestep direction comes from the blocker's facing: +1 when its
                            // forward z is positive, otherwise -1.
                            var side = (_hitTr.forward.z > 0) ? 1 : -1;
                            // Half the sum of both scaled radii; two radii of 0.5 at scale 1 give
                            // an offset of 0.5.
                            var localX = ((coll.radius * _hitTr.localScale.x) +
                                          (_radius * _transform.localScale.x)) / 2;
                            // The point sits beside the blocker at this character's height. For a
                            // standing blocker it is also pushed dist/2 along z, so dist 1.2 gives
                            // 0.6 × side.
                            Vector3 _position = new Vector3(_hitTr.position.x + (localX * side),
                                _transform.position.y,
                                _hitTr.position.z + (!movController.IsMoving ? (dist / 2) * side : 0));
                            Path.Insert(0, _position);
                            // This means three or more points. For example, [D, A, B, C] drops A
                            // to give [D, B, C], and then drops B as well if B.z exceeds D.z.
                            if (Path.Count > 1 && Path.Count != 2)
                            {
                                Path.RemoveAt(1);
                                if (Path.Count > 1 && Path.Count != 2)
                                {
                                    if (Path[1].z > _position.z)
                                    {
                                        Path.RemoveAt(1);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        if (_oneTimeDetected)
        {
            // Once farther from the blocker than at detection, or once it is gone, the detour
            // state resets so a new blocker can be handled.
            if (_hitTr == null || Vector3.Distance(_transform.position, _hitTr.position) > dist)
            {
                _oneTimeDetected = false;
                _hitTr = null;
            }
        }
    }

    /// <summary>
    /// Maps direction indices 0–7 to yaw in 45° steps starting at 180°: 0→180, 1→225, 4→360, 5→45,
    /// 7→135. Any other value gives 0.
    /// </summary>
    private float GetAngleFromDirection(int direction)
    {
        float angle;
        switch (direction)
        {
            case 0:
                angle = 180f;
                break;
            case 1:
                angle = 225f;
                break;
            case 2:
                angle = 270f;
                break;
            case 3:
                angle = 315f;
                break;
            case 4:
                angle = 360f;
                break;
            case 5:
                angle = 45f;
                break;
            case 6:
                angle = 90f;
                break;
            case 7:
                angle = 135f;
                break;
            default:
                angle = 0f;
                break;
        }

        return angle;
    }

    public void OnApplicationQuit()
    {
        // A character still moving with the delete flag set at quit is removed as it would have
        // been on arrival.
        if (IsMoving && _deleteAfter)
        {
            MonoSingleton<GameController>.Instance.Characters.RemoveCharacterFromScene(GetComponent<BaseCharacter>()
                .characterName);
        }
    }
}
