// Stand-in for UnityEngine.TextMesh (Unity engine, not served by any registry): holds the text of a 3D text
// object; nothing is drawn.
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        private string m_Text = string.Empty;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }
    }
}
