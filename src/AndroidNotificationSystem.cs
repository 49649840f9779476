/*
 * Android backend that turns each LocalNotification into an Area730 notification. It converts the
 * absolute time into a delay from now and numbers notifications with a counter kept in
 * PlayerPrefs.
 */
using UnityEngine;
using Area730.Notifications;


public class AndroidNotificationSystem : INotificationSystem {
    const string PP_ANDROID_LAST_NOTIFICATION_ID = "AndroidLastNotificationId";




public AndroidNotificationSystem()
{

}

public void CancelAllLocalNotifications()
{
	AndroidNotifications.cancelAll();
}

public void RegisterForNotifications()
{
	
}

public void ScheduleLocalNotification(LocalNotification localNotification)
{
	NotificationBuilder builder = new NotificationBuilder(
		GetNextId(), // notification id
		localNotification.notificationTitle,  // notification title
		localNotification.notificationText  // notification message
	);
	// scheduledTime is absolute seconds, so subtracting now gives the seconds left to wait, and
	// setDelay takes milliseconds.
	var delta = localNotification.scheduledTime - DateTimeUtils.GetCurrentTime();
	builder.setDelay(delta * 1000L);
	builder.setSmallIcon("ic_stat_small");
	builder.setLargeIcon("ic_stat_large2");
    AndroidNotifications.scheduleNotification(builder.build());	

}

    int GetNextId()
    {
        // The first id is 1. After that, each call returns the stored value plus one and saves it,
        // and cancelAll does not reset the counter.
        int id = 1;
        if (PlayerPrefs.HasKey(PP_ANDROID_LAST_NOTIFICATION_ID))
        {
            id = PlayerPrefs.GetInt(PP_ANDROID_LAST_NOTIFICATION_ID);
            id++;
        }
        PlayerPrefs.SetInt(PP_ANDROID_LAST_NOTIFICATION_ID, id);
        return id;
    }
}
