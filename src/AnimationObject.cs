/*
 * Caches the animator controller and the optional movement controller on Awake, then registers
 * itself with GameController in Start if one exists.
 */
using CharacterSystem;
using UnityEngine;

[RequireComponent(typeof(CharacterAnimatorController))]
public class AnimationObject : MonoBehaviour
{
    #region PublicVariables

    public string ObjectName;
    public CharacterAnimatorController AnimController;
    public MovementController MovementController;

    #endregion

    #region MonoBehavioirMethods

    protected virtual void Awake()
    {
        AnimController = GetComponent<CharacterAnimatorController>();
        // Only the animator controller is required, so this may be null.
        MovementController = GetComponent<MovementController>();
    }

    // Start is called before the first frame update
    void Start()
    {
        if (GameController.Instance)
        {
            GameController.Instance.AddAnimationObject(this);
        }
    }

    #endregion
}
