/*
 * Serves ad units from the inspector list. The callback fires synchronously, always with success,
 * before LoadAdUnits returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "LocalAdsSettings", menuName = "Scriptable Objects/Ads/Local Ads Settings")]
public class LocalAdsSettings : ScriptableObject, IAdsSettings
{
	[SerializeField] private LocalAdUnit[] _localUnits;
	
	public void LoadAdUnits(Action<LoadAdUnitsResult> callback)
	{
		// Select is lazy, so AdUnit objects are built again on each enumeration of units.
		IEnumerable<AdUnit> units = _localUnits.Select(AdUnit.CreateAdUnitByLocal);

		callback(new LoadAdUnitsResult {success = true, units = units});
	}
}
