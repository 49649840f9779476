/*
 * Keeps the player's purchase and offer-view history. Purchases are counted per product, together
 * with money totals, first-launch time and per-level deposit counters. Dictionaries keyed by
 * product key and offer id hold the live data. OnSerialize copies them into list properties for
 * the serializer, and OnDeserialize rebuilds the dictionaries from those lists. AddNewPurchase is
 * the full purchase path: it records the purchase, updates totals, saves, refreshes ads, sends
 * analytics and bumps the counters since the last level start. Offer views and offer purchases
 * compare stored offer versions, so a newer version of an offer counts as new.
 */
using GameDevWare.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;
using UnityEngine;

[TypeSerializer(typeof(IAPHistoryItemSerializer))]
public class IAPHistoryItem
{
    public IAPHistoryItem()
    {
    }

    public IAPHistoryItem(string key, int count, int lasttime, int offerVersion)
    {
        ProductKey = key;
        PurchaseCount = count;
        LastPurchaseUnixTime = lasttime;
        OfferVersion = offerVersion;
    }

    [ExtendedDataMember("key", DataMemberSerializationOptions.Required)]
    public string ProductKey { get; private set; }

    [ExtendedDataMember("count", DataMemberSerializationOptions.Required)]
    public int PurchaseCount { get; private set; }

    [ExtendedDataMember("lasttime", DataMemberSerializationOptions.Required)]
    public int LastPurchaseUnixTime { get; private set; }

    [ExtendedDataMember("ov", DataMemberSerializationOptions.Required)]
    public int OfferVersion { get; private set; }

    /// <summary>
    /// Counts add up, while time and offer version keep the larger value; e.g. count 2, time 1000,
    /// version 3 plus AddPurchase(1, 900, 4) gives 3, 1000, 4.
    /// </summary>
    public void AddPurchase(int count, int lastTime, int offerVersion)
    {
        PurchaseCount += count;
        LastPurchaseUnixTime = Mathf.Max(lastTime, LastPurchaseUnixTime);
        OfferVersion = Mathf.Max(OfferVersion, offerVersion);
    }
}

[TypeSerializer(typeof(IAPHistoryViewedOfferSerializer))]
public class IAPHistoryViewedOffer
{
    public IAPHistoryViewedOffer() { }

    public IAPHistoryViewedOffer(string id, int offerVersion)
    {
        Id = id;
        OfferVersion = offerVersion;
    }

    [ExtendedDataMember("id", DataMemberSerializationOptions.Required)]
    public string Id { get; private set; }

    [ExtendedDataMember("ov", DataMemberSerializationOptions.Required)]
    public int OfferVersion { get; set; }
}

[TypeSerializer(typeof(IAPHistorySerializer))]
public class IAPHistory
{
    private readonly Dictionary<string, IAPHistoryItem> _items = new Dictionary<string, IAPHistoryItem>();
    private readonly Dictionary<string, IAPHistoryViewedOffer> _viewedOffers = new Dictionary<string, IAPHistoryViewedOffer>();
    /// <summary>
    /// Defaults to the time of construction, so a new history starts counting days from creation.
    /// </summary>
    private int _firstLaunchUnixTime;

    public IAPHistory()
    {
        this._firstLaunchUnixTime = DateTimeUtils.GetCurrentTime();
    }

    /// <summary>
    /// These lists exist only for serialization, and the dictionaries are the live data.
    /// </summary>
    [ExtendedDataMember("items", DataMemberSerializationOptions.Required)]
    private List<IAPHistoryItem> ItemsSerializationContainer { get; set; }

    [ExtendedDataMember("viewedOffers", DataMemberSerializationOptions.Required)]
    private List<IAPHistoryViewedOffer> ViewedOffersSerializationContainer { get; set; }

    [ExtendedDataMember("moneyspent", DataMemberSerializationOptions.Required)]
    public float TotalMoneySpent { get; set; }

    [ExtendedDataMember("lastvalue", DataMemberSerializationOptions.Required)]
    public float LastDepositValue { get; set; }

    [ExtendedDataMember("maxvalue", DataMemberSerializationOptions.Required)]
    public float MaxDepositValue { get; set; }

    [ExtendedDataMember("bankfueshowed", DataMemberSerializationOptions.Required)]
    public bool IsBankFUEShowed { get; set; }

