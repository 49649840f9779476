// Stand-in for Unity IAP's Product, ProductDefinition, ProductMetadata, ProductType and ProductCollection (UnityEngine.Purchasing, not served by any registry): the store's view of the products the game defined.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public ProductDefinition(string id, ProductType type)
            : this(id, id, type)
        {
        }

        public string id { get; private set; }

        public string storeSpecificId { get; private set; }

        public ProductType type { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as ProductDefinition;
            return other != null && id == other.id;
        }

        public override int GetHashCode()
        {
            return id == null ? 0 : id.GetHashCode();
        }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; private set; }

        public string localizedTitle { get; private set; }

        public string localizedDescription { get; private set; }

        public string isoCurrencyCode { get; private set; }

        public decimal localizedPrice { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }

        public ProductDefinition definition { get; private set; }

        public ProductMetadata metadata { get; internal set; }

        public bool availableToPurchase { get; internal set; }

        /// <summary>Set only by a completed purchase; null while the product is not owned.</summary>
        public string transactionID { get; internal set; }

        public string receipt { get; internal set; }

        public bool hasReceipt
        {
            get { return !string.IsNullOrEmpty(receipt); }
        }
    }

    /// <summary>
    /// Unlike Unity IAP's ProductCollection, this one has no set property and no lookup by
    /// store-specific id; products are found only by their id.
    /// </summary>
    public class ProductCollection
    {
        private readonly Product[] _all;
        private readonly Dictionary<string, Product> _byId = new Dictionary<string, Product>();

        internal ProductCollection(Product[] products)
        {
            _all = products;
            foreach (var product in products)
                _byId[product.definition.id] = product;
        }

        public Product[] all
        {
            get { return _all; }
        }

        /// <summary>The product with this id, or null.</summary>
        public Product WithID(string id)
        {
            Product product;
            // A null id gives null in this stub, while Unity IAP passes it straight to a
            // dictionary lookup, which throws.
            return id != null && _byId.TryGetValue(id, out product) ? product : null;
        }
    }
}
