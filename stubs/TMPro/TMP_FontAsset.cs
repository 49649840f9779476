// Stand-in for TextMeshPro's TMPro.TMP_FontAsset (TextMeshPro package, not served by any registry): a font
// asset and its atlas texture (no glyphs; missing art).
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
        public Texture2D atlas;
    }
}
