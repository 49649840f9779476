/*
 * Decides whether to queue a level feedback popup. It needs loaded saves, enough time since the
 * last feedback, and the settings' approval for the current level and seed. On success the popup
 * is queued at highest priority, and the last-feedback time is stamped only when the popup
 * actually opens. The IGameUnit hooks are empty.
 */
using Assets.Scripts.Core;
using UnityEngine;

public class UserFeedbackController : IGameUnit
{
    public bool TryDisplayLevelFeedbackWindow()
    {
        if (!StorageController.HasInstance || StorageController.Instance.SavesData == null)
            return false;

        UsersFeedbackSettings settings = ResourceManager.GetUserFeedbackSettings();
        UserFeedbackBlock feedback = StorageController.Instance.SavesData.UF;

        // With last time 1000 and delay 3600, every call returns false until time 4600.
        if (DateTimeUtils.GetCurrentTime() < feedback.lastLevelFeedbackTime + settings.MinDelayInSeconds)
        {
            return false;
        }

        // The seed is regenerated and stored on each check past the delay, even when display is
        // then declined.
        feedback.levelSeed = settings.GetRandomSeed(feedback.levelSeed);
        int level = StorageController.Instance.Progress.Match3Level;
        if (!settings.ShouldDisplay(level, feedback.levelSeed))
            return false;
        GameController.Instance.GardenSceneGameEventsQueue.Enqueue(new ShowPopupGameEvent<UILevelFeedbackWindow>("LevelFeedback",
        x =>
        {
            feedback.lastLevelFeedbackTime = DateTimeUtils.GetCurrentTime();
            x.OpenWindow();
            x.SetData(level);
        }, GameEventsPriority.Highest, string.Empty));
        return true;
    }

    #region Realization of IGameUnit

    public void OnGameReset()
    {
    }

    public void OnGameStart()
    {
    }

    public void OnLevelChanged(string levelName)
    {
    }
    #endregion
}
