/*
 * Holds one tournament's client-side state for a single type and maps the player's position to a
 * reward tier. UpdateState copies a server DTO field by field and reports whether anything
 * changed. It then calls SetRewards, which loads the tier table from the settings bundle by asset
 * id, or else by the per-type default name.
 */
using M3Tournaments;
using UnityEngine;

public class M3Tournament
{
	public M3TournamentType Type { get; private set; }

	public string Id { get; set; }

	public string assetId { get; set; }

	public int Score { get; set; }

	public M3TournamentStatus Status { get; set; }

	public int EndTournamentTime { get; set; }

	public int Position { get; set; }

	public M3TournamentReward[] rewards { get; set; }

	public bool IsExpired { get; set; }

	public M3Tournament(M3TournamentType type)
	{
		Type = type;
	}

	/// <summary>
	/// Returns true if any field differed; only a new end time clears IsExpired, so a tournament
	/// re-sent with the same end time keeps its expired flag.
	/// </summary>
	public bool UpdateState(M3TournamentDTO state)
	{
		bool result = false;
		if (Id != state.m3TourId)
		{
			Id = state.m3TourId;
			result = true;
		}
		if (Score != state.score)
		{
			Score = state.score;
			result = true;
		}
		if (Status != state.status)
		{
			Status = state.status;
			result = true;
		}
		if (EndTournamentTime != state.endTime)
		{
			EndTournamentTime = state.endTime;
			IsExpired = false;
			result = true;
		}
		if (Position != state.position)
		{
			Position = state.position;
			result = true;
		}
		SetRewards();
		return result;
	}

	public RewardsList GetRewardList()
	{
		M3TournamentReward m3Reward = GetM3Reward();
		return (m3Reward != null) ? new RewardsList(m3Reward.rewards) : null;
	}

	public M3TournamentReward GetM3Reward()
	{
		return GetM3Reward(Position);
	}

	/// <summary>
	/// Tiers are checked in array order with inclusive bounds, e.g. position 3 matches a tier of
	/// 2..5; the first hit wins, and null means no tier covers the position.
	/// </summary>
	public M3TournamentReward GetM3Reward(int playerPosition)
	{
		for (int i = 0; i < rewards.Length; i++)
		{
			M3TournamentReward m3TournamentReward = rewards[i];
			if (playerPosition >= m3TournamentReward.minPosition && playerPosition <= m3TournamentReward.maxPosition)
			{
				return m3TournamentReward;
			}
		}
		return null;
	}

	public void SetRewards()
	{
		M3TournamentsRewards bundleAssetByName = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<M3TournamentsRewards>("settings", assetId);
		// Once rewards are set they are never replaced, so a later asset id change has no effect
		// here.
		if (rewards == null)
		{
			if (bundleAssetByName == null)
			{
				bundleAssetByName = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<M3TournamentsRewards>("settings", "Default" + Type);
				if (bundleAssetByName != null)
				{
					rewards = bundleAssetByName.rewards;
				}
			}
			else
			{
				rewards = bundleAssetByName.rewards;
			}
		}
	}
}
