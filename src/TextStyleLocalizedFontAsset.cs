/*
 * Style asset that sets a text element's font to the one listed for the current language, or to
 * defaultFontAsset when that language isn't listed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

[CreateAssetMenu(fileName = "newLocalizedFont", menuName = "TextStyles/LocalizedFont", order = 7)]
public class TextStyleLocalizedFontAsset : TextStyleBase
{
    public TMP_FontAsset defaultFontAsset;
    
    public List<LanguageFontAsset> languageFontAssets;

    [NonSerialized]
    private Dictionary<LanguageCode, LanguageFontAsset> _dict;

    public override void ApplyStyle(TMP_Text textElement)
    {
        textElement.font = GetFontAssetByLanguageCode(Language.CurrentLanguage());
    }

    private TMP_FontAsset GetFontAssetByLanguageCode(LanguageCode languageCode)
    {
        if (_dict == null)
        {
            // Built once on first use. ToDictionary throws if two entries share a language code,
            // and later edits to the list aren't seen.
            _dict = languageFontAssets.ToDictionary(x => x.languageCode);
        }

        return !_dict.ContainsKey(languageCode) ? defaultFontAsset : _dict[languageCode].fontAsset;
    }

    [Serializable]
    public struct LanguageFontAsset
    {
        public LanguageCode languageCode;
        public TMP_FontAsset fontAsset;
    }
}
