// Stand-in for UnityEngine.EventSystems.RaycastResult (Unity UI, not served by any registry): one object hit
// by a UI raycast.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject;
        public Vector2 screenPosition;
    }
}
