using System.Collections.Generic;
using UnityEngine.Purchasing;

/// <summary>
/// Purchases the store has taken but the game server has not yet confirmed, oldest first. Nothing
/// is granted for a purchase while it waits here: the payment system grants it only once the
/// server has validated its receipt.
/// </summary>
public class IAPInternal
{
    /// <summary>One purchase waiting for the server's check.</summary>
    public class PendingPurchase
    {
        public PendingPurchase(IAPProduct product, Product storeProduct, string internalTxnId, string payload)
        {
            Product = product;
            StoreProduct = storeProduct;
            InternalTxnId = internalTxnId;
            Payload = payload;
        }

        public IAPProduct Product { get; private set; }
        public Product StoreProduct { get; private set; }
        public string InternalTxnId { get; private set; }
        public string Payload { get; private set; }
    }

    private readonly List<PendingPurchase> _pending = new List<PendingPurchase>();

    public int PendingCount
    {
        get { return _pending.Count; }
    }

    /// <summary>A purchase already waiting under the same transaction id is not added twice.</summary>
    public void AddPending(PendingPurchase purchase)
    {
        if (_pending.Exists(x => x.InternalTxnId == purchase.InternalTxnId))
        {
            return;
        }

        _pending.Add(purchase);
    }

    /// <summary>The oldest waiting purchase, or null.</summary>
    public PendingPurchase GetNextPending()
    {
        return _pending.Count > 0 ? _pending[0] : null;
    }

    public void RemovePending(PendingPurchase purchase)
    {
        _pending.Remove(purchase);
    }
}
