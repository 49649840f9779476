// Stand-in for UnityEngine.TextAsset (Unity engine, not served by any registry): text or bytes of a file
// under Resources.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private string m_Text;
        private byte[] m_Bytes;

        public TextAsset() : this(string.Empty) { }

        public TextAsset(string text)
        {
            m_Text = text ?? string.Empty;
        }

        internal TextAsset(byte[] bytes, string name)
        {
            m_Bytes = bytes;
            this.name = name;
        }

        public string text
        {
            get
            {
                if (m_Text == null)
                {
                    int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                    m_Text = Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
                }
                return m_Text;
            }
        }

        public byte[] bytes
        {
            get { return m_Bytes ?? (m_Bytes = Encoding.UTF8.GetBytes(m_Text)); }
        }

        public override string ToString() { return text; }
    }
}
