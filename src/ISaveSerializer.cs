/*
 * Writes and reads the parts of the saves whose format changed between save versions.
 */
using System.Collections.Generic;
using SimpleJSON;

public interface ISaveSerializer
{
	void SaveBoosters(JSONObject savesJson, Dictionary<BoosterType, int> boosters);

	IEnumerable<KeyValuePair<BoosterType, int>> ReadBoosters(JSONClass cls);
}
