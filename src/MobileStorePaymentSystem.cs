using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Payment system of the mobile stores, through Unity IAP. A purchase the store reports is kept
/// pending (in IapController.Internal) and sent to the game server for validation; its rewards are
/// granted only when the server accepts the receipt. A rejected purchase is closed without reward;
/// one the server could not check stays pending, and ValidateNext tries it again (the server's
/// check data calls it).
/// </summary>
public abstract class MobileStorePaymentSystem : IPaymentSystem, IStoreListener
{
    private IapController _iapController;
    private IStoreController _storeController;
    private IAPInternal.PendingPurchase _validating;

    protected abstract string GetPayload(string receiptString);

    protected abstract string GetPlatformName();

    protected abstract string GetInternalTxnId(string externalTxnId);

    public abstract int GetPaymentMethodId();

    public IAPProduct CreateProductByStoreData(JSONClass productData)
    {
        return IAPProduct.CreateByStoreData(productData);
    }

    public IAPProduct CreateProductBySpecialOffer(ISpecialOfferProduct specialOffer)
    {
        return IAPProduct.CreateBySpecialOffer(specialOffer);
    }

    public void InitializePaymentSystem(IapController iapController)
    {
        _iapController = iapController;

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        var storeKeys = new HashSet<string>();
        foreach (IAPProduct product in iapController.ProductsStorage.GetProducts())
        {
            if (!string.IsNullOrEmpty(product.StoreKey) && storeKeys.Add(product.StoreKey))
            {
                builder.AddProduct(product.StoreKey, ProductType.Consumable);
            }
        }

        UnityPurchasing.Initialize(this, builder);
    }

    public bool IsInitialized()
    {
        return _storeController != null;
    }

    public void BuyProduct(IAPProduct product)
    {
        if (product == null || !IsInitialized())
        {
            Debug.LogWarning("BuyProduct: the store is not ready or the product is unknown");
            return;
        }

        _storeController.InitiatePurchase(product.StoreKey);
    }

    /// <summary>
    /// The products are consumables, which the store does not restore; an unfinished purchase is
    /// handed back through ProcessPurchase when the store initializes.
    /// </summary>
    public void RestorePurchases()
    {
        Debug.Log("RestorePurchases: consumable products are not restored");
    }

    /// <summary>Nothing is restored (see RestorePurchases), so no restore button is shown.</summary>
    public bool IsRestorePurchasesRequired()
    {
        return false;
    }

    /// <summary>Sends the oldest pending purchase to the server, unless one is being checked.</summary>
    public void ValidateNext()
    {
        if (_validating != null || _iapController == null)
        {
            return;
        }

        IAPInternal.PendingPurchase purchase = _iapController.Internal.GetNextPending();
        if (purchase == null)
        {
            return;
        }

        JSONObject depositData = new JSONObject();
        depositData.AddField("txn", purchase.InternalTxnId);
        depositData.AddField("product", purchase.Product.Key);
        depositData.AddField("price", purchase.Product.PriceUSD);
        depositData.AddField("platform", GetPlatformName());
        depositData.AddField("method", GetPaymentMethodId());
        depositData.AddField("payload", purchase.Payload ?? string.Empty);

        _validating = purchase;
        GameServer.Instance.ValidatePurchase(depositData, result => OnPurchaseValidated(purchase, result));
    }

    private void OnPurchaseValidated(IAPInternal.PendingPurchase purchase, ValidationResult result)
    {
        _validating = null;

        switch (result)
        {
            case ValidationResult.Success:
            case ValidationResult.TestSuccess:
                bool test = result == ValidationResult.TestSuccess;
                _iapController.Internal.RemovePending(purchase);
                _storeController.ConfirmPendingPurchase(purchase.StoreProduct);
                _iapController.OnProductPurchased(purchase.Product,
                    new MetaData(purchase.StoreProduct.transactionID, purchase.Payload, test));
                TrackPurchase(purchase, test);
                ValidateNext();
                break;
            case ValidationResult.Failed:
                // The server rejected the receipt: the store's purchase is closed and nothing is
                // granted.
                Debug.LogWarning("Purchase rejected by the server: " + purchase.InternalTxnId);
                _iapController.Internal.RemovePending(purchase);
                _storeController.ConfirmPendingPurchase(purchase.StoreProduct);
                ValidateNext();
                break;
            default:
                // Not checked: the purchase stays pending until the next ValidateNext.
                Debug.LogWarning("Purchase not validated, will retry: " + purchase.InternalTxnId);
                break;
        }
    }

    private void TrackPurchase(IAPInternal.PendingPurchase purchase, bool test)
    {
        if (!AnalyticsController.HasInstance)
        {
            return;
        }

        CoinsReward coins = purchase.Product.RewardsList.GetCoinsReward();
        var parameters = new IAPParameters
        {
            usdPrice = purchase.Product.PriceUSD,
            coins = coins == null ? 0 : coins.GetAmount(),
            test = test
        };
        AnalyticsController.Instance.TrackIAP(purchase.StoreProduct, parameters);
    }

    #region IStoreListener

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _storeController = controller;

        foreach (IAPProduct product in _iapController.ProductsStorage.GetProducts())
        {
            Product storeProduct = controller.products.WithID(product.StoreKey);
            if (storeProduct != null && storeProduct.availableToPurchase)
            {
                product.SetStoreData(storeProduct.metadata.localizedPriceString, storeProduct.metadata.isoCurrencyCode);
            }
        }

        _iapController.OnPaymentSystemInitialized();
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogWarning("Store initialization failed: " + error);
    }

    /// <summary>
    /// The store has taken a payment: the purchase waits for the server's check and stays pending
    /// in the store until then.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Product storeProduct = e.purchasedProduct;
        IAPProduct product = _iapController.ProductsStorage.GetItemByStoreKey(storeProduct.definition.id);
        if (product == null)
        {
            Debug.LogWarning("ProcessPurchase: unknown product " + storeProduct.definition.id);
            return PurchaseProcessingResult.Complete;
        }

        _iapController.Internal.AddPending(new IAPInternal.PendingPurchase(product, storeProduct,
            GetInternalTxnId(storeProduct.transactionID), GetPayload(storeProduct.receipt)));
        ValidateNext();

        return PurchaseProcessingResult.Pending;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.LogWarning(string.Format("Purchase of {0} failed: {1}",
            product == null ? "?" : product.definition.id, reason));
    }

    #endregion
}
