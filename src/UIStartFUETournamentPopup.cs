/*
 * First-time tournament popup. Opening it tracks the tour_start_1 screen and tutorial step 2.
 * Start accepts the popup, requests the first-use level 50001, and starts match-3. Once the level
 * reports loaded, the completion flag is set, the configured reward is granted, and a
 * highest-priority reward popup is queued. Closing that popup opens the TournamentStart2 popup and
 * sets the TournamentStarted flag.
 */
using Assets.Scripts.Core;
using Match3Engine;

public class UIStartFUETournamentPopup : UISimplePopupWindow
{
    public override void OpenWindow()
    {
        base.OpenWindow();
        //analytics
        if (AnalyticsController.HasInstance)
        {
            AnalyticsController.Instance.TrackTournamentScreen("tour_start_1");
            AnalyticsController.Instance.TrackTournamentTutorialSequence(2);
        }
    }

    public void OnStartButtonClick()
    {
        OnAcceptButtonClick();

        // Nothing happens when loaded is false; otherwise the flag and rewards are applied before
        // the reward popup is shown at all.
        LevelLoadController.LoadFUELevel(50001, delegate (bool loaded)
        {
            if (loaded)
            {
                StorageController.Instance.Progress.AddFUEFlags(ProgressData.FUEFlags.TournamentLevelCompleted);

                M3TournamentReward fueReward = ResourceManager.GetTournamentSettings().fueReward;
                RewardsList rewards = new RewardsList(fueReward.rewards);
                rewards.ReceiveAllRewards(false);
                //show popup
                GameController.Instance.GardenSceneGameEventsQueue.Enqueue(new ShowPopupGameEvent<UITournamentRewardPopup>("TournamentReward", w => {

                    w.SetData(M3Tournaments.M3TournamentType.Day, fueReward);

                    //open popup callback
                    w.OpenPopup(x =>
                    {
                        var window = UIMainController.Instance.GetWindow<UIPopupWindow>("TournamentStart2");

                        window.OpenPopup(y => { });

                        //set FUE flag
                        StorageController.Instance.Progress.AddFUEFlags
                            (ProgressData.FUEFlags.TournamentStarted);

                    });

                }, GameEventsPriority.Highest, "fue"));
            }
        });

        // Match-3 start is requested right after the load request, outside its callback, so it
        // does not wait for loaded.
        SceneLoader.Instance.TryStartMatch3();
    }
}
