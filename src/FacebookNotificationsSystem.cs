/*
 * Sends reminders to the game server as Facebook notifications, passing only the title and a
 * delay; cancel and register do nothing.
 */
using UnityEngine;


public class FacebookNotificationsSystem : INotificationSystem{


    public FacebookNotificationsSystem() {
    
    }

    public void CancelAllLocalNotifications() {
    }

    public void RegisterForNotifications() {
    }

    public void ScheduleLocalNotification(LocalNotification localNotification) {
        int delay = 0;
    if (localNotification.scheduledTime > 0)
    {
        delay = localNotification.scheduledTime - DateTimeUtils.GetCurrentTime();
    }

    // An unset time or one already past gives no positive delay, so nothing is sent.
    if (delay > 0)
    {
        GameServer.Instance.ScheduleFBNotification(localNotification.notificationTitle, delay);
    }
    }



}
