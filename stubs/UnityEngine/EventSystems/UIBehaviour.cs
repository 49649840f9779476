// Stand-in for UnityEngine.EventSystems.UIBehaviour (Unity UI, not served by any registry): the base of the
// UI components, a MonoBehaviour whose OnEnable/OnDisable the UI classes extend.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}
