// Stand-in for UnityEngine.EventSystems.BaseEventData and PointerEventData (Unity UI, not served by any
// registry): the data handed to pointer handlers and raycasters.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }

        public bool dragging { get; set; }
    }
}
