/*
 * Style asset that sets a text element's alignment to one of two configured values: the Arabic one
 * when the current language is Arabic, the default one otherwise.
 */
using TMPro;
using UnityEngine;

[CreateAssetMenu (fileName = "arabicAlignment", menuName = "TextStyles/ArabicAlignment", order = 1)]
public class TextStyleArabicAlignment : TextStyleBase
{
    [SerializeField] private TextAlignmentOptions defaultAlignment;
    [SerializeField] private TextAlignmentOptions arabicAlignment;
    
    public override void ApplyStyle(TMP_Text textElement)
    {
        if (LocalizationUtils.IsCurrentLanguageArabic())
        {
            textElement.alignment = arabicAlignment;
        }
        else
        {
            textElement.alignment = defaultAlignment;
        }
    }
}
