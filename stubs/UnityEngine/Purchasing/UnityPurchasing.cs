// Stand-in for Unity IAP's UnityPurchasing and its store controller (UnityEngine.Purchasing, not served by any registry): a billing service that answers unpaid. Initialization lists the defined products with no price and none owned; every purchase fails.
using System.Linq;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        /// <summary>Answers the listener at once: OnInitialized with the builder's products, or OnInitializeFailed when there are none.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = builder.products
                .Select(definition => new Product(definition, new ProductMetadata("", "", "", "", 0m)) { availableToPurchase = true })
                .ToArray();
            if (products.Length == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            listener.OnInitialized(new UnpaidStoreController(listener, new ProductCollection(products)), new NoExtensions());
        }

        private sealed class UnpaidStoreController : IStoreController
        {
            private readonly IStoreListener _listener;

            public UnpaidStoreController(IStoreListener listener, ProductCollection products)
            {
                _listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            /// <summary>No payment can be taken: ends in OnPurchaseFailed.</summary>
            public void InitiatePurchase(Product product)
            {
                bool known = product != null && products.WithID(product.definition.id) != null;
                _listener.OnPurchaseFailed(product,
                    known ? PurchaseFailureReason.PurchasingUnavailable : PurchaseFailureReason.ProductUnavailable);
            }

            public void InitiatePurchase(string productId)
            {
                var product = products.WithID(productId);
                if (product == null)
                    product = new Product(new ProductDefinition(productId, ProductType.Consumable), new ProductMetadata("", "", "", "", 0m));
                InitiatePurchase(product);
            }

            /// <summary>No purchase is ever pending.</summary>
            public void ConfirmPendingPurchase(Product product)
            {
            }
        }

        /// <summary>No store-specific extensions exist here.</summary>
        private sealed class NoExtensions : IExtensionProvider
        {
            public T GetExtension<T>() where T : IStoreExtension
            {
                return default(T);
            }
        }
    }
}
