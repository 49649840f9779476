/*
 * Moves a bird in its parent's local space each frame with a shrinking spiral, a sideways sine
 * wave or a straight line toward the first waypoint. BirdMovementAI picks the pattern by setting
 * movementType; Update spots the change and calls RefershMovementParams, which takes the current
 * local position as the new origin so the pattern carries on from where the bird is. A spiral ends
 * on its own once its radius runs out, clearing isSpiralMovement and switching to None.
 */
using System.Collections.Generic;
using UnityEngine;

public class BirdMovement : MonoBehaviour
{
    #region FillFromInspoctor

    public AnimalMovementType movementType;

    [Header("Spiral Movement Settings")]
    public float spiralRadius = 2;
    public float radiusDecreaseSpeed = 0.2f;
    public float spiralTime = 5;
    public float K1 = 2, K2 = 0.2f;


    //Sinusoidal
    [Header("Sinusoidal Movement Settings")]
    public float sinForwardSpeed = 1f; //parameter A
    public float amlitudeSpeed = 0.5f; //parameter H
    public float amplitudeMax = 10f; //parameter B



    [Header("Linear Movement Settings")]
    public float linearSpeed = 5f;

    public List<WayPoint> wayPoints;

    #endregion

    #region Hidden through inspector

    [HideInInspector] public bool isMovementFinished;
    [HideInInspector] public Transform birdTransform;

    #endregion

    #region Private fields

    /// <summary>
    /// The type last prepared by RefershMovementParams; a mismatch with movementType triggers a
    /// refresh.
    /// </summary>
    AnimalMovementType _currentMovementType;

    /// <summary>
    /// Origin of the current pattern in the parent's local space.
    /// </summary>
    Vector3 _tempPositon;
    float _spiralRadius;
    float _spiralTime;
    Vector3 _logSpiralFixPos;

    [HideInInspector]
    public bool isSpiralMovement = false;

    public float verticalSpeed = 0.0f;

    float _sinPeriod;

    Vector3 _direction;

    #endregion

    #region MonoBehaviour methods

    // Start is called before the first frame update
    void Start()
    {
        birdTransform = GetComponent<Transform>();
        _tempPositon = birdTransform.localPosition;
        _spiralRadius = spiralRadius;

        // Start needs at least one waypoint and a parent, which is turned to face that waypoint.
        _direction = (wayPoints[0].wayPoint - birdTransform.position).normalized;
        birdTransform.parent.LookAt(wayPoints[0].wayPoint);
    }

    // Update is called once per frame
    void Update()
    {
        if (!isMovementFinished && movementType != _currentMovementType)
        {
            RefershMovementParams(movementType);
        }

        switch (movementType)
        {
            case AnimalMovementType.Spiral:
                SpiralMovement();
                break;
            case AnimalMovementType.Sinusoidal:
                SinusoidalMovemant();
                break;
            case AnimalMovementType.Linear:
                LinearMovement();
                break;
            case AnimalMovementType.None:
                break;
        }
    }

    #endregion

    #region Private methods

    void RefershMovementParams(AnimalMovementType type)
    {
        _currentMovementType = movementType;

        _tempPositon = birdTransform.localPosition;

        // Local-space direction to the first waypoint, fixed until the next refresh and used by
        // LinearMovement.
        _direction = (birdTransform.parent.InverseTransformPoint(wayPoints[0].wayPoint) - _tempPositon).normalized;

        switch (type)
        {
            case AnimalMovementType.Spiral:
                isSpiralMovement = true;
                _spiralRadius = spiralRadius;

                // Start phase from the local yaw: yaw 90 gives orientation 1, rotDegs 90, _a 0.5;
                // yaw 270 gives orientation -1, rotDegs 90, _a -0.5; _spiralTime is then
                // (spiralTime + _a) times pi.
                var _horAng = birdTransform.localRotation.eulerAngles.y;
                var orientation = _horAng >= 180 ? -1 : 1;
                var rotDegs = _horAng > 0 && _horAng < 180 ? _horAng : 360 - _horAng;
                var _a = rotDegs / 180 * orientation;
                _spiralTime = (spiralTime + _a) * Mathf.PI;
                // Spiral offset at the start time, subtracted each frame so the first spiral
                // position equals _tempPositon with no jump.
                _logSpiralFixPos = new Vector3(_spiralRadius * Mathf.Sin(K2 * Mathf.PI / 180 * _spiralTime),
                    0,
                    _spiralRadius * Mathf.Cos(K2 * Mathf.PI / 180 * _spiralTime));

                break;
            case AnimalMovementType.Sinusoidal:
                // _sinPeriod is never reset, so the origin is moved back by the current sine
                // offset and the wave resumes at the bird's present x.
                _tempPositon.x -= amplitudeMax * Mathf.Sin(_sinPeriod * amlitudeSpeed);
                break;
            case AnimalMovementType.Linear:
                break;
            case AnimalMovementType.None:
                break;
        }
    }

    void SpiralMovement()
    {
        // Angle in radians is K2 times pi over 180 times _spiralTime, which falls each frame while
        // the radius shrinks; e.g. radius 2 at 0.2 per second ends after about 10 seconds, and
        // height rises by verticalSpeed per second.
        var z = _tempPositon.z - _logSpiralFixPos.z +
                _spiralRadius * Mathf.Cos(K2 * Mathf.PI / 180 * _spiralTime);

        var x = _tempPositon.x - _logSpiralFixPos.x +
                _spiralRadius * Mathf.Sin(K2 * Mathf.PI / 180 * _spiralTime);

        float y = birdTransform.localPosition.y;
        y += Time.deltaTime * verticalSpeed;

        _spiralTime -= Time.deltaTime;

        if (_spiralRadius > 0)
        {
            _spiralRadius -= Time.deltaTime * radiusDecreaseSpeed;
        }
        else
        {
            isSpiralMovement = false;
            movementType = AnimalMovementType.None;
        }

        Vector3 local = new Vector3(x, y, z);
        // Turning to face the next point before moving makes the bird look along its path.
        birdTransform.LookAt(birdTransform.parent.TransformPoint(local));
        birdTransform.localPosition = local;
    }

    void SinusoidalMovemant()
    {
        _sinPeriod += Time.deltaTime;

        // Local z advances at sinForwardSpeed while x swings around the origin with amplitude
        // amplitudeMax at rate amlitudeSpeed.
        var z = birdTransform.localPosition.z + Time.deltaTime * sinForwardSpeed;

        var x = _tempPositon.x + amplitudeMax * Mathf.Sin(_sinPeriod * amlitudeSpeed);
        float y = birdTransform.localPosition.y;

        Vector3 local = new Vector3(x, y, z);
        birdTransform.LookAt(birdTransform.parent.TransformPoint(local));
        birdTransform.localPosition = local;
    }

    void LinearMovement()
    {

        // Straight flight along the refreshed direction at linearSpeed units per second.
        Vector3 local = birdTransform.localPosition + _direction * Time.deltaTime * linearSpeed;
        birdTransform.LookAt(birdTransform.parent.TransformPoint(local));
        birdTransform.localPosition = local;
    }

    #endregion
}
