// Stand-in for the Area730 Android local notifications plugin (Area730.Notifications): a plain stand-in of a notification service.
// Scheduled notifications are kept in a list, and cancelAll empties it; nothing is shown.
using System.Collections.Generic;

namespace Area730.Notifications
{
    /// <summary>
    /// Scheduling keeps the notification in a list and drops any earlier one with the same id;
    /// cancelAll empties that list. Unlike the plugin, which schedules real Android notifications,
    /// this stub never shows any.
    /// </summary>
    public static class AndroidNotifications
    {
        private static readonly List<Notification> _scheduled = new List<Notification>();

        public static void scheduleNotification(Notification notification)
        {
            _scheduled.RemoveAll(x => x.Id == notification.Id);
            _scheduled.Add(notification);
        }

        public static void cancelAll()
        {
            _scheduled.Clear();
        }
    }

    public class Notification
    {
        internal Notification(int id, string title, string body, long delayMilliseconds, string smallIcon, string largeIcon)
        {
            Id = id;
            Title = title;
            Body = body;
            DelayMilliseconds = delayMilliseconds;
            SmallIcon = smallIcon;
            LargeIcon = largeIcon;
        }

        internal int Id { get; private set; }
        internal string Title { get; private set; }
        internal string Body { get; private set; }
        internal long DelayMilliseconds { get; private set; }
        internal string SmallIcon { get; private set; }
        internal string LargeIcon { get; private set; }
    }

    public class NotificationBuilder
    {
        private readonly int _id;
        private readonly string _title;
        private readonly string _body;
        private long _delay;
        private string _smallIcon;
        private string _largeIcon;

        public NotificationBuilder(int id, string title, string body)
        {
            _id = id;
            _title = title;
            _body = body;
        }

        public NotificationBuilder setDelay(long delayMilliseconds)
        {
            _delay = delayMilliseconds;
            return this;
        }

        public NotificationBuilder setSmallIcon(string iconName)
        {
            _smallIcon = iconName;
            return this;
        }

        public NotificationBuilder setLargeIcon(string iconName)
        {
            _largeIcon = iconName;
            return this;
        }

        public Notification build()
        {
            return new Notification(_id, _title, _body, _delay, _smallIcon, _largeIcon);
        }
    }
}
