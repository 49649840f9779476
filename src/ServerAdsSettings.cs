/*
 * Loads ad units from the server. A failed request reports success false and leaves units null.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Server;
using SimpleJSON;

public class ServerAdsSettings : IAdsSettings
{
	public void LoadAdUnits(Action<LoadAdUnitsResult> callback)
	{
		MonoSingleton<Server>.Instance.GetAdvertising((x, y) => { OnGotAdvertising(x, y, callback); });
	}

	private void OnGotAdvertising(bool success, string resp, Action<LoadAdUnitsResult> callback)
	{
		if (success)
		{
			callback(new LoadAdUnitsResult {success = true, units = GetUnitsByJSON(resp)});
		}
		else
		{
			callback(new LoadAdUnitsResult {success = false});
		}
	}

	/// <summary>
	/// Expects a "data" array. Being an iterator, it parses only when units is enumerated, not when
	/// the callback fires. It skips entries for which CreateAdUnitByJSON returns null.
	/// </summary>
	private IEnumerable<AdUnit> GetUnitsByJSON(string jsonString)
	{
		var unitsJSON = JSONNode.Parse(jsonString)["data"] as JSONArray;

		for (int i = 0; i < unitsJSON.Count; i++)
		{
			var unit = AdUnit.CreateAdUnitByJSON(unitsJSON[i]);
			if (unit != null)
			{
				yield return unit;
			}
		}
	}
}
