/*
 * Plain data for one reminder: title, text and absolute scheduled time in seconds.
 */
using UnityEngine;

public class LocalNotification {

	public string notificationTitle;
	public string notificationText;
	public int scheduledTime;

	public LocalNotification()
	{
	
	}

}
