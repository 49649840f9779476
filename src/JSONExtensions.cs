/*
 * Adds JSON fields only when they carry a value, so zero, false, null or empty values are left out
 * of the payload.
 */
using SimpleJSON;
using UnityEngine;

public static class JSONExtensions
{
    public static void AddFieldEscaped(this JSONObject json, string name, string value)
    {
        // Null is passed through as is; only non-null text is escaped.
        json.AddField(name, (value == null) ? value : JSONNode.Escape(value));
    }
    public static void AddFieldIfNotZero(this JSONObject json, string name, int value)
    {
        if (value != 0)
        {
            json.AddField(name, value);
        }
    }
    public static void AddFieldIfNotZero(this JSONObject json, string name, float value)
    {
        // Both 0f and -0f count as zero and are skipped.
        if (value != 0f)
        {
            json.AddField(name, value);
        }
    }
    public static void AddFieldIfTrue(this JSONObject json, string name, bool value)
    {
        if (value)
        {
            json.AddField(name, value);
        }
    }

    public static void AddFieldIfNotNullAndNotEmpty(this JSONObject json, string name, string value)
    {
        if (!string.IsNullOrEmpty(value))
        {
            json.AddField(name, value);
        }
    }
}
