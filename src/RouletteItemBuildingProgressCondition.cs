/*
 * Condition that passes when the named building exists and is in the configured state, and, if a
 * skin is set, also currently uses that skin.
 */
using System;
using UnityEngine;

[Serializable]
public class RouletteItemBuildingProgressCondition : RouletteItemCondition
{
	[SerializeField]
	private Building.State _state;
	[SerializeField]
	private string _skin;

	protected override bool CheckCondition()
	{
		Building building = MonoSingleton<GameController>.Instance.Locations.GetBuildingByName(_conditionValue);
		if (building == null)
		{
			return false;
		}
		if (building.CurrentState != _state)
		{
			return false;
		}
		// An empty skin field accepts any skin.
		if (!String.IsNullOrEmpty(_skin)
			&& building.CurrentSkin != _skin)
		{
			return false;
		}

		return true;
	}
}
