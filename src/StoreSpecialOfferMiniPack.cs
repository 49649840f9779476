/*
 * A store-backed item inside a combined offer. It parses the same product keys and platform price
 * as `StoreSpecialOffer`, but takes its version from the parent. Prices and purchases go through
 * `IapController`'s product storage, and the `ISpecialOfferProduct` methods return the stored
 * fields.
 */
using SimpleJSON;

public class StoreSpecialOfferMiniPack : SpecialOfferMiniPack, ISpecialOfferProduct
{
	public string ProductKey{ get; set; }
	public string StoreKey{ get; set; }
	public string PreviousProductKey{ get; set; }
	
	public float Price { get; set; }
	
	protected override void InitByJSON(JSONNode json, int offerVersion)
	{
		base.InitByJSON(json, offerVersion);

		ProductKey = json["productKey"]["key"];
		StoreKey = json["productKey"][ConstantsNetwork.GetPlatformType()];
		PreviousProductKey = json["previousProductKey"]["key"];
		
		// For platform type P the price is read from "$P" and parsed with the current culture;
		// non-numeric text throws.
		Price = System.Convert.ToSingle((string)json["productKey"]["$" + ConstantsNetwork.GetPlatformType()]);
	}

	public override bool IsInitialized()
	{
		// Ready only once the store product behind `ProductKey` reports itself initialised.
		return GetIAPProduct().IsProductInitialized();
	}

	public override string GetLocalizedOldPriceText()
	{
		IAPProduct product = GetPreviousIAPProduct();

		string price = product.GetPrice();
		string currency = product.GetCurrency();

		return string.Format("{0} {1}", price, currency);
	}

	public override string GetLocalizedNewPriceText()
	{
		IAPProduct product = GetIAPProduct();

		string price = product.GetPrice();
		string currency = product.GetCurrency();

		return string.Format("{0} {1}", price, currency);
	}

	public override void Use()
	{
		IAPProduct product = MonoSingleton<IapController>.Instance.ProductsStorage.GetItemByProductKey(GetProductKey());
		MonoSingleton<IapController>.Instance.BuyProductID(product);
	}

	public override bool IsSoldOut()
	{
		// Any recorded purchase of the product marks the pack sold out, with no one-time flag
		// involved.
		return MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.IAPHistory.IsProductPurchased(GetIAPProduct());
	}

	private IAPProduct GetIAPProduct()
	{
		string productKey = GetProductKey();
		return MonoSingleton<IapController>.Instance.ProductsStorage.GetItemByProductKey(productKey);
	}

	private IAPProduct GetPreviousIAPProduct()
	{
		string productKey = PreviousProductKey;
		return MonoSingleton<IapController>.Instance.ProductsStorage.GetItemByProductKey(productKey);
	}

	// ISpecialOfferProduct

	public string GetProductKey()
	{
		return ProductKey;
	}

	public RewardsList GetRewardList()
	{
		return RewardsList;
	}

	public float GetUSDPrice()
	{
		return Price;
	}

	public string GetMobileStoreKey()
	{
		return StoreKey;
	}
	
	public string GetHistoryKey()
	{
		return ProductKey;
	}
	
	public int GetOfferVersion()
	{
		// Returns the version passed in from the parent offer, not one read from the pack's own
		// JSON.
		return OfferVersion;
	}
	
	public string GetPreviousProductKey()
	{
		return PreviousProductKey;
	}
}
