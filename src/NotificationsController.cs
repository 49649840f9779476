/*
 * Builds the player's local reminders from the current game state and hands them to a platform
 * notification backend. The constructor creates the backend, registers it and cancels whatever is
 * pending, so the next ScheduleAllLocalNotifications call starts from a cleared set. Each Schedule
 * helper reads one part of GameController or QuestSystem and turns it into an absolute
 * device-clock time in seconds. It then passes a LocalNotification through
 * ScheduleLocalNotification, with the title and text taken from the Notifications language table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class NotificationsController {
  
  INotificationSystem _notificationSystem;

  public NotificationsController() {
      _notificationSystem = GetNotificationSystem();
      if (_notificationSystem != null) {
          _notificationSystem.RegisterForNotifications();
          _notificationSystem.CancelAllLocalNotifications();
      }
  }

  /// <summary>
  /// Nothing is cancelled here, so calling this twice without CancelAllLocalNotifications in
  /// between schedules every reminder twice.
  /// </summary>
  public void ScheduleAllLocalNotifications() {
      ScheduleHeartsRecoveryNotifications();
      ScheduleBuildingsNotifications();
      ScheduleMissingForNDaysNotifications();
      SchedulePetNotifications();
      SchedulePlantNotifications();
      ScheduleDailyBonusNotifications();

  }

    /// <summary>
    /// As written, GetNotificationSystem always returns the Android backend, so this guard only
    /// matters if that changes.
    /// </summary>
    public void ScheduleLocalNotification(LocalNotification localNotification) {
        if (_notificationSystem != null) {
            _notificationSystem.ScheduleLocalNotification(localNotification);
        }
    }

    public void CancelAllLocalNotifications() {
        if (_notificationSystem != null) {
            _notificationSystem.CancelAllLocalNotifications();
        }
    }

    INotificationSystem GetNotificationSystem() {
      return new AndroidNotificationSystem();
    }


    void ScheduleHeartsRecoveryNotifications(){
        int leftTime = 0;
        // The value passed out by IsWaitingForNextHeart is used unchanged as the absolute
        // scheduled time.
        if (MonoSingleton<GameController>.Instance.IsWaitingForNextHeart(out leftTime)) {
            
            LocalNotification localNotification = new LocalNotification();
            localNotification.notificationTitle = Language.Get("HeartsRecovered.Title", "Notifications");
            localNotification.notificationText = Language.Get("HeartsRecovered.Text", "Notifications");
            localNotification.scheduledTime = leftTime;
            ScheduleLocalNotification(localNotification);
      }
    }

    void ScheduleBuildingsNotifications() {
        if (!MonoSingleton<Assets.Scripts.Quests.QuestSystem>.HasInstance) {
            return;
        }
        foreach (Assets.Scripts.Quests.Quest quest in MonoSingleton<Assets.Scripts.Quests.QuestSystem>.Instance.AllQuests.Values) {
            if (quest.Status != Assets.Scripts.Quests.Quest.State.Building) {
                continue;
            }
            int leftTime = quest.GetRemainingTime();
            // Quests with no time left are skipped; the reminder itself uses the quest's absolute
            // end time.
            if (leftTime <= 0) {
                continue;
            }

            LocalNotification localNotification = new LocalNotification();
            localNotification.notificationTitle = Language.Get("BuildingRepaired.Title", "Notifications");
            localNotification.notificationText = Language.Get("BuildingRepaired.Text", "Notifications");
            localNotification.scheduledTime = quest.GetEndTime();
            ScheduleLocalNotification(localNotification);   
        }
    }

	void ScheduleMissingForNDaysNotifications()
	{
		// Each entry in rewardDays schedules one comeback reminder. With rewardDays {1, 3},
		// reminders fall at now + DAY_IN_SECONDS and now + 3 * DAY_IN_SECONDS.
		int[] rewardDaysArray = ResourceManager.GetGameSettings().rewardDays;
		foreach (var s in rewardDaysArray)
		{
			ScheduleMissingForNDaysNotification(s);
		}
	}

	void ScheduleMissingForNDaysNotification(int rewardDay)
	{
		var delta = rewardDay * Constants.DAY_IN_SECONDS;
        LocalNotification localNotification = new LocalNotification();
        localNotification.notificationTitle = Language.Get("MissingForNDays.Title", "Notifications");
        localNotification.notificationText = Language.Get("MissingForNDays.Text", "Notifications");
        localNotification.scheduledTime = DateTimeUtils.GetCurrentTime() + delta;
        ScheduleLocalNotification(localNotification);
    }

    void SchedulePetNotifications() {
        if (MonoSingleton<GameController>.Instance.MagicBox == null)
		{
            return;
        }
        IEnumerable<PetAnimal> animals = MonoSingleton<GameController>.Instance.MagicBox.GetAllPetAnimals();
        foreach (PetAnimal animal in animals) {
            if (animal.CurrentEatState == PetAnimal.EatState.BetweenEating) {
                var time = GameServer.Instance.GetServerTime();
                // The wait is measured on the server clock, and only the remaining delta is added
                // to the device clock. For example, last meal 1000, TimeBetweenEating 600 and
                // server time 1200 give a delta of 400, so the reminder fires 400 seconds from
                // local now.
                var delta = animal.LastEatTime + animal.TimeBetweenEating - time.value;
                // A zero or negative delta means the wait is already over, so no reminder is made.
                if (delta > 0) {

                    LocalNotification localNotification = new LocalNotification();
                    localNotification.notificationTitle = Language.Get("FeedPet.Title", "Notifications");
                    localNotification.notificationText = Language.Get("FeedPet.Text", "Notifications");
                    localNotification.scheduledTime = DateTimeUtils.GetCurrentTime() + delta;

                    ScheduleLocalNotification(localNotification);
                }
            }
        }
    }

    void SchedulePlantNotifications() {
        // Both objects are needed: MagicBox lists the plants, and Plantation gives each plant's
        // remaining time.
        if (MonoSingleton<GameController>.Instance.MagicBox == null || MonoSingleton<GameController>.Instance.Plantation == null) {
            return;
        }
        var plants = MonoSingleton<GameController>.Instance.MagicBox.GetAllPlantElements();
        foreach (var plant in plants) {
            if (!plant.Unlocked) {
                continue;
            }
            // Only unlocked plants in BetweenPour with time still left get a reminder, set at
            // local now plus that time.
            if (plant.currentPourState == PlantElement.PlantPourStatus.BetweenPour) {
                int remainingTime = MonoSingleton<GameController>.Instance.Plantation.GetRemainingTime(plant);
                if (remainingTime > 0) {

                    LocalNotification localNotification = new LocalNotification();
                    localNotification.notificationTitle = Language.Get("PourPlant.Title", "Notifications");
                    localNotification.notificationText = Language.Get("PourPlant.Text", "Notifications");
                    localNotification.scheduledTime = DateTimeUtils.GetCurrentTime() + remainingTime;

                    ScheduleLocalNotification(localNotification);
                }
            }
        }
    }

    void ScheduleDailyBonusNotifications() {
        if (MonoSingleton<GameController>.Instance.DailyBonus == null) {
            return;
        }
        DailyBonusData data = MonoSingleton<GameController>.Instance.DailyBonus.LoadBonusData();
        // A daily bonus reminder needs notifications enabled in the bonus data, a positive
        // last-received date and a Reliable server clock; if any of these is missing, nothing is
        // scheduled.
        if (!data.enableNotifications) {
            return;
        }

        int lastTimeS = MonoSingleton<GameController>.Instance.DailyBonus.GetLastDailyBonusReceivedDate();
        if (lastTimeS <= 0) {
            return;
        }

        var serverTS = GameServer.Instance.GetServerTime();
        if (serverTS.status != GameServerTimerStatus.Reliable) {
            return;
        }

        // timeDelta is the device's offset from UTC. Subtracting it shifts the converted
        // last-received date by that offset before it is turned back into Unix seconds.
        var timeDelta = DateTime.Now - DateTime.UtcNow;
        var lastTime = DateTimeUtils.UnixTimeToDateTime(lastTimeS);
        lastTime = lastTime.Subtract(timeDelta);

        // The reference "now" is server time, unless the daily bonus runs on the local system, in
        // which case the device clock is used.
        int currentServerTimeUTCMS = !MonoSingleton<GameController>.Instance.DailyBonus.IsLocalSystemActivated() ? serverTS.value : DateTimeUtils.GetCurrentTime();
        int ms = currentServerTimeUTCMS - DateTimeUtils.DateTimeToUnixTime(lastTime);
        // The time since the last bonus is moved onto the device clock. For example, with zero
        // offset, last bonus 10000, server now 10500 and device now 10480: ms is 500,
        // localLastTime is 9980, and a notificationDeltaTime of 3600 schedules at 13580.
        int localLastTime = DateTimeUtils.GetCurrentTime() - ms;

        int scheduledTime = localLastTime + data.notificationDeltaTime;
        if (scheduledTime <= 0) {
            return;
        }

		//Use Special/Simple Notification Key type here
		string expectedKey = MonoSingleton<GameController>.Instance.DailyBonus.GetNextRewardSpecialNotificationKey();
		// The next reward can supply its own language key; an empty key falls back to DailyBonus,
		// which gives DailyBonus.Title and DailyBonus.Text.
		if(String.IsNullOrEmpty(expectedKey))
		{
			expectedKey = "DailyBonus";
		}

            LocalNotification localNotification = new LocalNotification();
            localNotification.notificationTitle = Language.Get(expectedKey + ".Title", "Notifications");
            localNotification.notificationText = Language.Get(expectedKey + ".Text", "Notifications");
            localNotification.scheduledTime = scheduledTime;
            ScheduleLocalNotification(localNotification);
    }

    /// <summary>
    /// Schedules a hearts reminder 60 seconds from now on the device clock.
    /// </summary>
    void ScheduleTestNotification() {
        int time = 60; // in 60 seconds
        LocalNotification localNotification = new LocalNotification();
        localNotification.notificationTitle = Language.Get("HeartsRecovered.Title", "Notifications");
        localNotification.notificationText = Language.Get("HeartsRecovered.Text", "Notifications");
        localNotification.scheduledTime = DateTimeUtils.GetCurrentTime() + time;
        ScheduleLocalNotification(localNotification);
    }
}
