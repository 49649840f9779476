/*
 * Animator state behaviour that links a state to AnimationObjectsActivator. Entering the state
 * turns on the objects named AnimationName on the animator's GameObject. Leaving it, unless
 * OnlyActivate is set, calls CharacterAnimatorController.AnimationEnd and then turns those objects
 * off again.
 */
using CharacterSystem;
using UnityEngine;

public class CallEvent : StateMachineBehaviour
{
    public string AnimationName;
    [Tooltip("если нужно только включить обьект. а при выходе не нужно выключать")]
    public bool OnlyActivate;

    private CharacterAnimatorController animController;
    private AnimationObjectsActivator animObjActivator;

    override public void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        // The component is looked up only while the cached field is null, so a missing activator
        // is searched for again on each state change.
        if (animObjActivator == null)
        {
            animObjActivator = animator.gameObject.GetComponent<AnimationObjectsActivator>();
        }
        if (animObjActivator != null)
        {
            animObjActivator.SetActiveGameObject( AnimationName, true );
        }
    }

    override public void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        // With OnlyActivate set, the exit step also skips the AnimationEnd notification, not just
        // the deactivation.
        if (OnlyActivate) return;

        if (animController == null)
        {
            animController = animator.gameObject.GetComponent<CharacterAnimatorController>();
        }
        if (animController != null)
        {
            animController.AnimationEnd();
        }

        if (animObjActivator == null)
        {
            animObjActivator = animator.gameObject.GetComponent<AnimationObjectsActivator>();
        }
        if (animObjActivator != null)
        {
            animObjActivator.SetActiveGameObject( AnimationName, false );
        }
    }
}
