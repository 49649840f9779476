using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The store's products, in the order they were added, found by the game's key or the store's id.
/// A product added under a key already held replaces the earlier one.
/// </summary>
public class IAPProductsStorage
{
    private readonly List<IAPProduct> _products = new List<IAPProduct>();

    public void AddProduct(IAPProduct product)
    {
        if (product == null)
        {
            return;
        }

        int index = _products.FindIndex(x => x.Key == product.Key);
        if (index >= 0)
        {
            _products[index] = product;
        }
        else
        {
            _products.Add(product);
        }
    }

    /// <summary>Null when no product has this key.</summary>
    public IAPProduct GetItemByProductKey(string productKey)
    {
        return _products.FirstOrDefault(x => x.Key == productKey);
    }

    /// <summary>Null when no product has this store id.</summary>
    public IAPProduct GetItemByStoreKey(string storeKey)
    {
        return _products.FirstOrDefault(x => x.StoreKey == storeKey);
    }

    public IEnumerable<IAPProduct> GetProducts()
    {
        return _products;
    }

    /// <summary>The coin packs listed in the bank.</summary>
    public List<IAPProduct> GetBankProducts()
    {
        return _products.Where(x => x.Type == IAPProductType.BankProduct).ToList();
    }
}
