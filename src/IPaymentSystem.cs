using SimpleJSON;

/// <summary>
/// A store that sells the game's products. IapController builds its products through it, then
/// initializes it; the payment system calls back IapController.OnPaymentSystemInitialized when the
/// store is ready and IapController.OnProductPurchased for each purchase it has confirmed.
/// </summary>
public interface IPaymentSystem
{
    IAPProduct CreateProductByStoreData(JSONClass productData);

    IAPProduct CreateProductBySpecialOffer(ISpecialOfferProduct specialOffer);

    void InitializePaymentSystem(IapController iapController);

    bool IsInitialized();

    void BuyProduct(IAPProduct product);

    void RestorePurchases();

    /// <summary>Whether the bank shows a button for restoring purchases.</summary>
    bool IsRestorePurchasesRequired();
}
