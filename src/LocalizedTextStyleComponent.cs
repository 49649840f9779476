/*
 * Reapplies the inherited text style whenever the object is enabled or the language switches.
 */
using UnityEngine;

public class LocalizedTextStyleComponent : TextStyleComponent, ILocalize
{
    public void OnLanguageSwitch()
    {
        ApplyStyle();
    }

    private void OnEnable()
    {
        ApplyStyle();
    }
}
