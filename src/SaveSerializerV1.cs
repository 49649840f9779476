/*
 * Writes and reads the player's booster counts in save JSON under "Boosters". Each booster is an
 * object holding the enum name as a string and the count as a string. Saving keeps only a fixed
 * set of booster types. Reading parses whatever names are stored.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class SaveSerializerV1 : ISaveSerializer
{
    public virtual void SaveBoosters(JSONObject savesJson, Dictionary<BoosterType, int> boosters)
    {
        var boostersJsonArray = new JSONObject(JSONObject.Type.ARRAY);
        foreach (var booster in boosters)
        {
            // Booster types outside the allowed list are dropped, so they vanish from saves made
            // by this format.
            if (!IsBoosterExists(booster.Key)) continue;

            var boosterJsonObject = new JSONObject();
            // Stored by enum name, so renaming a BoosterType member makes Enum.Parse throw when an
            // older save is read.
            boosterJsonObject.AddField("Type", booster.Key.ToString());
            boosterJsonObject.AddField("Count", booster.Value.ToString());
            boostersJsonArray.Add(boosterJsonObject);
        }

        savesJson.AddField("Boosters", boostersJsonArray);
    }


    /// <summary>
    /// Lazy iterator: nothing is parsed until the caller enumerates it, and a missing "Boosters"
    /// key yields no entries.
    /// </summary>
    public virtual IEnumerable<KeyValuePair<BoosterType, int>> ReadBoosters(JSONClass cls)
    {
        if (cls["Boosters"] != null)
        {
            for (var i = 0; i < cls["Boosters"].Count; i++)
            {
                var type = (BoosterType)System.Enum.Parse(typeof(BoosterType), cls["Boosters"][i]["Type"]);
                // AsInt turns the stored count string back into a number.
                var count = cls["Boosters"][i]["Count"].AsInt;

                yield return new KeyValuePair<BoosterType, int>(type, count);
            }
        }
    }

    /// <summary>
    /// Eight booster types pass this check; all other types return false and are not written.
    /// </summary>
    private bool IsBoosterExists(BoosterType boosterType)
    {
        switch (boosterType)
        {
            case BoosterType.Lightning:
            case BoosterType.Hammer:
            case BoosterType.Bomb:
            case BoosterType.Dynamite:
            case BoosterType.Warhead:
            case BoosterType.TwoBombs:
            case BoosterType.DynamiteAndLightning:
            case BoosterType.Swap:
                return true;
            default:
                return false;
        }
    }
}
