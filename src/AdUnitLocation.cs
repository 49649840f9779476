/*
 * Describes one ad placement of an ad unit, with its reward, a view cap and an interval, built
 * either from server JSON or from inspector data. Views and TimeLeft are not stored here. Each
 * read fetches them from the shared ad history in StorageController, keyed by Location and
 * Interval. GetAvailabilityResult compares the cap with those views and reports either Available
 * or Waiting with the time left.
 */
using System.Collections.Generic;
using Assets.Scripts.Core;
using SimpleJSON;

public class AdUnitLocation
{
	public AdUnitLocation(AdLocation location)
	{
		Location = location;
	}

	public AdLocation Location { get; private set; }
	public BaseReward Reward { get; private set; }
	/// <summary>
	/// Zero means no cap, so CheckCap then always passes.
	/// </summary>
	public int Cap { get; private set; }
	/// <summary>
	/// Read from the "time" field and passed to both history lookups, for views and for time left.
	/// </summary>
	public int Interval { get; private set; }

	public int Views
	{
		get
		{
			var data = MonoSingleton<StorageController>.Instance.AdsHistory;

			return data.GetDayViews(Location, Interval);
		}
	}

	public int TimeLeft
	{
		get
		{
			var data = MonoSingleton<StorageController>.Instance.AdsHistory;
			
			return data.GetTimeLeft(Location, Interval);
		}
	}
	
	/// <summary>
	/// Reads the "reward", "cap" and "time" fields. AddRewardByJSON's result is not checked, so an
	/// unrecognised reward type yields a location whose Reward is null.
	/// </summary>
	public static AdUnitLocation CreateAdUnitLocatyionByJSON(AdLocation location, JSONNode json)
	{
		var result = new AdUnitLocation(location);

		result.AddRewardByJSON(json["reward"]);
		result.Cap = json["cap"].AsInt;
		result.Interval = json["time"].AsInt; 
		
		return result; 
	}

	public static AdUnitLocation CreateAdUnitByLocal(AdLocation location, LocalAdUnitLocation local)
	{
		var result = new AdUnitLocation(location);
		
		result.Reward = BaseReward.CreateRewardByRewardData(local.reward);
		result.Cap = local.cap;
		result.Interval = local.time;
		
		return result; 
	}


	public void SetReward (BaseReward br)
	{
		Reward = br;
	}

	public AdAvailabilityResult GetAvailabilityResult()
	{
		if (!CheckCap())
		{
 			return new AdAvailabilityResult() { type = AdAvailabilityType.Waiting, timeLeft = TimeLeft};
		}
		else
		{
			return new AdAvailabilityResult() { type = AdAvailabilityType.Available };
		}
	}
	

	/// <summary>
	/// Example: Cap 3 with 2 views passes, and with 3 views it fails so the placement waits. Cap 0
	/// passes for any count.
	/// </summary>
	private bool CheckCap ()
	{
		return Cap == 0 || Cap > Views;
	}
	
	/// <summary>
	/// The payload key matches the type name, except for customization, which reads "object" and
	/// "customization". A null or unmatched type leaves Reward as it was.
	/// </summary>
	private bool AddRewardByJSON(JSONNode json)
	{
		string stringType = (string)json["type"];

		if (stringType != null)
		{
			switch (stringType)
			{
				case "dress":
					Reward = new DressReward((string)json["dress"]);
					break;
				case "animal":
					Reward = new AnimalReward((string)json["animal"]);
					break;
				case "coins":
					Reward = new CoinsReward(json["coins"].AsInt);
					break;
				case "boosts":
					Reward = new BoostsPackReward(ParseBoosterRewards(json["boosts"]));
					break;
				case "map":
					Reward = new BuildingReward((string)json["map"]);
					break;
				case "fy":
					Reward = new FYCurrencyReward(json["fy"].AsInt);
					break;
				case "customization":
					Reward = new CustomizationReward((string)json["object"], (string)json["customization"]);
					break;
			}
		}

		return Reward != null;
	}

	/// <summary>
	/// Entries with an unknown id are dropped. For example,
	/// [{"id":"hammer","amount":2},{"id":"x","amount":1}] gives a single Hammer reward of 2.
	/// </summary>
	private List<BoosterReward> ParseBoosterRewards(JSONNode json)
	{
		List<BoosterReward> rewards = new List<BoosterReward>();
		for (int i = 0; i < json.Count; i++)
		{
			int amount = json[i]["amount"].AsInt;
			string boosterStr = (string) json[i]["id"];

			switch (boosterStr)
			{
				case "lightning":
					rewards.Add(new BoosterReward(BoosterType.Lightning, RewardType.BoosterLightning, amount));
					break;
				case "hammer":
					rewards.Add(new BoosterReward(BoosterType.Hammer, RewardType.BoosterHammer, amount));
					break;
				case "twobombs":
					rewards.Add(new BoosterReward(BoosterType.TwoBombs, RewardType.BoosterTwoBombs, amount));
					break;
				case "dynamiteandlightning":
					rewards.Add(new BoosterReward(BoosterType.DynamiteAndLightning, RewardType.BoosterDynamiteAndLightning, amount));
					break;
			}
		}

		return rewards;
	}
}
