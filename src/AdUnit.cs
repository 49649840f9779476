/*
 * Describes one rewarded-ad rule built either from server JSON or from local settings. It combines
 * player limits (days since the last purchase, money spent, days since registration) with a
 * per-location entry that has its own availability and reward. LocationFlags and _dict are filled
 * together, so a location bit is set exactly when that location has a dictionary entry.
 * AdsController asks each unit whether a location is available, and after a view it calls
 * ReceiveRewardOnLocation, which grants the reward, refreshes the coin display and reports
 * analytics.
 */
using SimpleJSON;
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Source.Core.Rewards.Rewards;

public class AdUnit
{
    /// <summary>
    /// Keyed by a single location value; the indexer lookups below throw KeyNotFoundException for
    /// locations the unit was not built with.
    /// </summary>
    private Dictionary<AdLocation, AdUnitLocation> _dict = new Dictionary<AdLocation, AdUnitLocation>();
   
    public string Id { get; private set; }

    public int DaysWithoutPurchaseMin { get; private set; }
    public int DaysWithoutPurchaseMax { get; private set; }

    public int WastedMoneyMin { get; private set; }
    public int WastedMoneyMax { get; private set; }

    public int LivesRequestsMin { get; private set; }
    public int LivesRequestsMax { get; private set; }

    public int MinRegistrationDays { get; private set; }
    public int MaxRegistrationDays { get; private set; }

    public AdLocation LocationFlags { get; private set; }

    /// <summary>
    /// This path reads no registration-day keys and no lostOneLive or journal sections, so those
    /// bounds stay 0 and those locations stay off.
    /// </summary>
    public static AdUnit CreateAdUnitByJSON(JSONNode json)
    {
        string id = json["id"];
        AdUnit unit = new AdUnit();
        unit.Id = id;

        unit.DaysWithoutPurchaseMin = json["dwpMin"].AsInt;
        unit.DaysWithoutPurchaseMax = json["dwpMax"].AsInt;

        unit.WastedMoneyMin = json["wastedMin"].AsInt;
        unit.WastedMoneyMax = json["wastedMax"].AsInt;

        unit.LivesRequestsMin = json["lrMin"].AsInt;
        unit.LivesRequestsMax = json["lrMax"].AsInt;

        if (json["always"] != null)
        {
            unit.LocationFlags |= AdLocation.Default;
            var ul = AdUnitLocation.CreateAdUnitLocatyionByJSON(AdLocation.Default, json["always"]);
            unit._dict.Add(AdLocation.Default, ul);
        }

        if (json["lives"] != null)
        {
            unit.LocationFlags |= AdLocation.NoLives;
            var ul = AdUnitLocation.CreateAdUnitLocatyionByJSON(AdLocation.NoLives, json["lives"]);
            // The lives location gets a fixed one-life refill as its reward.
            ul.SetReward(new OneLiveRefillReward(1));
            unit._dict.Add(AdLocation.NoLives, ul);
        }

        return unit;
    }

    /// <summary>
    /// Unlike the JSON path, this path reads registration-day bounds and can enable the LostOneLife
    /// and Journal locations.
    /// </summary>
    public static AdUnit CreateAdUnitByLocal(LocalAdUnit local)
    {
        AdUnit unit = new AdUnit();
        unit.Id = local.id;

        unit.DaysWithoutPurchaseMin = local.daysWithoutPurchaseMin;
        unit.DaysWithoutPurchaseMax = local.daysWithoutPurchaseMax;

        unit.WastedMoneyMin = local.wastedMoneyMin;
        unit.WastedMoneyMax = local.wastedMoneyMax;

        unit.LivesRequestsMin = local.livesRequestsMin;
        unit.LivesRequestsMax = local.livesRequestsMax;

        unit.MinRegistrationDays = local.minRegistrationDays;
        unit.MaxRegistrationDays = local.maxRegistrationDays;

        if (local.isAlwaysEnabled)
        {
            unit.LocationFlags |= AdLocation.Default;
            var ul = AdUnitLocation.CreateAdUnitByLocal(AdLocation.Default, local.always);
            unit._dict.Add(AdLocation.Default, ul);
        }

        if (local.isLivesEnabled)
        {
            unit.LocationFlags |= AdLocation.NoLives;
            var ul = AdUnitLocation.CreateAdUnitByLocal(AdLocation.NoLives, local.lives);
            unit._dict.Add(AdLocation.NoLives, ul);
        }

        if (local.isLostOneLiveEnabled)
        {
            unit.LocationFlags |= AdLocation.LostOneLife;
            var ul = AdUnitLocation.CreateAdUnitByLocal(AdLocation.LostOneLife, local.lostOneLive);
            unit._dict.Add(AdLocation.LostOneLife, ul);
        }

        if (local.isJournalEnabled)
        {
            unit.LocationFlags |= AdLocation.Journal;
            var ul = AdUnitLocation.CreateAdUnitByLocal(AdLocation.Journal, local.journal);
            unit._dict.Add(AdLocation.Journal, ul);
        }

        return unit;
    }

