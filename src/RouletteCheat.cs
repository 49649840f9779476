/*
 * Parses a debug cheat code and uses it to filter roulette sectors, so a spin can be steered
 * toward a chosen sector or reward type. The code is lowercased. An "s" followed by digits picks a
 * sector index, and an "i" followed by digits picks an item from the roulette item collection by
 * index.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class RouletteCheat
{
	private string _cheatCode;
	private RouletteItem _ri;
	private int _sectorIndex = -1;
	
	private static Regex _rouletteItemRegex = new Regex("i([\\d]+)");
	private static Regex _sectorIndexRegex = new Regex("s([\\d]+)");

	/// <summary>
	/// Throws on a null code. Both patterns match anywhere in the string, so "s2i5" sets sector 2
	/// and item 5.
	/// </summary>
	public void SetCheatCode(string cheatCode)
	{
		_cheatCode = cheatCode.ToLower();

		_ri = null;
		_sectorIndex = -1;

		var m = _rouletteItemRegex.Match(_cheatCode);
		if(m.Success)
		{
			_ri = ResourceManager.GetRouletteItemsCollections().GetItemByIndex(Convert.ToInt32(m.Groups[1].Value));
		}

		m = _sectorIndexRegex.Match(_cheatCode);
		if(m.Success)
		{
			_sectorIndex = Convert.ToInt32(m.Groups[1].Value);
		}
	}

	public bool IsEnabled()
	{
		return !string.IsNullOrEmpty(_cheatCode);
	}

	public bool CheckSector(RouletteSector rs)
	{
		// A sector index overrides every other filter.
		if(_sectorIndex >= 0)
		{
			return _sectorIndex == rs.Index;
		}

		// Otherwise a sector passes when any one of its rewards passes CheckReward.
		return rs.GetRewardList().Rewards.Any(x => CheckReward(x));
	}

	public bool CheckReward(BaseReward br)
	{
		// A chosen item accepts only item rewards whose ItemId equals that item's name. Without
		// one, the exact codes c, b, k and l each keep one reward type, and any other code accepts
		// every reward.
		if(_ri != null)
		{
			RouletteItemReward itemReward = br as RouletteItemReward;

			return itemReward != null && itemReward.ItemId == _ri.name;
		}

		if("c".Equals(_cheatCode))
		{
			return br as CoinsReward != null;
		}
		else if("b".Equals(_cheatCode))
		{
			return br as BoosterReward != null;
		}
		else if("k".Equals(_cheatCode))
		{
			return br as KeysReward != null;
		}
		else if("l".Equals(_cheatCode))
		{
			return br as InfiniteLivesReward != null;
		}

		return true;
	}
}
