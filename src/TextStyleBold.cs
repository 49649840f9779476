/*
 * Style asset that turns bold on or off for a text element.
 */
using TMPro;
using UnityEngine;

[CreateAssetMenu (fileName = "newBoldStyle", menuName = "TextStyles/Bold", order = 3)]
public class TextStyleBold : TextStyleBase
{
    public bool isBold;
    
    public override void ApplyStyle(TMP_Text textElement)
    {
        // Bitwise OR and AND-NOT change only the bold flag, so italic, underline and the other
        // style flags stay as they were.
        if (isBold)
            textElement.fontStyle = textElement.fontStyle | FontStyles.Bold;
        else
            textElement.fontStyle = textElement.fontStyle & ~FontStyles.Bold;
    }
}
