using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One sector of a roulette: its index in its set, its weight and its rewards. A sector whose
/// rewards cannot all be received now (for example an item whose conditions are not met) has no
/// weight, so it is never drawn.
/// </summary>
public class RouletteSector
{
	private readonly RouletteSectorData _data;
	private RewardsList _rewardsList;

	public RouletteSector(RouletteSectorData data, int index)
	{
		_data = data;
		Index = index;
	}

	public int Index { get; private set; }

	/// <summary>Built from the sector's reward data the first time it is asked for.</summary>
	public RewardsList GetRewardList()
	{
		if (_rewardsList == null)
		{
			_rewardsList = new RewardsList(_data.rewards ?? new List<RewardData>());
		}

		return _rewardsList;
	}

	public int GetActualWeight(string rouletteId, SavesData savesData)
	{
		if (_data.weight <= 0)
		{
			return 0;
		}

		return GetRewardList().Rewards.All(x => x.IsReceivableFromRoulette()) ? _data.weight : 0;
	}
}
