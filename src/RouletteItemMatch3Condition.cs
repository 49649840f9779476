/*
 * Condition that passes once the player's match-3 level reaches the configured level.
 */
using System;

[Serializable]
public class RouletteItemMatch3Condition : RouletteItemCondition
{
	protected override bool CheckCondition()
	{
		int level;
		// An unparsable value leaves level at zero, so any match-3 level of zero or more passes.
		int.TryParse(_conditionValue, out level);

		return MonoSingleton<GameController>.Instance.GetMatch3Level() >= level;
	}
}
