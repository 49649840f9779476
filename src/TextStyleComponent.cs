/*
 * Applies a style asset to the TextMesh Pro text on this object, or on this object and its
 * children. It keeps two styles: an active one, taken from textStyle or looked up by styleName,
 * and a not-active one looked up by _notActiveStyleName among the style templates. It remembers
 * which was applied last, so ApplyStyle reapplies the same state, for example after a language
 * switch.
 */
using TMPro;
using UnityEngine;

public class TextStyleComponent : MonoBehaviour
{
    public bool applyOnAwake;
    public bool applyToChilds;
    public string styleName;
    public TextStyleBase textStyle;
    
    [SerializeField]
    private string _notActiveStyleName;

    private TextStyleBase _cachedStyle;
    /// <summary>
    /// True after the not-active style was applied; ApplyActiveStyle clears it.
    /// </summary>
    private bool _disabledStyle;

    private void Awake()
    {
        if (applyOnAwake)
        {
            ApplyStyle();
        }
    }

    [ContextMenu("Apply Style")]
    public void ApplyStyle()
    {
        if (_disabledStyle)
        {
            ApplyNotActiveStyle();
        }
        else
        {
            ApplyActiveStyle();
        }
    }

    [ContextMenu("Apply Not Active Style")]
    public void ApplyNotActiveStyle()
    {
        TextStyleBase notActiveStyle = ResourceManager.GetResource<TextStyleBase>("TextStyles/StylesTemplates", _notActiveStyleName);
        if (notActiveStyle != null)
        {
            // The flag is set only when the not-active style was found, so a missing name leaves
            // the text and the remembered state unchanged.
            _disabledStyle = true;
            if (applyToChilds)
            {
                // GetComponentsInChildren also returns the text on this object itself and skips
                // inactive children.
                TMP_Text[] texts = GetComponentsInChildren<TMP_Text>();
                for (int i = 0; i < texts.Length; i++)
                {
                    notActiveStyle.ApplyStyle(texts[i]);
                }
            }
            else
            {
                notActiveStyle.ApplyStyle(GetComponent<TMP_Text>());
            }
        }
    }

    [ContextMenu("Apply Active Style")]
    public void ApplyActiveStyle()
    {
        _disabledStyle = false;
        // A style assigned in the inspector takes priority; styleName is looked up only when
        // textStyle is empty.
        _cachedStyle = textStyle != null ? textStyle : ResourceManager.GetResource<TextStyleBase>("TextStyles/StylesTemplates", styleName);
        if (_cachedStyle == null)
        {
            return;
        }
        if (applyToChilds)
        {
            TMP_Text[] texts = GetComponentsInChildren<TMP_Text>();
            for (int i = 0; i < texts.Length; i++)
            {
                _cachedStyle.ApplyStyle(texts[i]);
            }
        }
        else
        {
            _cachedStyle.ApplyStyle(GetComponent<TMP_Text>());
        }
    }
}
