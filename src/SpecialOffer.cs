/*
 * Models an offer defined by the server. The static factory picks a concrete subclass from the
 * JSON currency type, and `InitByJSON` fills the shared fields. `IsAvailableOnLocation` chains
 * checks on location flags, player level, money spent, days without purchase, a prerequisite
 * purchase, A/B group and expiry. `Expired` is cached and changes only through
 * `RecalculateExpired`, which runs at init and from `CheckExpiredNow`. `SpecialOfferMiniPack` is a
 * smaller sibling that holds currency, rewards, percent and a version passed in by its caller.
 */
using System;
using System.Linq;
using Assets.Scripts.Core;
using Assets.Scripts.Server;
using SimpleJSON;

public abstract class SpecialOffer
{
	public string Id { get; private set; }

	public CurrencyType CurrencyType { get; private set; }
	
	public RewardsList RewardsList { get; private set; }

	public string AssetName { get; private set; }


	public SpecialOfferLocation LocationFlags { get; private set; }

	public int Percent { get; private set; }

	public int MinLevel { get; private set; }

	public bool OneTimePurchase { get; private set; }

	public int DaysWithoutPurchase{ get; private set; }

	public int DaysWithoutPurchaseFromLaunch{ get; private set; }

	public float WastedMoney{ get; private set; }

	public int MinWastedMoney{ get; private set; }
	
	public int MaxWastedMoney{ get; private set; }

	public string PurchasedOffer{ get; private set; }

	public int Priority{ get; private set; }

	public int LastRecoveryTime{ get; private set; }
	
	public int OfferVersion { get; private set; }

	public int StartTime{ get; private set; }

	public int EndTime{ get; private set; }

	public bool Expired { get; private set; }
	
	public string ABGroup { get; private set; }

	//--------------------------------------------------------------------

	public static SpecialOffer CreateSpecialOfferByJSON(JSONNode json)
	{
		CurrencyType currency = CurrencyTypeExtensions.GetCurrencyType(json["type"]);
		if (currency == CurrencyType.Money)
		{
			// Money offers with a non-empty "segments" array become `AdvancedStoreSpecialOffer`,
			// otherwise `StoreSpecialOffer`. The virtual `InitByJSON` lets subclass parsing run
			// after the base fields are set.
			StoreSpecialOffer so = json["segments"].Count > 0 ? new AdvancedStoreSpecialOffer() : new StoreSpecialOffer();
			so.InitByJSON(json);
			return so;
		}
		else if (currency == CurrencyType.GameMoney)
		{
			GameSpecialOffer so = new GameSpecialOffer();
			so.InitByJSON(json);
			return so;
		}
		
		else if (currency == CurrencyType.Group)
		{
			CombinedSpecialOffer so = new CombinedSpecialOffer();
			so.InitByJSON(json);
			return so;
		}
		
		// Any other currency type yields null, which the controller skips when building its
		// dictionary.
		return null;
	}
	public abstract void Use();

	public virtual string GetLocalizedOldPriceText()
	{
		return "old";
	}

	public virtual string GetLocalizedNewPriceText()
	{
		return "new";
	}

	public virtual string GetPercentText()
	{
		return string.Format("{0}%", Percent);
	}

	public virtual bool IsAvailableOnLocation(SpecialOfferLocation location)
	{
		// `LocationFlags` is a bit set that needs at least one bit in common with the request:
		// flags Bank|GardenDefault asked for Bank pass this check.
		if ((LocationFlags & location) == 0)
		{
			return false;
		}

		if (MonoSingleton<GameController>.Instance.GetMatch3Level() < MinLevel)
		{
			return false;
		}

		if (!CheckWastedMoney())
		{
			return false;
		}

		if (!CheckDays())
		{
			return false;
		}

		if (!CheckPurchasedOffer())
		{
			return false;
		}

		if (!CheckABGroup())
		{
			return false;
		}
		
		// `Expired` is not recomputed here, so a timed offer stays available until
		// `CheckExpiredNow` updates the cached flag.
		if(Expired)
			return false;
		
		return true;
	}

	public bool IsTimedOffer()
	{
		// `EndTime` stays 0 when "end" is missing or fails to parse, which marks the offer as
		// untimed.
		return EndTime > 0;
	}

	public int GetSecondsLeft()
	{
		// Goes negative once `EndTime` has passed.
		return EndTime - DateTimeUtils.GetCurrentTime();
	}

	public bool CheckExpiredNow()
	{
		// `RecalculateExpired` runs only while `Expired` is false, and once set it never clears,
		// so this returns true on exactly one call per offer.
		if (Expired == false)
		{
			RecalculateExpired();
			if (Expired == true)
			{
				return true; // Offer expired now
			}
		}

		return false; // Offer have not expired
	}

	private bool CheckWastedMoney()
	{
		// A bound of 0 disables that side. With min 10, max 0 and 25 spent the check passes; with
		// max 20 it would fail.
		if(MinWastedMoney > 0 && MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.IAPHistory.GetTotalMoneySpentCeil() < MinWastedMoney)
			return false;
		
		if(MaxWastedMoney > 0 && MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.IAPHistory.GetTotalMoneySpentCeil() > MaxWastedMoney)
			return false;

		return true;
	}
	