    /// <summary>
    /// Not serialized, and rebuilt by Recalculate from the item times.
    /// </summary>
    public int LastPurchaseUnixTime { get; private set; }

    #region Status before level start

    /// <summary>
    /// These accumulate in AddNewPurchase until ClearBeforeLevels resets them.
    /// </summary>
    public int DepositsBeforeLevel { get; private set; }

    public bool NewDepositBeforeLevel { get; private set; }

    public float GrossBeforeLevel { get; private set; }

    #endregion

    [ExtendedDataMember("firstlaunchtime", DataMemberSerializationOptions.Required)]
    public int FirstLaunchUnixTime {
        get { return _firstLaunchUnixTime; }
        set
        {
            // Non-positive values are ignored, so a loaded zero keeps the construction time.
            if (value > 0)
            {
                _firstLaunchUnixTime = value;
            }
        }
    }

    #region Функции не влияет на основная функционал

    public void WritePurchase(string productKey, int count, int lastTime, int offerVersion)
    {
        IAPHistoryItem item;
        // The first purchase of a key creates the item, and later ones merge into it through
        // AddPurchase.
        if (_items.TryGetValue(productKey, out item))
        {
            item.AddPurchase(count, lastTime, offerVersion);
        }
        else
        {
            _items.Add(productKey, new IAPHistoryItem(productKey, count, lastTime, offerVersion));
        }
    }

    #endregion

    public void AddNewPurchase(string productKey, float moneySpent, int offerVersion)
    {
        // Keeps the previous total for the analytics change event.
        var ts = TotalMoneySpent;
        this.WritePurchase(productKey, 1, DateTimeUtils.GetCurrentTime(), offerVersion);
        this.TotalMoneySpent += moneySpent;
        this.LastDepositValue = moneySpent;
        this.MaxDepositValue = Mathf.Max(this.MaxDepositValue, moneySpent);
        // Runs before saving so LastPurchaseUnixTime already includes this purchase.
        this.Recalculate();
        StorageController.Instance.SaveAll(false);
        if (GameController.Instance.Ads != null)
        {
            GameController.Instance.Ads.UpdateAds();
        }

        // The count includes this purchase, so 1 means it is the first deposit ever. In that case
        // both analytics calls below run.
        int depCount = GetTotalDepositsCount();

        if (AnalyticsController.HasInstance)
        {
            AnalyticsController.Instance.TrackTotalMoneySpentChanged(ts, TotalMoneySpent);
            if (depCount == 1)
            {
                AnalyticsController.Instance.TrackBecomeDepositor();
            }
            if (depCount > 0)
            {
                AnalyticsController.Instance.TrackBecomeDepositor(depCount);
            }
        }

        DepositsBeforeLevel += 1;
        // With or-assignment the flag stays true until ClearBeforeLevels resets it.
        NewDepositBeforeLevel |= depCount == 1;
        GrossBeforeLevel += moneySpent;

    }

    #region Работа с зарание просмотренными (закрытыми, показанными) оферами

    /// <summary>
    /// Добавить оффер, что был просмотрен со статусом "показан"
    /// </summary>
    public void AddOfferView(SpecialOffer offer)
    {
        AddOfferView(offer.Id, offer.OfferVersion);
    }

    /// <summary>
    /// Добавить оффер, что был просмотрен со статусом "показан"
    /// </summary>
    public void AddOfferView(string offerId, int offerVersion)
    {
        if (!_viewedOffers.ContainsKey(offerId))
        {
            _viewedOffers.Add(offerId, new IAPHistoryViewedOffer(offerId, offerVersion));
        }
        else
        {
            // The stored version is only raised, never lowered.
            _viewedOffers[offerId].OfferVersion = Mathf.Max(_viewedOffers[offerId].OfferVersion, offerVersion);
        }
    }

    /// <summary>
    /// Проверка на наличие оффера в истории его просмотра
    /// </summary>
    public bool IsOfferViewed(SpecialOffer offer)
    {
        return IsOfferViewed(offer.Id, offer.OfferVersion);
    }

    /// <summary>
    /// Проверка на наличие оффера в истории его просмотра
    /// </summary>
    public bool IsOfferViewed(string offerId, int offerVersion)
    {
        // Viewed only if the stored version is not lower; e.g. stored 3 and asked for 4 gives
        // false.
        return _viewedOffers.ContainsKey(offerId) && !(_viewedOffers[offerId].OfferVersion < offerVersion);
    }

