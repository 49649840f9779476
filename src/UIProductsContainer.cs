/*
 * Fills the container with the available IAP products on the first UpdateContainer call only; the
 * flag makes every later call do nothing, so products that appear afterwards are not added.
 */
using UnityEngine;

public class UIProductsContainer : UIContainer<UIProduct, IAPProduct>
{
    private bool _initialized = false;
    protected override string GetKey(IAPProduct origin) => origin.Key;

    public void UpdateContainer()
    {
        if (!_initialized)
        {
            var products = MonoSingleton<IapController>.Instance.GetAvaliableProducts();
            foreach (var f in products)
            {
                Add(f);
            }

            _initialized = true;
        }
    }
}
