/*
 * Condition that passes when a building with the configured name can be found in the game's
 * locations.
 */
using System;

[Serializable]
public class RouletteItemBuildingCondition : RouletteItemCondition
{
	protected override bool CheckCondition()
	{
		Building building = MonoSingleton<GameController>.Instance.Locations.GetBuildingByName(_conditionValue);
		return building != null;
	}
}
