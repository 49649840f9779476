/*
 * Decides after a level whether to queue the rate-us or follow-us popup, limiting how often and
 * how many times each one is shown. Both public checks read their thresholds from game settings
 * and their counters from saved progress, then pass the counters by reference to CheckForReminder.
 * When it decides to show the popup, it updates those counters and then runs the callback, which
 * saves them and enqueues the popup on the garden scene's event queue. Once the player has clicked
 * the matching button, these checks stop asking.
 */
using System;
using Assets.Scripts.Core;

public static class GameReminders
{
    public static void CheckForRateUs()
    {
        if (MonoSingleton<StorageController>.Instance.Progress.EverClickRateUs)
            return;

        GameSettings gameSettings = ResourceManager.GetGameSettings();
        StorageController storageController = MonoSingleton<StorageController>.Instance;
        int minLevel = gameSettings.rate_us_min_level;
        int levelsBetween = gameSettings.rate_us_levels_between;
        int maxAttempts = gameSettings.rate_us_max_attempts;
        int attempts = storageController.Progress.RateUsAttempts,
            lastLevel = storageController.Progress.LastLevelWithRateUs;
        // The lambda captures attempts and lastLevel as variables rather than values, so it sees
        // what CheckForReminder writes back through ref.
        Action callback = () =>
        {
            storageController.Progress.RateUsAttempts = attempts;
            storageController.Progress.LastLevelWithRateUs = lastLevel;
            storageController.SaveAll(false);
            MonoSingleton<GameController>.Instance.GardenSceneGameEventsQueue.Enqueue(new ShowPopupGameEvent<UIRateUsPopUp>("RateUs", x =>
            {
                x.OpenWindow();
                x.SetData(RateUsLocation.FromPopup);
            }, GameEventsPriority.Normal, string.Empty));
        };

        CheckForReminder(minLevel, maxAttempts, levelsBetween, ref attempts, ref lastLevel, callback);
    }

        public static void CheckForFollowUs()
    {
        GameSettings gameSettings = ResourceManager.GetGameSettings();
        StorageController storageController = MonoSingleton<StorageController>.Instance;
        if (storageController.Progress.EverClickFollowUs)
            return;

        int minLevel = gameSettings.follow_us_min_level;
        int levelsBetween = gameSettings.follow_us_levels_between;
        int maxAttempts = gameSettings.follow_us_max_attempts;
        int attempts = storageController.Progress.FollowUsAttempts,
            lastLevel = storageController.Progress.LastLevelWithFollowUs;
        Action callback = () =>
        {
            storageController.Progress.FollowUsAttempts = attempts;
            storageController.Progress.LastLevelWithFollowUs = lastLevel;
            storageController.SaveAll(false);
            MonoSingleton<GameController>.Instance.GardenSceneGameEventsQueue.Enqueue(new ShowPopupGameEvent<UIBaseWindow>("FollowUs", x =>
            {
                x.OpenWindow();
            }, GameEventsPriority.Normal, string.Empty));
        };

        CheckForReminder(minLevel, maxAttempts, levelsBetween, ref attempts, ref lastLevel, callback);
    }

    static void CheckForReminder(int minLevel, int maxAttempts, int levelsBetween, ref int attempts, ref int lastLevel, Action callBack)
    {
        int level = MonoSingleton<StorageController>.Instance.Progress.Match3Level;
        // This early return means repeated checks on the same level queue the popup at most once.
        if (level == lastLevel)
            return;

        // Example with minLevel 5 and levelsBetween 3: after the popup shows at level 5, lastLevel
        // is 5, so levels 6 and 7 fail and level 8 or any later level passes.
        if (level == minLevel || (level > minLevel && level >= lastLevel + levelsBetween))
        {
            // A maxAttempts of 0 means there is no cap; otherwise showing stops once attempts
            // reaches maxAttempts.
            if (maxAttempts != 0 && maxAttempts <= attempts)
                return;

            // The counters are updated before callBack so that the callback saves the new values.
            lastLevel = level;
            attempts++;
            callBack();
        }
    }

    public static void RateUsProcess(RateUsLocation location = RateUsLocation.FromPopup)
    {
        AppUtils.OpenLinkInNewTab("https://play.google.com/store/apps/details?id=com.examplestudio.puzzlegame", false);
    }
}
