// Stand-in for the UnityEngine.EventSystems handler interfaces (Unity UI, not served by any registry).
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
