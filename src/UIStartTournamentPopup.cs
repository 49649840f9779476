/*
 * Tournament start popup: opening logs the tour_start_2 screen when analytics exists, and start
 * accepts the popup and triggers the tournament action.
 */
using Match3Engine;

public class UIStartTournamentPopup : UISimplePopupWindow
{
    public override void OpenWindow()
    {
        base.OpenWindow();

        //analytics
        if (AnalyticsController.HasInstance)
        {
            AnalyticsController.Instance.TrackTournamentScreen("tour_start_2");
        }
    }

    public void OnStartButtonClick()
    {
        OnAcceptButtonClick();

        GameController.Instance.M3Tournaments.OnTournamentAction();
    }
}
