/*
 * Helpers around Language: plural forms, switching the language and refreshing every ILocalize
 * component, and the right-to-left handling of Arabic text.
 *
 * Plurals: a language file names its plural rule in the Common entry "plural_forms"
 * (Constants.LOCALIZATION_SERVICE_KEY_PLURAL_FORMS): "one_many" (1 takes ".One", any other
 * count ".Many"), or "one_few_many" (Russian-style: 1, 21, 31... take ".One"; 2-4, 22-24... take
 * ".Few"; the rest ".Many"). The plural texts are stored under the key plus that suffix, e.g.
 * "RewardText.Lifes.One"; when the language lacks that variant the plain key is used.
 */
using System;
using System.Text;
using UnityEngine;

public static class LocalizationUtils
{
    private const string PLURAL_RULE_ONE_FEW_MANY = "one_few_many";

    public static string GetPluralized(string key, string group, int count)
    {
        string pluralKey = key + "." + GetPluralForm(count);
        if (Language.Has(pluralKey, group))
        {
            return Language.Get(pluralKey, group);
        }
        return Language.Get(key, group);
    }

    /// <summary>
    /// Switches to the language with the given code ("EN", "RU"...), refreshes the localized
    /// components and then calls onDone. An unknown code changes nothing and onDone is not called.
    /// </summary>
    public static void SwitchLanguage(string code, Action onDone)
    {
        LanguageCode languageCode;
        if (!Language.TryParseCode(code, out languageCode))
        {
            Debug.LogWarning("Unknown language code: " + code);
            return;
        }

        Language.SwitchLanguage(languageCode);
        UpdateILocalize();

        if (onDone != null)
        {
            onDone();
        }
    }

    /// <summary>
    /// Calls OnLanguageSwitch on every live component that implements ILocalize.
    /// </summary>
    public static void UpdateILocalize()
    {
        MonoBehaviour[] behaviours = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>();
        for (int i = 0; i < behaviours.Length; i++)
        {
            ILocalize localize = behaviours[i] as ILocalize;
            if (localize != null)
            {
                localize.OnLanguageSwitch();
            }
        }
    }

    public static bool IsCurrentLanguageArabic()
    {
        return Language.CurrentLanguage() == LanguageCode.AR;
    }

    public static bool IsArabic(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return false;
        }

        for (int i = 0; i < text.Length; i++)
        {
            if (IsArabicLetter(text[i]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Reverses the characters of each run of Arabic text (Arabic letters and the spaces and
    /// punctuation between them), leaving digits and Latin text in reading order, so that text
    /// laid out left to right reads right to left. With debug set, logs the text before and after.
    /// </summary>
    public static string FixArabicString(string text, bool debug)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }

        var result = new StringBuilder(text.Length);
        int i = 0;
        while (i < text.Length)
        {
            if (!IsArabicLetter(text[i]))
            {
                result.Append(text[i]);
                i++;
                continue;
            }

            // The run goes on over neutral characters as long as another Arabic letter follows.
            int end = i + 1;
            int lastArabic = i;
            while (end < text.Length && (IsArabicLetter(text[end]) || IsNeutral(text[end])))
            {
                if (IsArabicLetter(text[end]))
                {
                    lastArabic = end;
                }
                end++;
            }

            for (int j = lastArabic; j >= i; j--)
            {
                result.Append(text[j]);
            }
            i = lastArabic + 1;
        }

        string fixedText = result.ToString();
        if (debug)
        {
            Debug.Log("FixArabicString: \"" + text + "\" -> \"" + fixedText + "\"");
        }
        return fixedText;
    }

    private static string GetPluralForm(int count)
    {
        int n = Math.Abs(count);
        if (Language.Get(Constants.LOCALIZATION_SERVICE_KEY_PLURAL_FORMS, Constants.LOCALIZATION_SHEET_COMMON) == PLURAL_RULE_ONE_FEW_MANY)
        {
            if (n % 10 == 1 && n % 100 != 11)
            {
                return "One";
            }
            if (n % 10 >= 2 && n % 10 <= 4 && (n % 100 < 12 || n % 100 > 14))
            {
                return "Few";
            }
            return "Many";
        }
        return n == 1 ? "One" : "Many";
    }

    private static bool IsArabicLetter(char c)
    {
        return (c >= '\u0600' && c <= '\u06FF' && !char.IsDigit(c) && !char.IsPunctuation(c))
            || (c >= '\u0750' && c <= '\u077F')
            || (c >= '\uFB50' && c <= '\uFDFF')
            || (c >= '\uFE70' && c <= '\uFEFF');
    }

    private static bool IsNeutral(char c)
    {
        return char.IsWhiteSpace(c) || char.IsPunctuation(c);
    }
}
