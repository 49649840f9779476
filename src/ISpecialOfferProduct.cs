/// <summary>
/// A special offer that is sold for real money; the payment system turns each one into an
/// IAPProduct.
/// </summary>
public interface ISpecialOfferProduct
{
	string GetProductKey();
	RewardsList GetRewardList();
	float GetUSDPrice();
	string GetMobileStoreKey();
	string GetHistoryKey();
	int GetOfferVersion();
	string GetPreviousProductKey();
}
