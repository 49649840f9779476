using System;
using System.Globalization;
using SimpleJSON;

/// <summary>
/// One product of the in-app store: the game's key, the store's id, its price in US dollars and
/// the rewards it grants. The store's localized price and currency are filled in once the payment
/// system has initialized with the store; until then the product is not initialized and shows its
/// price in US dollars.
/// </summary>
public class IAPProduct
{
    private string _localizedPrice;
    private string _currencyCode;

    public IAPProduct(string key, string storeKey, string historyKey, float priceUSD, int offerVersion,
        IAPProductType type, RewardsList rewardsList)
    {
        Key = key;
        StoreKey = storeKey;
        HistoryKey = historyKey;
        PriceUSD = priceUSD;
        OfferVersion = offerVersion;
        Type = type;
        RewardsList = rewardsList;
    }

    /// <summary>
    /// A product from the store's product data: {"productKey": {"key": game key, platform: store
    /// id, "$" + platform: USD price}, "type": an IAPProductType name (BankProduct when absent),
    /// "rewards": [{"id": reward type, "amount": n, "itemId": id}]}.
    /// </summary>
    public static IAPProduct CreateByStoreData(JSONClass productData)
    {
        string platform = ConstantsNetwork.GetPlatformType();
        JSONNode keys = productData["productKey"];
        string key = keys["key"];
        string storeKey = keys[platform];
        float price = keys["$" + platform].AsFloat;

        IAPProductType type = IAPProductType.BankProduct;
        string typeName = productData["type"];
        if (!string.IsNullOrEmpty(typeName))
        {
            type = (IAPProductType)Enum.Parse(typeof(IAPProductType), typeName, true);
        }

        JSONArray rewards = productData["rewards"].AsArray ?? new JSONArray();

        return new IAPProduct(key, storeKey, key, price, 0, type, new RewardsList(rewards));
    }

    /// <summary>The product that sells a special offer for real money.</summary>
    public static IAPProduct CreateBySpecialOffer(ISpecialOfferProduct specialOffer)
    {
        return new IAPProduct(specialOffer.GetProductKey(), specialOffer.GetMobileStoreKey(),
            specialOffer.GetHistoryKey(), specialOffer.GetUSDPrice(), specialOffer.GetOfferVersion(),
            IAPProductType.SpecialOfferProduct, specialOffer.GetRewardList());
    }

    /// <summary>The game's key of the product.</summary>
    public string Key { get; private set; }

    /// <summary>The product's id in the store of this platform.</summary>
    public string StoreKey { get; private set; }

    /// <summary>The key under which purchases of the product are kept in IAPHistory.</summary>
    public string HistoryKey { get; private set; }

    public float PriceUSD { get; private set; }

    public int OfferVersion { get; private set; }

    public IAPProductType Type { get; private set; }

    public RewardsList RewardsList { get; private set; }

    public bool IsProductInitialized()
    {
        return _localizedPrice != null;
    }

    /// <summary>
    /// Called by the payment system with what the store says of the product: its localized price
    /// and the ISO code of its currency.
    /// </summary>
    public void SetStoreData(string localizedPrice, string currencyCode)
    {
        _localizedPrice = string.IsNullOrEmpty(localizedPrice) ? FormatUSDPrice() : localizedPrice;
        _currencyCode = string.IsNullOrEmpty(currencyCode) ? "USD" : currencyCode;
    }

    public string GetPrice()
    {
        return _localizedPrice ?? FormatUSDPrice();
    }

    public string GetCurrency()
    {
        return _currencyCode ?? "USD";
    }

    private string FormatUSDPrice()
    {
        return PriceUSD.ToString("0.00", CultureInfo.InvariantCulture);
    }
}
