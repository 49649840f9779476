/*
 * Sets up the game's in-app store when the singleton initializes by parsing the bundled product
 * JSON into products kept in ProductsStorage. On request it then adds special-offer products and
 * starts the payment system. Buy and restore requests go straight to PaymentSystem. When a
 * purchase completes, OnProductPurchased grants the rewards, records the history, refreshes the
 * offer notifications, notifies open windows and tracks analytics.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;

using Assets.Scripts.Core;
using SimpleJSON;

public class IapController : MonoSingleton<IapController>
{
    private SourceParameters _sourceParams;

    public static bool IsInit; // True if payment system initialized

    public IAPProductsStorage ProductsStorage { get; private set; }
    public IPaymentSystem PaymentSystem { get; private set; }
    public bool IsProductsInitialized { get; private set; }
    public IAPInternal Internal { get; private set; }

    /// <summary>
    /// A single event object is reused for every purchase notification, and its type is always
    /// ProductPurchased.
    /// </summary>
    private UIEventsArgs _cachedUIEventAtgs = new UIEventsArgs() { eventType = UIEventType.ProductPurchased };

    protected override void Init()
    {
        base.Init();
        Internal = new IAPInternal();
        // PaymentSystem must be assigned before ReadProductsData runs, because that method asks it
        // to build each product; swapping these lines would dereference a null property.
        PaymentSystem = new GoogleSStorePaymentSystem();
        ProductsStorage = new IAPProductsStorage();
        ReadProductsData();
    }

    public void SetSourceParams(SourceParameters sourceParams)
    {
        _sourceParams = sourceParams;
    }

    public SourceParameters GetSourceParams()
    {
        return _sourceParams;
    }

    public void InitializePaymentSystem()
    {
        // Offer products are added before the payment system starts, so they are already in
        // ProductsStorage when it initializes.
        ReadSpecialOffers();
        PaymentSystem.InitializePaymentSystem(this);
    }

    private void ReadProductsData()
    {
        TextAsset json = ResourceManager.GetProductData();

        JSONNode node = new JSONNode();
        node = JSON.Parse(json.text);
        // The flag is set once the JSON has parsed, before any product is added; each entry of the
        // ProductsData array becomes one product.
        IsProductsInitialized = true;

        for (int i = 0; i < node["ProductsData"].Count; i++)
        {
            JSONClass currentProductNode = node["ProductsData"][i].AsObject;
            IAPProduct currentProduct = PaymentSystem.CreateProductByStoreData(currentProductNode);
            ProductsStorage.AddProduct(currentProduct);
        }
    }

    private void ReadSpecialOffers()
    {
        IEnumerable<ISpecialOfferProduct> specOffers = GameController.Instance.SpecialOffers.GetSpecialOffersProducts();

        using (IEnumerator<ISpecialOfferProduct> e = specOffers.GetEnumerator())
        {
            while (e.MoveNext())
            {
                ISpecialOfferProduct item = e.Current;
                IAPProduct currentProduct = PaymentSystem.CreateProductBySpecialOffer(item);
                ProductsStorage.AddProduct(currentProduct);
            }
        }
    }

    public bool IsInitialized()
    {
        return PaymentSystem.IsInitialized();
    }

    public void BuyProductID(IAPProduct iapProduct)
    {
        PaymentSystem.BuyProduct(iapProduct);
    }

    public void RestorePurchases()
    {
        PaymentSystem.RestorePurchases();
    }

    public void OnPaymentSystemInitialized()
    {
        // The static flag is set only here, while IsInitialized asks PaymentSystem directly.
        IsInit = true;
        GameController.Instance.SpecialOffers.UpdateSpecialOfferNotificationOnDefaultLocation();
        GameServer.Instance.EnableAutoChecker(20);
    }

    public List<IAPProduct> GetAvaliableProducts()
    {
        return ProductsStorage.GetBankProducts();
    }


    public void OnProductPurchased(IAPProduct iapProduct, MetaData metaData)
    {
        // A null product is ignored, so no rewards, history or notifications are produced.
        if (iapProduct != null)
        {
            iapProduct.RewardsList.ReceiveAllRewards(true);

            Debug.Log(string.Format("{0} buy succes", iapProduct.Key));

            StorageController.Instance.IAPHistory.AddNewPurchase(iapProduct.HistoryKey, iapProduct.PriceUSD, iapProduct.OfferVersion);
            GameController.Instance.SpecialOffers.UpdateSpecialOfferNotificationOnDefaultLocation();
            UIMainController.Instance.NotifyActiveWindows(_cachedUIEventAtgs);

            // Analytics tracking is skipped when no AnalyticsController instance exists.
            if (AnalyticsController.HasInstance)
            {
                AnalyticsController.Instance.TrackCoinsEarned(iapProduct.RewardsList, iapProduct.HistoryKey, "IAP");
            }
        }
    }

    public void ShowThankForPurchaseWindow()
    {
		WebGLUtils.AppFocus();
        UIBaseWindow bankPopup = UIMainController.Instance.GetWindow("BankPopup");
        // The bank popup is closed only if it is currently open, before the thank-you window
        // opens.
        if (bankPopup.CurrentState == UIBaseWindow.WindowState.Open)
        {
            bankPopup.CloseWindow();
        }
        UIBaseWindow thanksNotification = UIMainController.Instance.GetWindow("ThankForPurchase");
        thanksNotification.OpenWindow();
        // The thank-you window closes itself after 15 seconds through a DOTween delayed call.
        DOVirtual.DelayedCall(15, () =>
        {
            thanksNotification.CloseWindow();
        });
    }
}
