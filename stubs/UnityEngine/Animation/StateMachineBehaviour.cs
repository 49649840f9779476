// Stand-in for UnityEngine.StateMachineBehaviour (Unity engine, not served by any registry): the base of scripts
// that an animator controller's states call; no controller assets are loaded, so nothing calls them here.
namespace UnityEngine
{
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}
