// Stand-in for UnityEngine.UI.GraphicRaycaster (Unity UI, not served by any registry): finds the active,
// raycast-target Graphics of its canvas whose rectangles hold the pointer's screen position, topmost first
// (skipping those under a CanvasGroup that lets rays through).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour
    {
        public virtual void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Canvas canvas = GetComponent<Canvas>();
            Camera eventCamera = canvas == null ? null : canvas.worldCamera;
            Graphic[] graphics = GetComponentsInChildren<Graphic>();
            Vector3[] corners = new Vector3[4];
            // Graphics later in the hierarchy are drawn over earlier ones, so the walk goes backwards.
            for (int i = graphics.Length - 1; i >= 0; i--)
            {
                Graphic graphic = graphics[i];
                if (!graphic.raycastTarget || !graphic.IsActive())
                    continue;
                // A graphic under a nested canvas belongs to that canvas's raycaster.
                if (canvas != null && graphic.GetComponentInParent<Canvas>() != canvas)
                    continue;
                if (!BlocksRaycasts(graphic))
                    continue;
                graphic.rectTransform.GetWorldCorners(corners);
                Vector2 min = RectTransformUtility.WorldToScreenPoint(eventCamera, corners[0]);
                Vector2 max = RectTransformUtility.WorldToScreenPoint(eventCamera, corners[2]);
                Vector2 p = eventData.position;
                if (p.x < Mathf.Min(min.x, max.x) || p.x > Mathf.Max(min.x, max.x) || p.y < Mathf.Min(min.y, max.y) || p.y > Mathf.Max(min.y, max.y))
                    continue;
                resultAppendList.Add(new RaycastResult { gameObject = graphic.gameObject, screenPosition = p });
            }
        }

        // An enabled CanvasGroup above the graphic (or on it) with blocksRaycasts off lets rays through.
        private static bool BlocksRaycasts(Graphic graphic)
        {
            foreach (CanvasGroup group in graphic.GetComponentsInParent<CanvasGroup>())
                if (group.enabled && !group.blocksRaycasts)
                    return false;
            return true;
        }
    }
}
