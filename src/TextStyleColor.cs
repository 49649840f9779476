/*
 * Style asset that sets a text element's colour to one fixed value chosen on the asset.
 */
using TMPro;
using UnityEngine;

[CreateAssetMenu (fileName = "newColorStyle", menuName = "TextStyles/Color", order = 4)]
public class TextStyleColor : TextStyleBase
{
    public Color color;

    public override void ApplyStyle(TMP_Text textElement)
    {
        textElement.color = color;
    }
}
