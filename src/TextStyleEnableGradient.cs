/*
 * Style asset that switches a text element's vertex colour gradient on or off according to one
 * serialized flag.
 */
using TMPro;
using UnityEngine;

[CreateAssetMenu(fileName = "newEnableGradientStyle", menuName = "TextStyles/EnableGradient", order = 8) ]
public class TextStyleEnableGradient : TextStyleBase
{
    [SerializeField]
    private bool _value;

    public override void ApplyStyle(TMP_Text textElement)
    {
        textElement.enableVertexGradient = _value; 
    }
}
