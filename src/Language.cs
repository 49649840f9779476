/*
 * The game's texts in the current language. Each language has one file, Resources/Localization/<CODE>.xml
 * (read through ResourceManager.GetLanguageFile, so the copy in the "settings" bundle wins once that
 * bundle is loaded), holding one <sheet name="Group"> per localization group (the sheet names in
 * Constants.LOCALIZATION_SHEET_*) with one <entry key="Key">text</entry> per text.
 * A key missing from the current language is looked up in English, and a key missing there too
 * gives back the key itself, so a missing text shows its key instead of nothing.
 * The chosen language is kept in PlayerPrefs; before any choice it follows the device language,
 * else English.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public static class Language
{
    public const string DEFAULT_GROUP = "Common";

    private const string PLAYER_PREFS_LANGUAGE = "PlayerPrefs.Language";
    private const string LANGUAGE_FILES_FOLDER = "Localization/";
    private const LanguageCode FALLBACK_LANGUAGE = LanguageCode.EN;

    /// <summary>
    /// The language codes the settings window offers, one button each.
    /// </summary>
    public static List<string> languageFilter = new List<string> { "EN", "RU", "AR" };

    private static bool _languageChosen;
    private static LanguageCode _currentLanguage;

    // group -> key -> text
    private static Dictionary<string, Dictionary<string, string>> _texts;
    private static Dictionary<string, Dictionary<string, string>> _fallbackTexts;

    public static LanguageCode CurrentLanguage()
    {
        if (!_languageChosen)
        {
            _currentLanguage = GetSavedOrSystemLanguage();
            _languageChosen = true;
        }
        return _currentLanguage;
    }

    /// <summary>
    /// Makes code the current language, keeps it in PlayerPrefs and reads its texts again (also when
    /// it already is the current one, so texts from a newly loaded settings bundle are taken).
    /// </summary>
    public static void SwitchLanguage(LanguageCode code)
    {
        _currentLanguage = code;
        _languageChosen = true;
        PlayerPrefs.SetString(PLAYER_PREFS_LANGUAGE, code.ToString());
        PlayerPrefs.Save();
        LoadTexts();
    }

    public static string Get(string key)
    {
        return Get(key, DEFAULT_GROUP);
    }

    /// <summary>
    /// The text of key in group: in the current language, else in English, else the key itself.
    /// </summary>
    public static string Get(string key, string group)
    {
        if (key == null)
        {
            return string.Empty;
        }

        string text;
        if (TryGetText(key, group, out text))
        {
            return text;
        }
        return key;
    }

    public static bool Has(string key, string group)
    {
        string text;
        return key != null && TryGetText(key, group, out text);
    }

    public static bool TryParseCode(string code, out LanguageCode languageCode)
    {
        languageCode = FALLBACK_LANGUAGE;
        if (string.IsNullOrEmpty(code) || !Enum.IsDefined(typeof(LanguageCode), code.ToUpperInvariant()))
        {
            return false;
        }
        languageCode = (LanguageCode)Enum.Parse(typeof(LanguageCode), code.ToUpperInvariant());
        return true;
    }

    private static bool TryGetText(string key, string group, out string text)
    {
        if (_texts == null)
        {
            LoadTexts();
        }

        if (TryGetText(_texts, key, group, out text))
        {
            return true;
        }
        return TryGetText(_fallbackTexts, key, group, out text);
    }

    private static bool TryGetText(Dictionary<string, Dictionary<string, string>> texts, string key, string group, out string text)
    {
        text = null;
        Dictionary<string, string> sheet;
        return texts.TryGetValue(group ?? DEFAULT_GROUP, out sheet) && sheet.TryGetValue(key, out text);
    }

    private static LanguageCode GetSavedOrSystemLanguage()
    {
        LanguageCode code;
        if (TryParseCode(PlayerPrefs.GetString(PLAYER_PREFS_LANGUAGE, string.Empty), out code))
        {
            return code;
        }

        switch (Application.systemLanguage)
        {
            case SystemLanguage.Russian:
                return LanguageCode.RU;
            case SystemLanguage.Arabic:
                return LanguageCode.AR;
            default:
                return FALLBACK_LANGUAGE;
        }
    }

    private static void LoadTexts()
    {
        LanguageCode code = CurrentLanguage();
        _texts = ReadLanguageFile(code);
        _fallbackTexts = code == FALLBACK_LANGUAGE ? _texts : ReadLanguageFile(FALLBACK_LANGUAGE);
    }

    private static Dictionary<string, Dictionary<string, string>> ReadLanguageFile(LanguageCode code)
    {
        var texts = new Dictionary<string, Dictionary<string, string>>();

        TextAsset file = ResourceManager.GetLanguageFile(LANGUAGE_FILES_FOLDER + code);
        if (file == null)
        {
            Debug.LogWarning("Language file not found: " + LANGUAGE_FILES_FOLDER + code);
            return texts;
        }

        var document = new XmlDocument();
        document.LoadXml(file.text);

        foreach (XmlNode sheetNode in document.DocumentElement.SelectNodes("sheet"))
        {
            string group = sheetNode.Attributes["name"].Value;
            Dictionary<string, string> sheet;
            if (!texts.TryGetValue(group, out sheet))
            {
                sheet = new Dictionary<string, string>();
                texts.Add(group, sheet);
            }

            foreach (XmlNode entryNode in sheetNode.SelectNodes("entry"))
            {
                sheet[entryNode.Attributes["key"].Value] = entryNode.InnerText;
            }
        }

        return texts;
    }
}
