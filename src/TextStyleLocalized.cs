/*
 * Style asset that groups other styles by language. It picks the list for the current language, or
 * the default list when that language has none. Each style in the list is applied in order, so
 * later entries override earlier ones on the same property.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

[CreateAssetMenu(fileName = "newStyle", menuName = "TextStyles/Localized", order = 6)]
public class TextStyleLocalized : TextStyleBase
{
    public TextStyleBase[] defaultTextStyles;
    
    public List<LanguageTextStyles> languageTextStyles;

    /// <summary>
    /// Built from languageTextStyles on first use and not serialized, so later edits to the list
    /// aren't seen by this cache.
    /// </summary>
    [NonSerialized]
    private Dictionary<LanguageCode, LanguageTextStyles> _dict;

    public override void ApplyStyle(TMP_Text textElement)
    {
        var textStyles = GetTextStylesByLanguageCode(Language.CurrentLanguage());
        for (var i = 0; i < textStyles.Length; i++)
        {
            // Empty slots in a style array are skipped instead of failing.
            if (textStyles[i] == null)
                continue;
         
            textStyles[i].ApplyStyle(textElement);
        }
    }

    private TextStyleBase[] GetTextStylesByLanguageCode(LanguageCode languageCode)
    {
        if (_dict == null)
        {
            _dict = new Dictionary<LanguageCode, LanguageTextStyles>();
            for (int i = 0; i < languageTextStyles.Count; i++)
            {
                LanguageTextStyles languageTextStylese = languageTextStyles[i];
                // Dictionary.Add throws if two entries share a language code, so each language may
                // appear only once.
                _dict.Add(languageTextStylese.languageCode, languageTextStylese);
            }
        }

        return !_dict.ContainsKey(languageCode) ? defaultTextStyles : _dict[languageCode].textStyles;
    }

    [Serializable]
    public struct LanguageTextStyles
    {
        public LanguageCode languageCode;
        public TextStyleBase[] textStyles;
    }
}
