// Receives what RemoteNotifications hears from the push service: a push received, the device's push token, or a token error.
public interface IRemoteNotificationsEventHandler
{
    void OnPNReceived();

    void OnPNTokenReceived(string pushToken);

    void OnPNTokenError(string error);
}
