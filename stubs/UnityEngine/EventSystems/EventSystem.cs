// Stand-in for UnityEngine.EventSystems.EventSystem (Unity UI, not served by any registry): the component
// that event data belongs to. Nothing polls input here; events are sent by whoever drives the UI.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
    }
}
