// Stand-in for TextMeshPro's TMPro.TMP_Text (TextMeshPro package, not served by any registry): the text and
// the style settings of a TextMeshPro element. Nothing is laid out or drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string m_text = string.Empty;
        [SerializeField] private TMP_FontAsset m_fontAsset;
        [SerializeField] private Material m_fontMaterial;
        [SerializeField] private float m_fontSize = 36f;
        [SerializeField] private FontStyles m_fontStyle = FontStyles.Normal;
        [SerializeField] private TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField] private bool m_enableVertexGradient;
        [SerializeField] private VertexGradient m_fontColorGradient = new VertexGradient(Color.white);
        [SerializeField] private TMP_ColorGradient m_fontColorGradientPreset;
        [SerializeField] private bool m_isRightToLeft;

        public virtual string text
        {
            get { return m_text; }
            // Only stores the string, where TextMeshPro's setter also marks the mesh and layout
            // dirty for a rebuild.
            set { m_text = value; }
        }

        public TMP_FontAsset font
        {
            get { return m_fontAsset; }
            set { m_fontAsset = value; }
        }

        public virtual Material fontMaterial
        {
            // Returns the stored material, possibly null, where TextMeshPro's getter makes and
            // returns an instance of the shared material.
            get { return m_fontMaterial; }
            set { m_fontMaterial = value; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        public FontStyles fontStyle
        {
            get { return m_fontStyle; }
            set { m_fontStyle = value; }
        }

        public TextAlignmentOptions alignment
        {
            get { return m_textAlignment; }
            set { m_textAlignment = value; }
        }

        public bool enableVertexGradient
        {
            get { return m_enableVertexGradient; }
            set { m_enableVertexGradient = value; }
        }

        public VertexGradient colorGradient
        {
            get { return m_fontColorGradient; }
            set { m_fontColorGradient = value; }
        }

        public TMP_ColorGradient colorGradientPreset
        {
            get { return m_fontColorGradientPreset; }
            set { m_fontColorGradientPreset = value; }
        }

        public bool isRightToLeftText
        {
            get { return m_isRightToLeft; }
            set { m_isRightToLeft = value; }
        }

        // A plain flag the game hands on to its Arabic text fixer.
        public bool debug { get; set; }
    }
}
