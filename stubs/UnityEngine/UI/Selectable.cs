// Stand-in for UnityEngine.UI.Selectable and SpriteState (Unity UI, not served by any registry): the
// interactable flag shared by buttons, toggles, sliders and input fields, and the sprites for their states.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private SpriteState m_SpriteState;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public SpriteState spriteState
        {
            get { return m_SpriteState; }
            set { m_SpriteState = value; }
        }

        // Also off while an enabled CanvasGroup above it (or on it) is not interactable.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
                return false;
            foreach (CanvasGroup group in GetComponentsInParent<CanvasGroup>())
                if (group.enabled && !group.interactable)
                    return false;
            return true;
        }
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }

        public Sprite pressedSprite { get; set; }

        public Sprite disabledSprite { get; set; }
    }
}