    #endregion

    #region Работа с покупками

    /// <summary>
    /// Проверяет куплен ли продукт
    /// </summary>
    public bool IsProductPurchased(IAPProduct product)
    {
        if (product == null)
        {
            return false;
        }

        IAPHistoryItem item;
        if (_items.TryGetValue(product.HistoryKey, out item))
        {
            // Non-offer products count as bought whenever an item exists, while offer products
            // also need a stored version at least equal to the product's.
            return
                product.Type != IAPProductType.SpecialOfferProduct ||
                !(item.OfferVersion < product.OfferVersion);
        }

        return false;
    }

    #endregion

    #region Функции не влияет на основная функционал

    public IEnumerable<IAPHistoryViewedOffer> GetViewedOffers()
    {
        return _viewedOffers.Values;
    }

    public IEnumerable<IAPHistoryItem> GetItems()
    {
        return _items.Values;
    }

    public int GetDaysFromRegistration()
    {
        var currentTime = DateTimeUtils.GetCurrentTime();
        var diff = currentTime - FirstLaunchUnixTime;
        if (diff > 0)
        {
            // diff is in seconds, e.g. 200000 seconds is 2 whole days.
            TimeSpan t = new TimeSpan(0, 0, diff);
            return t.Days;
        }

        return 0;
    }

    public int GetDaysWithoutPurchase()
    {
        var currentTime = DateTimeUtils.GetCurrentTime();
        // Counts from the later of the last purchase and the first launch. With no purchases,
        // LastPurchaseUnixTime stays 0, so the first launch is used.
        var diff = currentTime - Mathf.Max(LastPurchaseUnixTime, FirstLaunchUnixTime);
        if (diff > 0)
        {
            TimeSpan t = new TimeSpan(0, 0, diff);
            return t.Days;
        }

        return 0;
    }

    /// <summary>
    /// True once any product has a recorded purchase.
    /// </summary>
    public bool IsDepositor()
    {
        return _items.Count > 0;
    }

    #endregion

    #region  Методы использует классы из модуля аналитики

    public void Recalculate()
    {
        // With no items, the value is left unchanged.
        if (_items.Count > 0)
        {
            LastPurchaseUnixTime = _items.Max(x => x.Value.LastPurchaseUnixTime);
        }
    }

    public int GetTotalMoneySpentCeil()
    {
        return Mathf.CeilToInt(TotalMoneySpent);
    }

    public int GetTotalDepositsCount()
    {
        // Sums purchase counts across products, so repeat buys of one product all count.
        return _items.Count <= 0
            ? 0
            : _items.Values.Sum(x => x.PurchaseCount);
    }

    public void ClearBeforeLevels()
    {
        DepositsBeforeLevel = 0;
        NewDepositBeforeLevel = false;
        GrossBeforeLevel = 0f;
    }

    #endregion

    #region Callbacks

    public void OnDeserialize()
    {
        if (ViewedOffersSerializationContainer != null)
        {
            // Drops null entries first, since each entry's Id is used as a dictionary key.
            // Dictionary.Add throws if two entries share an id.
            ViewedOffersSerializationContainer.RemoveAll(x => x == null);
            foreach (var o in ViewedOffersSerializationContainer)
            {
                _viewedOffers.Add(o.Id, o);
            }
        }


        if (ItemsSerializationContainer != null)
        {
            foreach (var item in ItemsSerializationContainer)
            {
                _items.Add(item.ProductKey, item);
            }
        }

        // Restores LastPurchaseUnixTime, which is not stored.
        Recalculate();
    }

    public void OnSerialize()
    {
        if (ViewedOffersSerializationContainer == null)
        {
            ViewedOffersSerializationContainer = new List<IAPHistoryViewedOffer>();
        }

        // Clearing first stops repeated saves from appending duplicate entries.
        ViewedOffersSerializationContainer.Clear();
        ViewedOffersSerializationContainer.AddRange(_viewedOffers.Values);

        if (ItemsSerializationContainer == null)
        {
            ItemsSerializationContainer = new List<IAPHistoryItem>();
        }

        ItemsSerializationContainer.Clear();
        ItemsSerializationContainer.AddRange(_items.Values);
    }
    #endregion
}
