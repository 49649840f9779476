// Stand-in for UnityEngine.UI.Scrollbar (Unity UI, not served by any registry): the handle size, a fraction
// of the bar between 0 and 1.
namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        [SerializeField] private float m_Size = 0.2f;

        public float size
        {
            get { return m_Size; }
            set { m_Size = Mathf.Clamp01(value); }
        }
    }
}
