using System;
using System.Collections.Generic;

/// <summary>
/// One sector of a roulette as its settings describe it: how likely it is to be drawn against
/// the other sectors of its set, and the rewards it gives.
/// </summary>
[Serializable]
public class RouletteSectorData
{
	public int weight;
	public List<RewardData> rewards;
}
