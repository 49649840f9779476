/*
 * Picks a weighted random sector for one roulette. The constructor copies settings and builds one
 * sector list per configured set. Spin chooses the set from the saved spin count, sums the
 * positive weights of sectors that pass an optional cheat filter, and draws one. GetIAPProduct
 * finds the secret purchase that grants spins on this roulette.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class Roulette
{
	public string Id { get; private set; }
	public string AnimationSettingsAsset { get; private set; }
	public string InfoAssetId { get; private set; }
	public int GiftSpins { get; private set; }

	/// <summary>
	/// One sector list per sector set, indexed by spin count.
	/// </summary>
	private readonly List<RouletteSector>[] _sectors;

	private struct SectorRange
	{
		public readonly RouletteSector sector;
		/// <summary>
		/// The cumulative weight up to and including this sector, not the sector's own weight.
		/// </summary>
		public readonly int endRange;

		public SectorRange(RouletteSector pSector, int pWeight)
		{
			sector = pSector;
			endRange = pWeight;
		}
	}

	public Roulette(RouletteSettings rs)
	{
		Id = rs.id;
		AnimationSettingsAsset = rs.asset;
		InfoAssetId = rs.info;
		GiftSpins = rs.giftSpins;

		int setsCount = rs.sectorsSets.Length;

		_sectors = new List<RouletteSector>[setsCount];

		for(int i = 0; i < setsCount; ++i)
		{
			_sectors[i] = new List<RouletteSector>();

			foreach(RouletteSectorData sectorData in rs.sectorsSets[i].sectors)
			{
				_sectors[i].Add(new RouletteSector(sectorData, _sectors[i].Count));
			}
		}
	}

	public RouletteSector Spin(SavesData savesData, RouletteCheat cheat = null)
	{
		int weightSum = 0;
		List<SectorRange> sectorWeights = new List<SectorRange>();

		int useCount = savesData.Roulette.SpinsUsed(Id);
		// SpinsUsed must be at least 1 here. The set index is the count minus one, clamped to the
		// last set: with three sets, a count of 1 uses set 0 and a count of 5 uses set 2.
		List<RouletteSector> sectors = _sectors[Mathf.Min(useCount - 1, _sectors.Length - 1)];

		foreach(RouletteSector rs in sectors)
		{
			if(cheat != null && !cheat.CheckSector(rs))
			{
				continue;
			}

			// Sectors with zero or negative actual weight are left out, so they can never be
			// drawn.
			int weight = rs.GetActualWeight(Id, savesData);
			if(weight > 0)
			{
				weightSum += weight;
				sectorWeights.Add(new SectorRange(rs, weightSum));
			}
		}

		if(sectorWeights.Count == 0) // there is no available sectors
		{
			return null;
		}

		// Random.Range with ints excludes the upper bound. Weights 5, 0 and 3 give ranges ending
		// at 5 and 8, so a draw of 0 to 4 picks the first sector and 5 to 7 the third. The draw is
		// always below the last endRange, so FirstOrDefault always finds a match.
		int random = Random.Range(0, weightSum);

		RouletteSector result = sectorWeights.FirstOrDefault(x => random < x.endRange).sector;

		return result;
	}

	public IAPProduct GetIAPProduct()
	{
		// Returns null when no product matches.
		return MonoSingleton<IapController>.Instance.ProductsStorage.GetProducts().FirstOrDefault(RouletteProductPredicate);
	}

	private bool RouletteProductPredicate(IAPProduct iapProduct)
	{
		if(iapProduct.Type != IAPProductType.SecretProduct)
		{
			return false;
		}

		RouletteSpinReward reward = iapProduct.RewardsList.GetRewardByType<RouletteSpinReward>();
		return reward != null && Id.Equals(reward.RouletteId);
	}
}
