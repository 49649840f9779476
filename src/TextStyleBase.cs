/*
 * Base for style assets; each one changes some property of a given TextMesh Pro text element.
 */
using TMPro;
using UnityEngine;

public abstract class TextStyleBase : ScriptableObject
{
    public abstract void ApplyStyle(TMP_Text textElement);
}