	private bool CheckDays()
	{
		// The same day count is compared with both thresholds. When
		// `DaysWithoutPurchaseFromLaunch` is positive, any depositor is rejected before that
		// comparison.
		int daysSinceWastedFreeze = MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.IAPHistory.GetDaysWithoutPurchase();
		if(daysSinceWastedFreeze < DaysWithoutPurchase)
			return false;
		if(DaysWithoutPurchaseFromLaunch > 0)
		{
			if(MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.IAPHistory.IsDepositor())
				return false;
			
			if(daysSinceWastedFreeze < DaysWithoutPurchaseFromLaunch)
				return false;
		}

		return true;
	}
	
	private bool CheckPurchasedOffer()
	{
		// With no prerequisite the check passes; otherwise the named product must already be in
		// the purchase history.
		if(string.IsNullOrEmpty(PurchasedOffer))
			return true;

		IAPProduct pr = MonoSingleton<IapController>.Instance.ProductsStorage.GetItemByProductKey(PurchasedOffer);
		return MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.IAPHistory.IsProductPurchased(pr);
	}

	private bool CheckABGroup()
	{
		if (string.IsNullOrEmpty(ABGroup))
			return true;

		string[] groups = GameServer.Instance.GetCurrentABGroups();
		// If the server reports no groups, an offer that names a group is hidden.
		return groups != null && groups.Contains(ABGroup);
	}
	
	private void RecalculateExpired()
	{
		// An `EndTime` equal to the current time already counts as expired.
		Expired = EndTime > 0 && EndTime <= DateTimeUtils.GetCurrentTime();
	}

	protected virtual void InitByJSON(JSONNode json)
	{
		Id = json["id"];
		
		CurrencyType = CurrencyTypeExtensions.GetCurrencyType(json["type"]);

		RewardsList = new RewardsList(json["rewards"].AsArray);
		AssetName = json["asset"];

		// `Enum.Parse` ignores case here and accepts comma-separated flag names. A missing or
		// unknown value throws, which aborts the whole list load in the controller.
		LocationFlags = (SpecialOfferLocation)Enum.Parse(typeof(SpecialOfferLocation), json["location"], true);

		Percent = json["percent"].AsInt;

		MinLevel = json["lvl"].AsInt;

		// Only the exact value "one-time" makes the offer one-time.
		OneTimePurchase = "one-time".Equals(json["purchase"]);

		DaysWithoutPurchase = json["mdwp"].AsInt;
		
		DaysWithoutPurchaseFromLaunch = json["dwpfl"].AsInt;
		
		OfferVersion = json["reset"].AsInt;

		WastedMoney = json["wastedMoney"].AsFloat;
		
		MinWastedMoney = json["wastedMoney"].AsInt;
		
		MaxWastedMoney = json["wastedMoneyTo"].AsInt;
		
		PurchasedOffer = json["purchasedOffer"];

		Priority = json["priority"].AsInt;

		ABGroup = json["ab"];
		
		long timeValue;

		// Both times are divided by 1000 before storing, so 90000 becomes 90; a value that does
		// not parse leaves the time at 0.
		if (long.TryParse(json["start"], out timeValue))
			StartTime = (int) (timeValue / 1000);

		if (long.TryParse(json["end"], out timeValue))
			EndTime = (int) (timeValue / 1000);
		
		RecalculateExpired();
	}
}

public abstract class SpecialOfferMiniPack
{
	public CurrencyType CurrencyType { get; set; }
	public RewardsList RewardsList { get; set; }
	public int Percent { get; set; }
	public int OfferVersion { get; set; }
	
	/// <summary>
	/// Only money mini packs are created; every other currency type returns null.
	/// </summary>
	public static SpecialOfferMiniPack CreateSpecialOfferByJSON(JSONNode json, int offerVersion)
	{
		CurrencyType currency = CurrencyTypeExtensions.GetCurrencyType(json["type"]);
		if (currency == CurrencyType.Money)
		{
			StoreSpecialOfferMiniPack so = new StoreSpecialOfferMiniPack();
			so.InitByJSON(json, offerVersion);
			return so;
		}

		return null;
	}
	public abstract void Use();

	public virtual bool IsInitialized()
	{
		return true;
	}

	public virtual string GetLocalizedOldPriceText()
	{
		return "old";
	}

	public virtual string GetLocalizedNewPriceText()
	{
		return "new";
	}

	public virtual string GetPercentText()
	{
		return string.Format("{0}%", Percent);
	}
	
	public abstract bool IsSoldOut();

	protected virtual void InitByJSON(JSONNode json, int offerVersion)
	{
		CurrencyType = CurrencyTypeExtensions.GetCurrencyType(json["type"]);
		RewardsList = new RewardsList(json["rewards"].AsArray);
		// Unlike the `AsInt` reads in `SpecialOffer`, `Convert.ToInt32` throws `FormatException`
		// on non-numeric text.
		Percent = System.Convert.ToInt32((string)json["percent"]);
		OfferVersion = offerVersion;
	}
}
