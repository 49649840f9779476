/*
 * Grants at most one daily bonus per calendar day, using server time or local time. Local time is
 * used only in non-production builds with the local bonus system enabled. DailyBonusCounter
 * indexes the reward table: circle = counter / circleStep, day = counter % circleStep.
 * RefreshBonusSystem compares today with the last grant date. It picks the next reward, a rollback
 * to the start of the current circle, or a restart from zero. CreateReward then fixes the circle
 * and day, advances the counter, grants the rewards and raises shouldShowDBPopUp.
 * TryShowDailyBonusWindow consumes that flag.
 */
using System;
using Assets.Scripts.Core;
using Assets.Scripts.Cutscene;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DailyBonusController : IGameUnit
{
    public bool shouldShowDBPopUp;

    public int currentCircle;
    public int currentDay;
    
    public void Initialize()
    {
        var curServerTime = GameServer.Instance.GetServerTime();
        var data = LoadBonusData();

        // With unreliable server time or no asset, nothing is granted. shouldShowDBPopUp keeps its
        // earlier value.
        if (curServerTime.status != GameServerTimerStatus.Reliable || data == null)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.LogError($"GameServerTimerStatus: {curServerTime.status}");
            return;
        }

        RefreshBonusSystem(data, curServerTime);
    }
    
    public DailyBonusData LoadBonusData()
    {
        return AssetBundlesLoader.Instance.GetBundleAssetByName<DailyBonusData>("settings", "DailyBonusData");
    }

    public int GetLastDailyBonusReceivedDate()
    {
        return StorageController.Instance.Progress.LastTimeUpdatedDailyBonus;
    }

    public string GetNextRewardSpecialNotificationKey()
    {
        var data = LoadBonusData();
        if (data == null)
            return null;

        // The counter already points past the last granted reward, so this reads the next one.
        // Example: circleStep 5, counter 7 gives circle 1, day 2.
        var circle = StorageController.Instance.Progress.DailyBonusCounter / data.circleStep;
        var day = StorageController.Instance.Progress.DailyBonusCounter % data.circleStep;

        // Past the end of the configured sets there is no next reward, so null is returned.
        if (StorageController.Instance.Progress.DailyBonusCounter >= data.sets.Count * data.circleStep) 
            return null;
        
        return data.sets[circle].bonus[day].specialNotificationKey;
    }

    public bool IsLocalSystemActivated()
    {
        return ResourceManager.GetGeneralSettings().environment != GeneralSettings.Environment.Production &&
               ResourceManager.GetGameSettings().activateLocalBonusSystem;
    }

    void CreateReward(DailyBonusData data)
    {
        // Circle and day come from the counter before it is incremented, so they index the reward
        // granted now. RecieveReward reads them from these fields. Example: counter 5 with
        // circleStep 5 gives circle 1, day 0 and leaves the counter at 6.
        currentCircle = StorageController.Instance.Progress.DailyBonusCounter / data.circleStep;
        currentDay = StorageController.Instance.Progress.DailyBonusCounter % data.circleStep;
        StorageController.Instance.Progress.DailyBonusCounter++;
        RecieveReward();
        shouldShowDBPopUp = true;
    }

    public void RecieveReward()
    {
        var data = LoadBonusData();
        if (data == null)
            return;

        var rwds = data.sets[currentCircle].bonus[currentDay].rewards;

        var currWindow = UIMainController.Instance.GetWindow<UIDailyBonusWindow>("DailyBonus");
        // Read after CreateReward's increment, so analytics receives the count including this
        // reward.
        var currentCounter = StorageController.Instance.Progress.DailyBonusCounter;

        for (int i = 0; i < rwds.Count; i++)
        {
            var reward = BaseReward.CreateRewardByRewardData(rwds[i]);
            // Each RewardData becomes a reward object, received with both flags false.
            reward.ReceiveReward(false, false);

            if (reward.GetRewardType() == RewardType.Coins)
            {
                // Windows are told the coin count is GetCoins() minus this reward's amount.
                int NewCoinValue = GameController.Instance.GetCoins() - reward.GetAmount();
                UIMainController.Instance.NotifyActiveWindows(new UIEventsValueChangedArgs
                {
                    eventType = UIEventType.CoinsUpdated,
                    NewValue = NewCoinValue
                });
            }

            // The window may not exist yet. Each reward type is passed to it so it can flag later
            // tutorial prompts.
            if (currWindow != null)
                currWindow.CheckForShowingFUEs(rwds[i].type);

            if (AnalyticsController.HasInstance)
                AnalyticsController.Instance.TrackCoinsEarned(reward, currentCounter.ToString(), "DailyBonus");
        }

        if (AnalyticsController.HasInstance)
            AnalyticsController.Instance.SendDailyBonusReceived(currentCounter);
    }
  
    public void PlayRewardAnimation(UIRewardItem rewardItem)
    {
        var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        gameWindow.RewardAnimation.PlayRewardAnimation(rewardItem.rewardReference, rewardItem.iconRect);
    }

    void RefreshBonusSystem(DailyBonusData data, GameServerTimerResult serverTime)
    {
        // Adding the local UTC offset before taking .Date puts day boundaries at local midnight.
        var tzDifference = DateTime.Now - DateTime.UtcNow;

        var time = !IsLocalSystemActivated() ? serverTime.value : DateTimeUtils.GetCurrentTime();
        var newDate = DateTimeUtils.UnixTimeToDateTime(time).Add(tzDifference).Date;
        
        // With no earlier grant stored (0 or below) the gap counts as one day, so the first run
        // grants a reward. Example: last grant on the 10th and today the 11th gives 1; the 12th
        // gives 2; the 14th gives 4.
        var curDiff = StorageController.Instance.Progress.LastTimeUpdatedDailyBonus > 0 ? 
            (int)(newDate - DateTimeUtils.UnixTimeToDateTime(StorageController.Instance.Progress.LastTimeUpdatedDailyBonus).Date).TotalDays : 1;
        
        var counter = StorageController.Instance.Progress.DailyBonusCounter;

        if (curDiff == 1)
        {
            StorageController.Instance.Progress.LastTimeUpdatedDailyBonus = DateTimeUtils.DateTimeToUnixTime(newDate);
            // At or past maxDayCount the counter restarts. Example: maxDayCount 25 and counter 25
            // grant circle 0, day 0.
            if (counter >= data.maxDayCount)
                StorageController.Instance.Progress.DailyBonusCounter = 0;
            CreateReward(data);
            StorageController.Instance.SaveAll();
        }
        else if (curDiff == 2)
        {
            StorageController.Instance.Progress.LastTimeUpdatedDailyBonus = DateTimeUtils.DateTimeToUnixTime(newDate);
            // Rounds the last granted index down to the start of its circle. Example: circleStep
            // 5, counter 7 (last index 6) gives 5, so circle 1 restarts. Counter 5 gives 0.
            // Counter 0 also gives 0, since integer division truncates -1/5 to 0.
            counter = (counter - 1) / data.circleStep * data.circleStep;
            StorageController.Instance.Progress.DailyBonusCounter = counter;
            CreateReward(data);
            StorageController.Instance.SaveAll();
        }
        else if(curDiff > 2)
        {
            StorageController.Instance.Progress.LastTimeUpdatedDailyBonus = DateTimeUtils.DateTimeToUnixTime(newDate);
            StorageController.Instance.Progress.DailyBonusCounter = 0;
            CreateReward(data);
            StorageController.Instance.SaveAll();
        }
        else
        {
            // A gap of zero or less, meaning the same day or a clock behind the stored date,
            // grants nothing.
            shouldShowDBPopUp = false;
        }
    }

    public void OnGameStart()
    {
    }

    public void OnGameReset()
    {
    }

    public void TryShowDailyBonusWindow()
    {
        // Below the configured match-3 level nothing is checked or granted.
        if (StorageController.Instance.Progress.Match3Level >= ResourceManager.GetGameSettings().minMatch3LForDailyBonus)
        {
            Initialize();

            if (shouldShowDBPopUp)
            {
                // The window is queued as a high-priority garden-scene event and opened when that
                // event runs. The flag is cleared so this grant is queued only once.
                GameController.Instance.GardenSceneGameEventsQueue.Enqueue(
                    new ShowPopupGameEvent<UIDailyBonusWindow>("DailyBonus", x => { x.OpenWindow(); }, GameEventsPriority.High, string.Empty));
                shouldShowDBPopUp = false;
            }
        }
    }

    public void OnLevelChanged(string levelName)
    {
    }
}
