/*
 * Saves boosters under "BoostsV3" as an integer type plus an integer count, skipping zero counts.
 * It also still writes the older "Boosters" array through the base class. Reading prefers
 * "BoostsV3" and falls back to the base reader when that key is absent.
 */
using System.Collections.Generic;
using SimpleJSON;

public class SaveSerializerV3 : SaveSerializerV2
{
    public override void SaveBoosters(JSONObject savesJson, Dictionary<BoosterType, int> boosters)
    {
        var boostersJsonArray = new JSONObject(JSONObject.Type.ARRAY);
        foreach (var booster in boosters)
        {
            var boosterJsonObject = new JSONObject();
            // Zero counts are left out, so a booster reduced to zero is simply missing from this
            // array.
            if (booster.Value != 0)
            {
                // Stored by numeric value, so renumbering or reordering BoosterType members
                // changes what existing saves decode to.
                boosterJsonObject.AddField("Type", (int) booster.Key);
                boosterJsonObject.AddField("Count", booster.Value);
                boostersJsonArray.Add(boosterJsonObject);
            }
        }

        savesJson.AddField("BoostsV3", boostersJsonArray);
        // The legacy array is written as well; it keeps zero counts but holds only the base
        // class's allowed types.
        base.SaveBoosters(savesJson, boosters);
    }

    public override IEnumerable<KeyValuePair<BoosterType, int>> ReadBoosters(JSONClass cls)
    {
        if (cls["BoostsV3"] != null)
        {
            for (var i = 0; i < cls["BoostsV3"].Count; i++)
            {
                // Any stored integer is cast without a range check.
                var type = (BoosterType) cls["BoostsV3"][i]["Type"].AsInt;
                var count = cls["BoostsV3"][i]["Count"].AsInt;

                yield return new KeyValuePair<BoosterType, int>(type, count);
            }
        }
        else
        {
            foreach (var booster in base.ReadBoosters(cls))
                yield return booster;
        }
    }
}
