// Stand-in for Unity IAP's UnityPurchasing and its store controller (UnityEngine.Purchasing, not served by any registry): a billing service that answers unpaid. Initialization lists the defined products with no price and none owned; every purchase fails.
// A test alone may set it to paid (Paid, internal to the tests): the store then takes each payment and hands the purchase on with a Google Play receipt.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        internal static bool Paid;
        private static readonly HashSet<string> s_PaidOrders = new HashSet<string>();

        /// <summary>Whether the store took the payment of this order: what the game's server asks the store.</summary>
        internal static bool IsPaidOrder(string orderId)
        {
            lock (s_PaidOrders)
                return orderId != null && s_PaidOrders.Contains(orderId);
        }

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

            /// <summary>Unpaid, no payment can be taken: ends in OnPurchaseFailed.</summary>
            public void InitiatePurchase(Product product)
            {
                bool known = product != null && products.WithID(product.definition.id) != null;
                if (!Paid || !known)
                {
                    _listener.OnPurchaseFailed(product,
                        known ? PurchaseFailureReason.PurchasingUnavailable : PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                string order = "GPA." + Guid.NewGuid().ToString("N");
                lock (s_PaidOrders)
                    s_PaidOrders.Add(order);
                string purchase = new JObject { ["orderId"] = order, ["productId"] = product.definition.id }.ToString(Formatting.None);
                product.transactionID = order;
                product.receipt = new JObject
                {
                    ["Store"] = "GooglePlay",
                    ["TransactionID"] = order,
                    ["Payload"] = new JObject { ["json"] = purchase, ["signature"] = "" }.ToString(Formatting.None)
                }.ToString(Formatting.None);
                _listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            public void InitiatePurchase(string productId)
            {
                var product = products.WithID(productId);
                if (product == null)
                    product = new Product(new ProductDefinition(productId, ProductType.Consumable), new ProductMetadata("", "", "", "", 0m));
                InitiatePurchase(product);
            }

            /// <summary>A taken payment needs nothing more from the store.</summary>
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
