/*
 * Style asset that sets a text element's font size to one fixed whole-number value.
 */
using TMPro;
using UnityEngine;

[CreateAssetMenu (fileName = "newFontSize", menuName = "TextStyles/FontSize", order = 2)]
public class TextStyleFontSize : TextStyleBase
{
    public int fontSize;
    
    public override void ApplyStyle(TMP_Text textElement)
    {
        textElement.fontSize = fontSize;
    }
}
