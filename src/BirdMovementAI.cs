/*
 * Drives a BirdMovement by picking movement types over time and reacting to distance from the next
 * waypoint. The Move coroutine runs while isAIRunning holds: it picks a random type from the
 * weighted BehaviourMotion list the spawner fills and holds it for a random time, or until a
 * spiral ends. Update overrides this near waypoints, switching to linear flight, then spiral, then
 * dropping the waypoint. At the last waypoint it destroys the parent object, which raises the
 * removal event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BirdMovement))]
public class BirdMovementAI : BaseAnimalAI
{
    #region FillFromInspoctor

    /// <summary>
    /// Holds AnimalMovementType values stored as floats; repeated values act as weights.
    /// </summary>
    public List<float> BehaviourMotion { get => _randomMovementTypes; set => _randomMovementTypes = value; }
    public MinMaxValue spiralDelay;
    public MinMaxValue linearTimeOfMovement;
    public MinMaxValue sinusoidTimeOfMovement;
    private List<float> _randomMovementTypes = new List<float>();
    
    #endregion
    
    #region Private fields

    private BirdMovement _birdMovement;
    private Animator animator;

    #endregion
    
    #region MonoBehaviour methods

    void Start()
    {
        _birdMovement = GetComponent<BirdMovement>();
        animator = GetComponent<Animator>();
        ActivateMovementAI(isAIRunning);
    }

    [ContextMenu("ActivateMovementAI")]
    public void ActivateMovementAI(bool status) {
        isAIRunning = status;
        if(isAIRunning)
        {
            StartCoroutine(Move());
        }
    }

    void Update()
    {
        if (!_birdMovement.isMovementFinished)
        {
            var distance = Vector3.Distance(_birdMovement.birdTransform.position, _birdMovement.wayPoints[0].wayPoint);
            if (_birdMovement.wayPoints.Count > 1)
            {
                // Inside 10 units the bird first goes Linear; once it is Linear and inside 4 units
                // the else branch starts a spiral and drops the reached waypoint.
                if (distance < 10f && _birdMovement.movementType != AnimalMovementType.Linear)
                {
                    StopAllCoroutines();
                    animator.SetTrigger("Fly");
                    _birdMovement.movementType = AnimalMovementType.Linear;
                }
                else if (distance < 4 && _birdMovement.movementType != AnimalMovementType.Spiral)
                {
                    StopAllCoroutines();
                    StartCoroutine(Move(AnimalMovementType.Spiral));
                    _birdMovement.wayPoints.RemoveAt(0);
                }
            }
            else if (distance < 2)
            {
                MovementFinished();
            }
        }
    }

    #endregion

    #region Private methods

    IEnumerator Move(AnimalMovementType movementType = AnimalMovementType.None)
    {
        while (isAIRunning)
        {
            // None means a random pick; the type is reset to None after each pass, so only the
            // first pass uses the argument.
            if (movementType == AnimalMovementType.None)
            {
                movementType = GetRandomBirdMovementType();
            }

            _birdMovement.movementType = movementType;

            switch (movementType)
            {
                case AnimalMovementType.Linear:
                    {
                        animator.SetTrigger("Fly");
                        yield return new WaitForSeconds(linearTimeOfMovement.GetRandom());
                        break;
                    }
                case AnimalMovementType.Sinusoidal:
                    {
                        animator.SetTrigger("Fly");
                        yield return new WaitForSeconds(sinusoidTimeOfMovement.GetRandom());
                        break;
                    }
                case AnimalMovementType.Spiral:
                    {
                        // A spiral started from Idle uses the Fly trigger, otherwise Glide.
                        animator.SetTrigger(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle")
                            ? "Fly"
                            : "Glide");

                        _birdMovement.isSpiralMovement = true;
                        // Waits until BirdMovement clears the flag when the radius reaches zero,
                        // then lands and rests for a spiralDelay time.
                        yield return new WaitWhile(() => _birdMovement.isSpiralMovement);
                        animator.SetTrigger("Landing");
                        yield return new WaitForSeconds(spiralDelay.GetRandom());
                        break;
                    }
            }

            movementType = AnimalMovementType.None;
        }
    }

    AnimalMovementType GetRandomBirdMovementType()
    {
        // Needs at least one entry; a value added several times is picked more often.
        int randomIndex = UnityEngine.Random.Range(0, _randomMovementTypes.Count);
        return (AnimalMovementType)(int)_randomMovementTypes[randomIndex];
    }

    void MovementFinished()
    {
        _birdMovement.isMovementFinished = true;
        _birdMovement.movementType = AnimalMovementType.None;
        StopAllCoroutines();

        // Destroying the parent also destroys this component, so OnDestroy raises the removal
        // event.
        Destroy(transform.parent.gameObject);
    }

    #endregion

}
