// Stand-in for TextMeshPro's TMPro.TextMeshProUGUI (TextMeshPro package, not served by any registry): the
// UI (canvas) kind of TMP_Text.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
