/*
 * Builds TextMeshPro rich-text strings from two text and color pairs, each opening its own color
 * tag. No closing tags are added.
 */
using System.Collections.Generic;

public static class UITextMultyColor
{
    public const string COLOR_BROWN_KEY = "#922500";

    public const string COLOR_RED_KEY = "#FF0000";

    public const string COLOR_LIGHT_RED_KEY = "#FF4E4E";

    public static string GetStringWithColorKeys(KeyValuePair<string, string> firstPartData, KeyValuePair<string, string> secondPartData)
    {
        // Example: ("Cost: ", COLOR_BROWN_KEY) and ("50", COLOR_RED_KEY) give
        // "<color=#922500>Cost: <color=#FF0000>50".
        return GetTagFromColor(firstPartData.Value) + firstPartData.Key + GetTagFromColor(secondPartData.Value) + secondPartData.Key;
    }

    private static string GetTagFromColor(string color)
    {
        string text = "<color=key>";
        return text.Replace("key", color);
    }
}
