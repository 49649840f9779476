// Stand-in for UnityEngine.UI.ScrollRect (Unity UI, not served by any registry): the horizontal scroll
// position, 0 at the left end and 1 at the right. No content is laid out, so the position is only held.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        private float m_HorizontalNormalizedPosition;

        public float horizontalNormalizedPosition
        {
            get { return m_HorizontalNormalizedPosition; }
            set { m_HorizontalNormalizedPosition = value; }
        }
    }
}
