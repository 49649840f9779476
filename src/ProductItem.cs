/// <summary>
/// A product as FbPayments sells it on the Facebook canvas: the game's product key, its price in
/// US dollars and the rewards it grants.
/// </summary>
public class ProductItem
{
    public class LocalData
    {
        public LocalData(string productKey, float price, RewardsList rewardsList)
        {
            ProductKey = productKey;
            Price = price;
            RewardsList = rewardsList;
        }

        public string ProductKey { get; private set; }
        public float Price { get; private set; }
        public RewardsList RewardsList { get; private set; }
    }

    public ProductItem(LocalData localProductData)
    {
        LocalProductData = localProductData;
    }

    public LocalData LocalProductData { get; private set; }
}
