using System;
using System.Collections.Generic;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Payment system of the Facebook canvas. Buying opens Facebook's payment dialog and grants
/// nothing by itself: the game server reports the payments Facebook completed in its check data,
/// and only those are granted, each once. The ids of granted payments are kept in PaymentIds,
/// which the save sent to the server carries back so the server knows they were delivered.
/// </summary>
public class FBPaymentSystem : IPaymentSystem
{
    private IapController _iapController;
    private bool _isInitialized;

    public List<string> PaymentIds { get; private set; }

    public FBPaymentSystem()
    {
        PaymentIds = new List<string>();
    }

    public IAPProduct CreateProductByStoreData(JSONClass productData)
    {
        return IAPProduct.CreateByStoreData(productData);
    }

    public IAPProduct CreateProductBySpecialOffer(ISpecialOfferProduct specialOffer)
    {
        return IAPProduct.CreateBySpecialOffer(specialOffer);
    }

    /// <summary>Facebook prices the products in US dollars; there is no store to ask.</summary>
    public void InitializePaymentSystem(IapController iapController)
    {
        _iapController = iapController;

        foreach (IAPProduct product in iapController.ProductsStorage.GetProducts())
        {
            product.SetStoreData(null, "USD");
        }

        _isInitialized = true;
        iapController.OnPaymentSystemInitialized();
    }

    public bool IsInitialized()
    {
        return _isInitialized;
    }

    public void BuyProduct(IAPProduct product)
    {
        if (product == null || !_isInitialized)
        {
            Debug.LogWarning("BuyProduct: the payment system is not ready or the product is unknown");
            return;
        }

        string url = ConstantsNetwork.GetBaseURL() + "opengraph/" + product.Key + ".html";
        FB.Canvas.Pay(url, "purchaseitem", 1, null, null, null, null, null, result =>
        {
            if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
            {
                Debug.LogWarning("Facebook payment not made: " + (result.Cancelled ? "cancelled" : result.Error));
            }
        });
    }

    /// <summary>Payments are delivered from the server's check data; there is nothing to restore.</summary>
    public void RestorePurchases()
    {
    }

    /// <summary>There is nothing to restore, so no restore button is shown.</summary>
    public bool IsRestorePurchasesRequired()
    {
        return false;
    }

    /// <summary>
    /// Grants each completed payment the server reports that has not been granted yet.
    /// </summary>
    public void CheckPaymentsOnServer(List<FBPaymentDTO> payments)
    {
        if (payments == null || _iapController == null)
        {
            return;
        }

        foreach (FBPaymentDTO payment in payments)
        {
            if (payment == null || string.IsNullOrEmpty(payment.id) || PaymentIds.Contains(payment.id))
            {
                continue;
            }

            if (GetStatus(payment.status) != FBPaymentStatus.Completed)
            {
                continue;
            }

            PaymentIds.Add(payment.id);
            bool test = payment.test != 0;

            if (payment.items == null)
            {
                continue;
            }

            foreach (FBPaymentItemDTO item in payment.items)
            {
                IAPProduct product = _iapController.ProductsStorage.GetItemByProductKey(item.product);
                if (product == null)
                {
                    Debug.LogWarning("Facebook payment for an unknown product: " + item.product);
                    continue;
                }

                for (int i = 0; i < Math.Max(1, item.quantity); i++)
                {
                    _iapController.OnProductPurchased(product, new MetaData(payment.id, null, test));
                }

                if (AnalyticsController.HasInstance)
                {
                    CoinsReward coins = product.RewardsList.GetCoinsReward();
                    AnalyticsController.Instance.TrackFBPurchase(product.Key, payment.id, product.PriceUSD, test,
                        coins == null ? 0 : coins.GetAmount());
                }
            }
        }
    }

    private static FBPaymentStatus GetStatus(string status)
    {
        FBPaymentStatus result;
        return Enum.TryParse(status, true, out result) ? result : FBPaymentStatus.Failed;
    }
}