    public AdUnitLocation GetAdUnitLocation(AdLocation location)
    {
        return _dict[location];
    }

    public bool IsAvailable(AdLocation location)
    {
        return GetAvailabilityResult(location).type == AdAvailabilityType.Available;
    }

    public bool IsWaiting(AdLocation location)
    {
        return GetAvailabilityResult(location).type == AdAvailabilityType.Waiting;
    }

    /// <summary>
    /// The checks run in order and stop at the first failure: location not configured, then
    /// purchase gap, money spent and registration age. Only when all of them pass does the location
    /// entry decide, and it is the only source of a Waiting result.
    /// </summary>
    public AdAvailabilityResult GetAvailabilityResult(AdLocation location)
    {
        if ((LocationFlags & location) == 0)
        {
            return new AdAvailabilityResult { type = AdAvailabilityType.NotAvailable };
        }

        bool isDaysWithoutPurchaseOk = CheckDaysWithoutPurchase();
        if (isDaysWithoutPurchaseOk == false)
            return new AdAvailabilityResult { type = AdAvailabilityType.NotAvailable };

        bool isWastedMoneyOk = CheckWastedMoney();
        if (isWastedMoneyOk == false)
            return new AdAvailabilityResult { type = AdAvailabilityType.NotAvailable };

        bool isRegistrationDaysOk = CheckRegistrationDays();
        if (isRegistrationDaysOk == false)
            return new AdAvailabilityResult { type = AdAvailabilityType.NotAvailable };

        return _dict[location].GetAvailabilityResult();
    }

    /// <summary>
    /// Reads the Default location's reward, so the unit needs a Default entry; a reward that is not
    /// a coin reward yields 0.
    /// </summary>
    public int GetCoinsAmount()
    {
        var cr = _dict[AdLocation.Default].Reward as CoinsReward;
        if (cr == null)
            return 0;
        return cr.GetAmount();
    }

    public void ReceiveRewardOnLocation(AdLocation location)
    {
        AdUnitLocation al = _dict[location];
        ReceiveReward(location, al.Reward);
    }

    private void ReceiveReward(AdLocation location, BaseReward br)
    {
        // The reward is granted with both flags false before any UI or analytics update.
        br.ReceiveReward(false, false);

        if (br is CoinsReward)
        {
            // NewValue is the current balance minus this reward's amount: a balance of 150 and a
            // 50-coin reward send 100.
            int coins = MonoSingleton<GameController>.Instance.GetCoins() - br.GetAmount();
            UIMainController.Instance.NotifyActiveWindows(new UIEventsValueChangedArgs
            {
                eventType = UIEventType.CoinsUpdated,
                NewValue = coins
            });
        }

        if(MonoSingleton<AnalyticsController>.HasInstance)
            MonoSingleton<AnalyticsController>.Instance.TrackCoinsEarned(br, location.ToString(), "Ads");
    }

    /// <summary>
    /// A bound of 0 or less disables that side. With min 3 and max 10, 2 days fails, 3 and 10 pass,
    /// and 11 fails.
    /// </summary>
    private bool CheckDaysWithoutPurchase()
    {
        var dayWithoutPurchase = MonoSingleton<StorageController>.Instance.IAPHistory.GetDaysWithoutPurchase();
        if (DaysWithoutPurchaseMin > 0 && dayWithoutPurchase < DaysWithoutPurchaseMin)
        {
            return false;
        }

        if (DaysWithoutPurchaseMax > 0 && dayWithoutPurchase > DaysWithoutPurchaseMax)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Spending uses the ceiling value, and the upper bound is exclusive here, unlike the days
    /// check. With min 5 and max 20, 4 fails, 5 and 19 pass, and 20 fails.
    /// </summary>
    private bool CheckWastedMoney()
    {
        if (WastedMoneyMin > 0 && MonoSingleton<StorageController>.Instance.IAPHistory.GetTotalMoneySpentCeil() < WastedMoneyMin)
        {
            return false;
        }

        if (WastedMoneyMax > 0 && MonoSingleton<StorageController>.Instance.IAPHistory.GetTotalMoneySpentCeil() >= WastedMoneyMax)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The minimum is always applied, so the default of 0 rejects only negative day counts; a
    /// maximum of 0 means no upper limit.
    /// </summary>
    private bool CheckRegistrationDays()
    {
        var daysFromRegistration = MonoSingleton<StorageController>.Instance.IAPHistory.GetDaysFromRegistration();

        if (daysFromRegistration < MinRegistrationDays)
        {
            return false;
        }

        if (MaxRegistrationDays > 0 && daysFromRegistration > MaxRegistrationDays)
        {
            return false;
        }

        return true;
    }
}
