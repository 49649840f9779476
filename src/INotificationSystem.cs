// A platform's local notifications (Android, Facebook canvas), driven by NotificationsController.
public interface INotificationSystem
{
    void RegisterForNotifications();

    void CancelAllLocalNotifications();

    void ScheduleLocalNotification(LocalNotification localNotification);
}
