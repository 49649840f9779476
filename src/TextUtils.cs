/*
 * Formats timers with localized templates, substitutes user-entered names into dialogue, and sets
 * TextMesh Pro text with right-to-left handling for Arabic.
 */
using System;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;

public static class TextUtils
{
    private static readonly Regex _dialogueRegex = new Regex(@"%(\w+)%");

    public static string SecondsToText(int seconds)
    {
        TimeSpan timespan = new TimeSpan(0, 0, seconds);
        // Picks the largest unit and shows two parts: 90061 s gives days 1 and hours 1, and 3725 s
        // gives hours 1 and minutes 2. Negative input falls through to the seconds template.
        if(timespan.TotalDays >= 1)
        {
            return string.Format(Language.Get("TimerFormat.Days", "Common"), timespan.Days, timespan.Hours);
        }
        else if(timespan.TotalHours >= 1)
        {
            return string.Format(Language.Get("TimerFormat.Hours", "Common"), timespan.Hours, timespan.Minutes);
        }
        else if(timespan.Minutes >= 1)
        {
            return string.Format(Language.Get("TimerFormat.Minutes", "Common"), timespan.Minutes, timespan.Seconds);
        }
        else
        {
            return string.Format(Language.Get("TimerFormat.Seconds", "Common"), timespan.Seconds);

        }
    }
    public static string GetEmptyTimeText()
    {
        return "---";
    }

    public static string ReplaceDialogueTextByUserInput(string dialogue)
    {
        // Each %label% is replaced by the stored user input, or by the bare label when none
        // exists, so "%hero%" becomes "hero".
        return _dialogueRegex.Replace(dialogue, EvaluateUserInput);
    }

    public static void TextExt(this TMP_Text textElement, string value)
    {
        if (LocalizationUtils.IsCurrentLanguageArabic() && LocalizationUtils.IsArabic(value))
        {
            textElement.isRightToLeftText = true;
            value = LocalizationUtils.FixArabicString(value, textElement.debug);
        }
        else
        {
            // Reset explicitly so a reused text element does not keep right-to-left from earlier
            // Arabic text.
            textElement.isRightToLeftText = false;
        }

        textElement.text = value;
    }

    private static string EvaluateUserInput(Match match)
    {
        string label = match.Groups[1].Value;
        string input = MonoSingleton<GameController>.Instance.GetUserInput(label);
        return string.IsNullOrEmpty(input) ? label : input;
    }
}
