/*
 * Routes gameplay, economy, social, ad, purchase and device events from across the game to several
 * analytics back ends: the DevToDev system, a game-server tracker, an A/B analytics component,
 * AppsFlyer, Facebook app events and WebGL Google Analytics. Start decides once whether analytics
 * is enabled, and most Track methods return early through AnalyticsIsDisabled when it is not.
 * Several methods write to saved storage (highest reached level, shop-open level,
 * all-friends-invited flag) so that some events fire only when a stored high-water mark or flag
 * changes. Composite methods such as TrackUseTurnsRefill or TrackBuyPowerUp fan one game action
 * out into several lower-level Track calls, each of which applies the enabled check on its own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;

public class AnalyticsController : MonoSingleton<AnalyticsController>
{
    /// <summary>
    /// Push-notification platform codes with explicit values 1 and 2, so changing the numbers
    /// changes any value derived from them.
    /// </summary>
    public enum PnType
    {
        GCM = 1,
        IPHONE = 2,
    }

    /// <summary>
    /// Created at field initialisation, so both trackers exist before Start runs; the game-server
    /// tracker is called by some methods without the enabled check.
    /// </summary>
    private WebglGoogleAnalytics _webglGA = new WebglGoogleAnalytics();
    private GameServerTracker _gsTracker = new GameServerTracker();

    /// <summary>
    /// Assigned in the inspector rather than in code; used for level-end, payment and group-init
    /// reports, so a missing reference fails only when those paths run.
    /// </summary>
    [SerializeField]
    private ABAnalytics _abAnalytics;

    /// <summary>
    /// Filled by GetComponent in Start, so it stays null until Start has run or if no such
    /// component sits on the same GameObject.
    /// </summary>
    private AppsFlyerAnalytics _appsFlyerAnalytics;
    public AppsFlyerAnalytics AppsFlyerAnalytics
    {
        get { return _appsFlyerAnalytics; }
    }

    /// <summary>
    /// Set only in Start and never cleared, so the enabled state is fixed for the object's
    /// lifetime.
    /// </summary>
    private bool _isAnalyticsEnabled = false;
    /// <summary>
    /// Becomes true once in OnAccountCreate and gates the Facebook-connect report.
    /// </summary>
    private bool _isAccountCreated = false;

    void Start()
    {
        // Keeps this singleton and its event subscriptions alive across scene loads.
        DontDestroyOnLoad(gameObject);
        var analyticsSettings = ResourceManager.GetAnalyticsSettings().GetPlatformSettingsForCurrentPlatform();
        // Without platform settings analytics stays disabled and the Facebook login and logout
        // handlers are never attached.
        if (analyticsSettings != null)
        {
            // Analytics counts as enabled only if a DevToDev instance already exists when Start
            // runs; a later instance does not switch it on.
            if (MonoSingleton<DevToDevSystem>.HasInstance)
            {
                _isAnalyticsEnabled = true;
            }
            else
            {
                Debug.LogError("DevToDev Analytics not working!");
            }

            SocialController.Instance.FriendsPlatform.OnFbLogin += TrackFacebookConnect;
            SocialController.Instance.FriendsPlatform.OnFbLogout += TrackFacebookDisconnect;
        }

        // Fetched outside the settings check, so AppsFlyer is looked up on every platform.
        _appsFlyerAnalytics = GetComponent<AppsFlyerAnalytics>();
    }


    public void TrackGameStarted()
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.GameStarted();
    }

    public void TrackGameLoaded()
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.GameLoaded();
    }

    public void TrackSynchronizationDisplayed(bool mismatch)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.SynchronizationDisplayed(mismatch);
    }

    /// <summary>
    /// Forwards the mismatch flag with the save data from before and after synchronisation, leaving
    /// the comparison to DevToDev.
    /// </summary>
    public void TrackSynchromizationResult(bool mismatch, SavesMainData prevSavesData, SavesMainData currentSavesData)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.SynchronizationResult(mismatch, prevSavesData, currentSavesData);
    }

    /// <summary>
    /// Level and coin balance are read from GameController at the moment of the call, so calling
    /// this before or after the balance changes alters the reported balance.
    /// </summary>
    public void TrackCoinsSpent(int coins, string sourceId, string category)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.SpentCoins(new CoinsTxnData() {
            sourceId = sourceId, category = category, amount = coins, level = GameController.Instance.GetMatch3Level(),
            coinsBalance = GameController.Instance.GetCoins()
        });
    }

    public void TrackCoinsEarned(int coins, string sourceId, string category)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.EarnCoins(new CoinsTxnData() {
            sourceId = sourceId, category = category, amount = coins, level = GameController.Instance.GetMatch3Level(),
            coinsBalance = GameController.Instance.GetCoins()
        });
    }

    /// <summary>
    /// Skips rewards with zero or negative coins; for example a reward list yielding 0 coins sends
    /// nothing, while one yielding 50 sends a coins-earned event of 50.
    /// </summary>
    public void TrackCoinsEarned(RewardsList rl, string sourceId, string category)
    {
        var coins = rl.GetReceivedCoinsValue();
        if (coins > 0)
            TrackCoinsEarned(coins, sourceId, category);
    }

    public void TrackCoinsEarned(BaseReward br, string sourceId, string category)
    {
        var coins = br.GetReceivedCoinsValue();
        if (coins > 0)
            TrackCoinsEarned(coins, sourceId, category);
    }

    /// <summary>
    /// Runs without the enabled check: DevToDev is initialised here only when the settings flag
    /// enabledDevToDevAnalytics is set, and the account-entered and WebGL events are sent
    /// afterwards regardless.
    /// </summary>
    public void TrackGameEnter()
    {
        var analyticsSettingsByPlatform = ResourceManager.GetAnalyticsSettings().GetPlatformSettingsForCurrentPlatform();
        if (analyticsSettingsByPlatform != null && analyticsSettingsByPlatform.enabledDevToDevAnalytics)
            MonoSingleton<DevToDevSystem>.Instance.Initialize(GameServer.Instance.GetActualId, analyticsSettingsByPlatform);

        // When logged into Facebook the current access token's user id is sent; otherwise the
        // account is reported as not social with a null id.
        if (Facebook.Unity.FB.IsLoggedIn)
            MonoSingleton<DevToDevSystem>.Instance.AccountEntered(true, Facebook.Unity.AccessToken.CurrentAccessToken.UserId);
        else
            MonoSingleton<DevToDevSystem>.Instance.AccountEntered(false, null);

        _webglGA.TrackEvent("Game", "Play");
    }

    /// <summary>
    /// SetUserId and SetLevel pass straight to DevToDev without checking whether analytics is
    /// enabled.
    /// </summary>
    public void SetUserId(string userId)
    {
        MonoSingleton<DevToDevSystem>.Instance.SetUserId(userId);
    }

    public void SetLevel(int level)
    {
        MonoSingleton<DevToDevSystem>.Instance.SetLevel(level);
    }

    public void UpdateUserInfo()
    {
    }

    public void SendPrevDayEvents(DateTime dt)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.SendPrevDayEvents(dt);
    }

    public void SendTutorialSequence(int step)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.TutorialSequence(step);
    }

    public void SendMatch3FUE(string fueKey, int index, bool isDone)
    {
        if (AnalyticsIsDisabled())
            return;

        // The current match-3 level is attached so the tutorial step can be tied to the level
        // where it appeared.
        MonoSingleton<DevToDevSystem>.Instance.Match3FUE(GameController.Instance.GetMatch3Level(), fueKey, index, isDone);
    }

    public void SendMoveAfterMatch3FUE(string fueKey)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.MoveAfterMatch3FUE(GameController.Instance.GetMatch3Level(), fueKey);
    }

    public void SendDailyBonusReceived(int day)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.DailyBonusReceived(day);
    }

    /// <summary>
    /// Only normal play and the daily challenge mode are reported; other sequence modes are ignored
    /// entirely.
    /// </summary>
    public void TrackLevelStart(int levelId, LevelStartAnalyticsData data, ABLevelData abData)
    {
        if (AnalyticsIsDisabled())
            return;

        if (data.sequenceMode == Match3Engine.LevelSequenceMod.None || data.sequenceMode == Match3Engine.LevelSequenceMod.DailyChallangeMode)
        {
            MonoSingleton<DevToDevSystem>.Instance.PlayLevel(levelId, data, abData);

            // For non-challenge levels the saved M3LevelReached acts as a high-water mark: with 10
            // stored, starting level 12 stores 12 and sends one level-reached event, while
            // restarting 12 or starting 11 sends nothing more.
            if (!data.IsChallengeLevel())
            {
                if (MonoSingleton<StorageController>.Instance.Progress.M3LevelReached < levelId)
                {
                    MonoSingleton<StorageController>.Instance.Progress.M3LevelReached = levelId;
                    _gsTracker.TrackLevelReached(levelId);
                }
            }
        }
    }

    /// <summary>
    /// Reports a win in the same sequence modes as TrackLevelStart, then hands the result to A/B
    /// analytics whenever A/B data is present, whatever the mode.
    /// </summary>
    public void TrackLevelCompleted(int levelId, LevelEndAnalyticsData data, ABLevelData abData)
    {
        if (AnalyticsIsDisabled())
            return;

        if (data.sequenceMode == Match3Engine.LevelSequenceMod.None || data.sequenceMode == Match3Engine.LevelSequenceMod.DailyChallangeMode)
        {
            // Uses the int overload, which has no positive-amount filter, so a level earning 0
            // coins still sends a coins-earned event of 0.
            TrackCoinsEarned(data.coinsEarned, levelId.ToString(), "LevelCompleted");

            MonoSingleton<DevToDevSystem>.Instance.LevelEndDifficulty(levelId, true, data, abData);
            MonoSingleton<DevToDevSystem>.Instance.LevelEndInventory(levelId, true, data, abData);
            MonoSingleton<DevToDevSystem>.Instance.LevelCompleteSteps(levelId, true, data, abData);
            MonoSingleton<DevToDevSystem>.Instance.LevelAttempts(levelId, true, data, abData);
            // Facebook, AppsFlyer, progression and server session events are sent only for regular
            // levels, not challenge levels.
            if (!data.IsChallengeLevel())
            {
                var prms = new Dictionary<string, object>();
                prms.Add(Facebook.Unity.AppEventParameterName.Level, levelId);
                Facebook.Unity.FB.LogAppEvent(Facebook.Unity.AppEventName.AchievedLevel, parameters: prms);

                _appsFlyerAnalytics.TrackLevelAchieved(levelId);

                MonoSingleton<DevToDevSystem>.Instance.LevelComplete(levelId, false, abData);
                MonoSingleton<DevToDevSystem>.Instance.ProgressionEndLevel(levelId, true, data);
                // Queues a SetLevel event in the game server's session tracker with no payload.
                GameServer.Instance.SessionTracker.AddEvent(GameServerOfflineEventType.SetLevel, null);
            }
        }

        // A null abData means the level is not part of an A/B test, so the A/B component is not
        // called.
        if (abData != null)
        {
            this._abAnalytics.OnLevelEnd(levelId, true, data, abData);
        }
    }

    /// <summary>
    /// Mirrors TrackLevelCompleted with the success flag false, without the coins-earned event or
    /// the Facebook, AppsFlyer and server-session events.
    /// </summary>
    public void TrackLevelFailed(int levelId, LevelEndAnalyticsData data, ABLevelData abData)
    {
        if (AnalyticsIsDisabled())
            return;

        if (data.sequenceMode == Match3Engine.LevelSequenceMod.None || data.sequenceMode == Match3Engine.LevelSequenceMod.DailyChallangeMode)
        {
            MonoSingleton<DevToDevSystem>.Instance.LevelEndDifficulty(levelId, false, data, abData);
            MonoSingleton<DevToDevSystem>.Instance.LevelEndInventory(levelId, false, data, abData);
            MonoSingleton<DevToDevSystem>.Instance.LevelCompleteSteps(levelId, false, data, abData);
            MonoSingleton<DevToDevSystem>.Instance.LevelAttempts(levelId, false, data, abData);
            if (!data.IsChallengeLevel())
            {
                MonoSingleton<DevToDevSystem>.Instance.LevelComplete(levelId, true, abData);
                MonoSingleton<DevToDevSystem>.Instance.ProgressionEndLevel(levelId, false, data);
            }
        }

        if (abData != null)
        {
            this._abAnalytics.OnLevelEnd(levelId, false, data, abData);
        }
    }

    /// <summary>
    /// Sequence-mode levels are skipped before anything is sent; the UseBooster call itself has no
    /// enabled check, while TrackItemUsed checks on its own.
    /// </summary>
    public void TrackUsePowerUp(int levelId, BoosterType boosterType, int boostersCountBefore, bool seqMode)
    {
        if (seqMode)
            return;

        // The item name is prefixed with the booster type, for example "Booster." followed by the
        // enum name, matching the name used by TrackBuyPowerUp.
        TrackItemUsed(string.Format("Booster.{0}", boosterType.ToString()), boostersCountBefore);
        MonoSingleton<DevToDevSystem>.Instance.UseBooster(levelId, boosterType.ToString());
    }

    /// <summary>
    /// One continue purchase becomes four events under one item name; package index 2 gives
    /// "TurnsRefill.2", recorded as purchased, used, bought in game and as coins spent under the
    /// ContinuePlaying category.
    /// </summary>
    public void TrackUseTurnsRefill(int packageIndex, int price)
    {
        string itemName = string.Format("TurnsRefill.{0}", packageIndex.ToString());
        TrackItemPurchases(itemName, price);
        TrackItemUsed(itemName);
        TrackInGamePurchase(itemName, "ContinuePlaying", price);
        TrackCoinsSpent(price, itemName, "ContinuePlaying");
    }

    /// <summary>
    /// Same four-event sequence as TrackUseTurnsRefill with the fixed item name ReturnLizard.
    /// </summary>
    public void TrackUseReturnLizard(int price)
    {
        string itemName = "ReturnLizard";
        TrackItemPurchases(itemName, price);
        TrackItemUsed(itemName);
        TrackInGamePurchase(itemName, "ContinuePlaying", price);
        TrackCoinsSpent(price, itemName, "ContinuePlaying");
    }

    /// <summary>
    /// beforeUsingCount defaults to 1 for items that are bought and used at once rather than taken
    /// from a stock.
    /// </summary>
    public void TrackItemUsed(string itemName, int beforeUsingCount = 1)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.ItemUsed(itemName, beforeUsingCount);
    }

    public void TrackQuestStarted(string questId)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.PlayQuest(questId);
    }

    /// <summary>
    /// Overload used when a quest is started by paying coins; the amount is passed to DevToDev
    /// alongside the quest id.
    /// </summary>
    public void TrackQuestByMoneyStarted(string questId, int coints)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.PlayQuest(questId, coints);
    }

    public void TrackQuestByFrendiesStarted(string questId, int frendies)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.PlayQuestByFrendies(questId, frendies);
    }

    public void FrendiesForFriendsReceived(int friendsAmount, int frendiesAmount)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.FrendiesForFriendsReceived(friendsAmount, frendiesAmount);
    }

    public void TrackQuestCompleted(string questId)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.CompleteQuest(questId);
    }

    public void TrackBuildingSpeedUp(string questId, int timeTotal, int timeWhenSpeedUpHappened, int coinsSpent)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.BuildingSpeedUp(questId, timeTotal, timeWhenSpeedUpHappened, coinsSpent);
    }

    /// <summary>
    /// questId is optional and may be null when the customisation is not tied to a quest.
    /// </summary>
    public void TrackBuildingCustomized(string buildingId, string skinId, string questId = null)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.CustomizeQuest(buildingId, skinId, questId);

    }

    public void TrackLocationUnlocked(string locationId)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.LocationUnlocked(GameController.Instance.GetMatch3Level(), locationId);
    }

    public void TrackDayFinished(string locationId, int day)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.DayFinished(GameController.Instance.GetMatch3Level(), locationId, day);
    }

    public void TrackLocationRestored(string locationId)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.LocationRestored(GameController.Instance.GetMatch3Level(), locationId);
    }

    public void TrackTotalMoneySpentChanged(float prevValue, float newValue)
    {
        if (AnalyticsIsDisabled())
            return;

        _gsTracker.TrackTotalMoneySpentChanged(prevValue, newValue);
    }

    /// <summary>
    /// Both depositor overloads go straight to the game-server tracker without the enabled check.
    /// </summary>
    public void TrackBecomeDepositor()
    {
        _gsTracker.TrackBecomeDepositor();
    }

    public void TrackBecomeDepositor(int count)
    {
        _gsTracker.TrackBecomeDepositor(count);
    }

    /// <summary>
    /// The purchase, in-game purchase and coins-spent calls each apply the enabled check
    /// themselves, so the early return only guards the final BuyBooster event.
    /// </summary>
    public void TrackBuyPowerUp(BoosterType boosterType, int boosterPrice, int amount, bool fromMatch3 = false)
    {
        string itemName = string.Format("Booster.{0}", boosterType.ToString());
        TrackItemPurchases(itemName, boosterPrice);
        TrackInGamePurchase(itemName, "Boosts", boosterPrice, amount);

        // The coins-spent source is the bare booster name, not the "Booster."-prefixed item name
        // used just above.
        TrackCoinsSpent(boosterPrice, boosterType.ToString(), "Boosters");

        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.BuyBooster(boosterType, boosterPrice, amount, GameController.Instance.GetMatch3Level());
    }

    public void TrackLivesRefillForCoins(int refillPrice)
    {
        TrackItemPurchases("LivesRefill", refillPrice);
        TrackInGamePurchase("LivesRefill", "RefillOfLives", refillPrice);
        TrackCoinsSpent(refillPrice, "LivesRefill", "RefillOfLives");
    }

    public void TrackSpecialOfferPurchase(GameSpecialOffer specialOffer)
    {
    }

    /// <summary>
    /// Store purchases are reported to DevToDev and A/B analytics only when enabled, while the
    /// AppsFlyer report depends solely on the purchase not being a test.
    /// </summary>
    public void TrackIAP(UnityEngine.Purchasing.Product product, IAPParameters iapParams)
    {
        if (!AnalyticsIsDisabled())
        {
            GoogleReceipt googleReceipt = null;
            // A receipt that cannot be parsed is logged and treated as no receipt, so the purchase
            // is still reported with an empty payload and as not a test purchase.
            try {
                googleReceipt = new GoogleReceipt(product.receipt);
            } catch (Exception ex) {
                UnityEngine.Debug.LogError("TrackAndroidPurchase parse receipt error: " + ex);
            }

            string googleReceiptPayload = googleReceipt == null ? string.Empty : JSONNode.Escape(googleReceipt.Payload);
            bool isTestPurchase = googleReceipt == null ? false : googleReceipt.IsTestPurchase();
            Debug.Log("IS TEST PURCHASE: " + isTestPurchase);

            // The price comes from the IAP parameters in USD, not from the store product, and the
            // currency is passed as the fixed string USD.
            MonoSingleton<DevToDevSystem>.Instance.BuyIAP(product.transactionID, iapParams.usdPrice,
                product.definition.id, "USD", iapParams.coins);

            // The A/B test group stored in save data is attached so the payment can be credited to
            // that group.
            this._abAnalytics.OnPayment(product.transactionID, product.definition.id, iapParams.usdPrice,
                MonoSingleton<StorageController>.Instance.SavesData.ABT);
        }

        if (!iapParams.test) {
            this._appsFlyerAnalytics.TrackPurchase(product);
        }
    }

    /// <summary>
    /// Defaults describe a coins purchase: not real money and no balance after buying.
    /// </summary>
    public void TrackItemPurchases(string itemName, float itemPrice, bool useRealMoney = false, int coinsAfterBuy = 0)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.ItemPurchase(itemName, itemPrice, useRealMoney, coinsAfterBuy);
    }

    /// <summary>
    /// The Facebook receipt string doubles as the transaction id passed to A/B analytics.
    /// </summary>
    public void TrackFBPurchase(string itemName, string receipt, float itemPrice, bool testing, int coins)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.FBPurchase(itemName, receipt, itemPrice, testing, coins);
        this._abAnalytics.OnPayment(receipt, itemName, itemPrice, MonoSingleton<StorageController>.Instance.SavesData.ABT);
    }

    /// <summary>
    /// Unlike TrackCoinsEarned, sends only the amount, without level, source, category or balance.
    /// </summary>
    public void TrackEarnCoins(int amount)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.EarnCoins(amount);
    }

    /// <summary>
    /// Always labels the currency as Coins; purchaseAmount defaults to a single unit.
    /// </summary>
    public void TrackInGamePurchase(string itemName, string purchaseType, int coinsAmount, int purchaseAmount = 1)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.InGamePurchase(itemName, purchaseType, coinsAmount, "Coins", purchaseAmount);
    }

    public void TrackOpenAd(AdLocation adLocation)
    {
        if (AnalyticsIsDisabled())
            return;

        // Ad open and close events carry the current match-3 level from GetLevelId.
        MonoSingleton<DevToDevSystem>.Instance.AdOpened(GetLevelId(), adLocation);
    }

    public void TrackCloseAd(AdLocation adLocation)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.AdClosed(GetLevelId(), adLocation);
    }

    /// <summary>
    /// Only the Default and NoLives placements map to specific reward events; every placement,
    /// including others, still reports the view count to the game-server tracker, which has no
    /// enabled check here.
    /// </summary>
    public void TrackWatchAd(AdLocation adLocation, int views)
    {
        switch (adLocation)
        {
            case AdLocation.Default:
                TrackAdForCoins();
                break;
            case AdLocation.NoLives:
                TrackAdForLives();
                break;
        }

        _gsTracker.TrackRewardedViedoWatched(views);
    }

    public void TrackAdForCoins()
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.WatchAdForCoins(GetLevelId());
    }

    public void TrackAdForLives()
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.WatchAdForLife(GetLevelId());
    }

    /// <summary>
    /// Attached to the Facebook login event in Start; the connect is reported only on a successful
    /// login after an account has been created, reading the user id from the current access token.
    /// </summary>
    public void TrackFacebookConnect(bool sucess)
    {
        if (AnalyticsIsDisabled())
            return;

        if (sucess && _isAccountCreated)
            MonoSingleton<DevToDevSystem>.Instance.ConnectToFacebook(GameController.Instance.GetMatch3Level(), Facebook.Unity.AccessToken.CurrentAccessToken.UserId);
    }

    public void TrackFacebookDisconnect()
    {
    }

    /// <summary>
    /// Every invite is sent to DevToDev; the all-friends milestone goes to the game server only the
    /// first time, since the stored AllFriendsInvited flag is set before tracking and blocks later
    /// repeats.
    /// </summary>
    public void TrackFriendsInvite(InvitationType type, bool allFriends, int friendsCount)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.SendInvite(type, friendsCount, allFriends);

        var invHistory = MonoSingleton<StorageController>.Instance.InvitationHistory;
        if (allFriends && !invHistory.AllFriendsInvited)
        {
            invHistory.AllFriendsInvited = true;
            _gsTracker.TrackAllFriendsInvited();
        }
    }

    public void TrackNewFriendsInvited(int prevAmount, int currentAmount)
    {
        if (AnalyticsIsDisabled())
            return;

        _gsTracker.TrackFriendsInvite(prevAmount, currentAmount);
    }

    /// <summary>
    /// Each request sends one general lives-request event plus one of two variants depending on
    /// whether all friends or a selection were asked.
    /// </summary>
    public void TrackRequestHearts(int friendsAmount, bool allFriends)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.AskForLivesUsed();
        if (allFriends)
        {
            MonoSingleton<DevToDevSystem>.Instance.AskForLivesAllFriends(friendsAmount);
        }
        else
        {
            MonoSingleton<DevToDevSystem>.Instance.AskForLivesFriendsSelected(friendsAmount);
        }
    }

    /// <summary>
    /// Same pattern as TrackRequestHearts for sending lives; byRequest is accepted but not passed
    /// to DevToDev.
    /// </summary>
    public void TrackSendHearts(int friendsAmount, bool byRequest, bool allFriends)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.SendLivesUsed();
        if (allFriends)
        {
            MonoSingleton<DevToDevSystem>.Instance.SendLivesAllFriends(friendsAmount);
        }
        else
        {
            MonoSingleton<DevToDevSystem>.Instance.SendLivesFriendsSelected(friendsAmount);
        }
    }

    public void TrackRateApp(RateUsLocation location, int stars)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.RateApp(location, stars);
    }

    public void TrackShare(SocialShareType type, string id, bool success)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.Share(type, id, success);
    }

    public void TrackChallangeLevelCompleted(string challangeLevelId, int indexInLevelList)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.ChallengeLevelCompleted(challangeLevelId, indexInLevelList);
    }

    public void TrackChallengeStarted(DailyChallenge dch, int levelNumber)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.ChallengeStarted(dch, levelNumber);
    }

    /// <summary>
    /// Success and failure share the ChallengeCompleted call; a null failure id marks success, and
    /// only success reports the daily event to the game server.
    /// </summary>
    public void TrackChallengeCompleted(DailyChallenge dch, int levelNumber, int failsCount)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.ChallengeCompleted(dch, levelNumber, failsCount, null);
        _gsTracker.TrackDailyEventAchieved();
    }

    /// <summary>
    /// The failedId is passed where TrackChallengeCompleted passes null, which is what separates a
    /// failure from a success in the shared call.
    /// </summary>
    public void TrackChallengeFailed(DailyChallenge dch, int levelNumber, int failsCount, int failedId)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.ChallengeCompleted(dch, levelNumber, failsCount, failedId);
    }

    public void TrackChallangeSkinUnlocked(string skinId)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.ChallengeSkinUnlocked(skinId);
    }

    public void TrackChallangeSkinUsed(string skinId)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.ChallengeSkinUsed(skinId);
    }

    public void TrackChallangePetUnlocked(string petId)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.ChallengePetUnlocked(petId);
    }

    public void TrackChallangePetUsed(string petId)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.ChallengePetUsed(petId);
    }

    public void TrackChallangePetFed(string petId, int amountOfTimes)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.ChallengePetFed(petId, amountOfTimes);
    }

    /// <summary>
    /// The reward's analytics name and amount are sent as separate values rather than the reward
    /// object.
    /// </summary>
    public void TrackChallangePetReward(BaseReward reward)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.ChallengePetReward(reward.GetAnalyticsName(), reward.GetAmount());
    }

    /// <summary>
    /// TrackMilestoneSeconds, TrackRetention and TrackNewSignIn forward their counts to the
    /// game-server tracker only when enabled.
    /// </summary>
    public void TrackMilestoneSeconds(int value)
    {
        if (AnalyticsIsDisabled())
            return;

        _gsTracker.TrackMilestoneSeconds(value);
    }

    public void TrackRetention(int days)
    {
        if (AnalyticsIsDisabled())
            return;

        _gsTracker.TrackRetention(days);
    }

    public void TrackNewSignIn(int signInCount)
    {
        if (AnalyticsIsDisabled())
            return;

        _gsTracker.TrackNewSignIn(signInCount);
    }

    /// <summary>
    /// The saved MyShopOpenLevel makes this fire at most once per level: with 5 stored and the
    /// player at level 7, it stores 7 and reports; opening again at level 7 sends nothing.
    /// </summary>
    public void TrackOpenShopTab()
    {
        if (AnalyticsIsDisabled())
            return;

        var data = MonoSingleton<StorageController>.Instance.SavesData;
        if (data.MagicBoxBlock.MyShopOpenLevel < GameController.Instance.GetMatch3Level())
        {
            data.MagicBoxBlock.MyShopOpenLevel = GameController.Instance.GetMatch3Level();
            // The id of any available quest is attached, or null when none is available.
            var quest = QuestSystem.Instance.GetAnyAvailableQuest();
            MonoSingleton<DevToDevSystem>.Instance.MyShopOpened(GameController.Instance.GetMatch3Level(), 
                quest == null ? null : quest.Id);
        }
    }

    /// <summary>
    /// Coins spent are reported before the enabled check, and only for a positive coin price, so
    /// key-only purchases skip that event.
    /// </summary>
    public void TrackMyShopPurchaseMade(string itemId, int coinsAmount, int keysAmount)
    {
        if (coinsAmount > 0)
        {
            TrackCoinsSpent(coinsAmount, itemId, "ShopItem");
        }

        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.MyShopPurchaseMade(itemId, coinsAmount, keysAmount, GameController.Instance.GetMatch3Level());
    }

    public void OnPlantUnlocked(PlantElement plant)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.PlantUnlocked(GameController.Instance.GetMatch3Level(), plant.Id);
    }

    public void OnPlantWatered(PlantElement plant)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.PlantWatered(GameController.Instance.GetMatch3Level(), plant.Id);
    }

    /// <summary>
    /// Rewards without an analytics name are dropped, with a debug-mode log naming the reward's
    /// type instead of sending an event.
    /// </summary>
    public void OnPlantGaveReward(BaseReward reward)
    {
        if (AnalyticsIsDisabled())
            return;

        if (reward.GetAnalyticsName() == null)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.LogFormat("PlantGaveReward reard id = {0}, reward analytics name is null!", reward.GetType());

            return;
        }

        MonoSingleton<DevToDevSystem>.Instance.PlantGaveReward(GameController.Instance.GetMatch3Level(), reward.GetAnalyticsName());
    }

    /// <summary>
    /// Passes the A/B group name to the A/B component so later level-end and payment reports can be
    /// attributed.
    /// </summary>
    public void OnABInit(string abGroupName)
    {
        if (AnalyticsIsDisabled())
            return;

        this._abAnalytics.Init(abGroupName);
    }

    public void OnOpenRouletteWindow(Roulette r)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.OpenRouletteWindow(r);
    }

    public void OnPlayRoulette(Roulette r, RouletteSector s, int spinsUsed)
    {
        if (AnalyticsIsDisabled())
            return;

        MonoSingleton<DevToDevSystem>.Instance.PlayRoulette(r, s, spinsUsed);
    }

    /// <summary>
    /// The tournament methods call DevToDev directly without the enabled check.
    /// </summary>
    public void TrackTournamentResult(TournamentResultData data)
    {
        MonoSingleton<DevToDevSystem>.Instance.TournamentResult(data);
    }

    public void TrackTournamentScore(int levelId, LevelEndAnalyticsData data, ABLevelData abData, TournamentScoreData tsd)
    {
        MonoSingleton<DevToDevSystem>.Instance.TournamentScore(levelId, data, abData, tsd);
    }

    public void TrackTournamentScreen(string screenName)
    {
        MonoSingleton<DevToDevSystem>.Instance.TournamentScreen(screenName, GetLevelId());
    }

    public void TrackTournamentClickOn(string screenName)
    {
        MonoSingleton<DevToDevSystem>.Instance.TournamentClickOn(screenName, GetLevelId());
    }

    public void TrackTournamentTutorialSequence(int stepId)
    {
        MonoSingleton<DevToDevSystem>.Instance.TournamentTutorSequence(stepId);
    }

    void OnUpdateRequired()
    {
        Debug.Log("Update required!");
    }

    /// <summary>
    /// Callback for a web request; a null error means success, and the account is marked created as
    /// a social login.
    /// </summary>
    void OnSocialLogin(WWW www)
    {
        if (www.error == null)
        {
            OnAccountCreate(true);
        }
    }

    /// <summary>
    /// Same success test as OnSocialLogin, but records the account as created without social login.
    /// </summary>
    void OnAccountCreate(WWW www)
    {
        if (www.error == null)
        {
            OnAccountCreate(false);
        }
    }

    /// <summary>
    /// Runs its body only the first time; for a non-social account that is already logged into
    /// Facebook it reports the Facebook connect at once, since the login event may have fired
    /// before the account existed.
    /// </summary>
    void OnAccountCreate(bool withSocialLogin)
    {
        if (!_isAccountCreated)
        {
            _isAccountCreated = true;
            if (!withSocialLogin)
            {
                if (Facebook.Unity.FB.IsLoggedIn)
                    TrackFacebookConnect(true);
            }
        }
    }

    public void TrackInviteReceived(string deepLink)
    {
        MonoSingleton<DevToDevSystem>.Instance.InviteReceived(deepLink);
    }

    /// <summary>
    /// Sends the successful token to DevToDev and then reports push availability, neither checking
    /// whether analytics is enabled.
    /// </summary>
    public void TrackPNToken(string token)
    {
        MonoSingleton<DevToDevSystem>.Instance.PushReceived(true, token, null);

        TrackPNAvailability();

        Debug.Log("Received Registration Token: " + token);
    }

    public void TrackPNTokenError(string error)
    {
        MonoSingleton<DevToDevSystem>.Instance.PushReceived(false, null, error);
    }

    /// <summary>
    /// An Unknown availability sends nothing; any other state is reported as true only when it
    /// equals Enabled.
    /// </summary>
    public void TrackPNAvailability()
    {
        var notificationsAvailability = MonoSingleton<RemoteNotifications>.Instance.GetPushesAvailability();
        if (notificationsAvailability != RemoteNotifications.PushNotificationsAvailability.Unknown)
            MonoSingleton<DevToDevSystem>.Instance.PushNotificationsAvailability(notificationsAvailability == RemoteNotifications.PushNotificationsAvailability.Enabled);
    }

    /// <summary>
    /// The counter counts every warning since start, while the timestamp limits how often a report
    /// is sent.
    /// </summary>
    private int _memoryWarningAmount = 0;
    /// <summary>
    /// Starting at float.MinValue makes the first warning always pass the cooldown test below.
    /// </summary>
    private float _lastMemoryWarningTime = float.MinValue;

    /// <summary>
    /// Reports at most once per cooldown but includes all warnings counted so far; with a 30-second
    /// cooldown, warnings at 0.5 s, 10 s and 31 s send reports with counts 1 and 3, while the one
    /// at 10 s is only counted.
    /// </summary>
    public void TrackMemoryWarningReceived()
    {
        _memoryWarningAmount++;
        var cooldown = ResourceManager.GetAnalyticsSettings().GetMemoryWarningCooldown();
        if(Time.time > _lastMemoryWarningTime + cooldown)
        {
            _lastMemoryWarningTime = Time.time;

            int level = 0;
            int locationIndex = 0;
            // Level and location index fall back to 0 when storage, save data, the quest system or
            // the current chapter is missing.
            if(StorageController.HasInstance && StorageController.Instance.SavesData != null)
            {
                level = StorageController.Instance.Progress.Match3Level;

                if(QuestSystem.HasInstance)
                {
                    var chapter = QuestSystem.Instance.GetCurrentChapter();
                    if(chapter != null)
                        locationIndex = chapter.LocationIndex;
                }
            }

            // Sends the level from saved progress with a null third argument and the chapter's
            // location index.
            MonoSingleton<DevToDevSystem>.Instance.MemoryWarningReceived(_memoryWarningAmount, level, null, locationIndex);
        }
    }

    /// <summary>
    /// Sends the feedback directly to DevToDev without the enabled check.
    /// </summary>
    public void TrackLevelFeedback(int level, int stars)
    {
        MonoSingleton<DevToDevSystem>.Instance.LevelFeedback(level, stars);
    }

    /// <summary>
    /// Central gate used by most Track methods; it reflects the flag fixed in Start.
    /// </summary>
    bool AnalyticsIsDisabled()
    {
        return !_isAnalyticsEnabled;
    }

    /// <summary>
    /// Used for ad and tournament events so they carry the current match-3 level.
    /// </summary>
    int GetLevelId()
    {
        int currLevel = GameController.Instance.GetMatch3Level();
        return currLevel;
    }

    /// <summary>
    /// Logs only when the response text is empty and debug mode is on; otherwise the response is
    /// ignored.
    /// </summary>
    void RequestCallback(WWW www)
    {
        if (string.IsNullOrEmpty(www.text) && ResourceManager.GetGeneralSettings().DebugMode)
            Debug.LogError("AnalyticsController::RequestCallback error " + www.error);
    }
}
