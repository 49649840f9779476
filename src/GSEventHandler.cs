/// <summary>
/// Forwards game-server notifications to game singletons, and each handler skips its work when the
/// controller it needs, or the incoming data, is missing. Check data sends Facebook payments to the
/// payment system, validates the next mobile-store purchase and updates the message count.
/// Tournament data and reconnection go to the tournaments controller, and a timer update may show
/// the daily bonus window.
/// </summary>
public class GSEventHandler : IGameServerEventHandler
{
    public void OnCheckDataReceived(CheckData checkData)
    {
        OnNewFBPaymentsReceived(checkData.payments);
        ValidateNextIAP();
        // The message count is requests plus gifts, e.g. 2 requests and 3 gifts give 5.
        int newMessages = checkData.requests + checkData.gifts;
        SimpleMonoSingleton<MessagesManager>.Instance.UpdateMessagesCount(newMessages);
    }

    public void OnM3TournamentDataReceived(System.Collections.Generic.List<M3Tournaments.M3TournamentDTO> m3Tournaments)
    {
        // Requires the game controller, its tournaments object and the list to be present,
        // otherwise the update is dropped.
        if (GameController.HasInstance && GameController.Instance.M3Tournaments != null &&
            m3Tournaments != null)
        {
            GameController.Instance.M3Tournaments.UpdateTournaments(m3Tournaments);
        }
    }

    public void OnGameServerTimerUpdated()
    {
        if (GameController.HasInstance && GameController.Instance.DailyBonus != null)
        {
            GameController.Instance.DailyBonus.TryShowDailyBonusWindow();
        }
    }

    public void ConnectionStatusChanged(bool isConnected)
    {
        if (isConnected && GameController.HasInstance && GameController.Instance.M3Tournaments != null)
        {
            GameController.Instance.M3Tournaments.OnConnected();
        }
    }

    private void OnNewFBPaymentsReceived(System.Collections.Generic.List<FBPaymentDTO> paymentsData)
    {
        if (!IapController.HasInstance)
        {
            return;
        }

        // The type of the active payment system decides which action applies, so each of these two
        // steps does nothing for the other payment system.
        var fb = IapController.Instance.PaymentSystem as FBPaymentSystem;
        if (fb != null)
        {
            fb.CheckPaymentsOnServer(paymentsData);
        }
    }

    private void ValidateNextIAP()
    {
        if (!IapController.HasInstance)
        {
            return;
        }

        var mobile = IapController.Instance.PaymentSystem as MobileStorePaymentSystem;
        if (mobile != null)
        {
            mobile.ValidateNext();
        }
    }
}
