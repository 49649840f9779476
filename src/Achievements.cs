/*
 * Turns game progress into social achievement reports and keeps its counters in the stored
 * progress record. A no-fail streak grows once for each newly completed level and is reset by the
 * lose-life event subscribed in Init. Streak milestones, tutorial completion, booster unlocks and
 * repeated booster use each map to an achievement id. Every report goes through
 * TryReportAchievement, which skips ids already recorded as completed.
 */
using Assets.Scripts.Core;
using UnityEngine;

public class Achievements : MonoSingleton<Achievements>
{
    /// <summary>
    /// Subscribing here ties the streak reset to every life lost; without it the streak would only
    /// grow.
    /// </summary>
    protected override void Init()
    {
        MonoSingleton<GameController>.Instance.OnLoseLife.AddListener(LoseLife);
    }

    public void LevelComleted(int level)
    {
        // Completing the same level as the last recorded one is ignored, so replaying a level
        // neither extends the streak nor reports again; finishing level 20 reports tutorial
        // completion.
        if (MonoSingleton<StorageController>.Instance.Progress.LastLevelCompleted != level)
        {
            if (level == 20)
            {
                TryReportAchievement(SocialServices.AchievementIds.CompleteTutorial);
            }

            MonoSingleton<StorageController>.Instance.Progress.LastLevelCompleted = level;
            MonoSingleton<StorageController>.Instance.Progress.LevelsInRowWithOutFail++;
            // Only exact counts report: a streak going from 2 to 3 fires the 3-level achievement,
            // while 4 or 6 report nothing.
            switch (MonoSingleton<StorageController>.Instance.Progress.LevelsInRowWithOutFail)
            {
                case 3:
                    TryReportAchievement(SocialServices.AchievementIds.Complete3LevelWithOutFail);
                    break;
                case 5:
                    TryReportAchievement(SocialServices.AchievementIds.Complete5LevelWithOutFail);
                    break;
                case 10:
                    TryReportAchievement(SocialServices.AchievementIds.Complete10LevelWithOutFail);
                    break;
                case 15:
                    TryReportAchievement(SocialServices.AchievementIds.Complete15LevelWithOutFail);
                    break;
            }
        }
    }

    public void TryReportAchievement(SocialServices.AchievementIds id)
    {
        // Checks only the locally stored completed set; this method does not add to it.
        if (!MonoSingleton<StorageController>.Instance.Progress.CompletedAchievements.ContainsKey(id))
        {
            SocialServices.CompleteAchievement(id);
        }
    }

    public void LoseLife()
    {
        MonoSingleton<StorageController>.Instance.Progress.LevelsInRowWithOutFail = 0;
    }

    public void TrackUseBooster(BoosterType type)
    {
        if (BoostFueIsCompleted(type))
        {
            TryReportAchievement(SocialServices.AchievementIds.UseAnyPowerOutsideTutorial);
        }
    }

    /// <summary>
    /// The first use of a booster type records it with a count of 1 and returns false, so only the
    /// second and later uses report UseAnyPowerOutsideTutorial. The counter is not incremented
    /// after that.
    /// </summary>
    private bool BoostFueIsCompleted(BoosterType type)
    {
        if (MonoSingleton<StorageController>.Instance.Progress.BoostsUsedCounter.ContainsKey(type.ToString()))
        {
            return true;
        }
        
        MonoSingleton<StorageController>.Instance.Progress.BoostsUsedCounter.Add(type.ToString(), 1);
        return false;
    }

    public void BoosterUnlocked(BoosterType type)
    {
        // DynamiteAndLightning reports both the Lightning and the Dynamite achievements; types
        // without a case report nothing.
        switch (type)
        {
            case BoosterType.Bomb:
            case BoosterType.TwoBombs:
                TryReportAchievement(SocialServices.AchievementIds.UnlockWatermelon);
                break;
            case BoosterType.Dynamite:
                TryReportAchievement(SocialServices.AchievementIds.UnlockPumpkin);
                break;
            case BoosterType.Hammer:
                TryReportAchievement(SocialServices.AchievementIds.UnlockHammer);
                break;
            case BoosterType.Lightning:
                TryReportAchievement(SocialServices.AchievementIds.UnlockFruitMix);
                break;
            case BoosterType.Warhead:
                TryReportAchievement(SocialServices.AchievementIds.UnlockTnTbarre);
                break;
            case BoosterType.DynamiteAndLightning:
                TryReportAchievement(SocialServices.AchievementIds.UnlockFruitMix);
                TryReportAchievement(SocialServices.AchievementIds.UnlockPumpkin);
                break;
        }
    }
}
