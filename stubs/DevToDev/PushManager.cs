// Stand-in for the devtodev SDK's PushManager, PushMessage and ActionButton (DevToDev): a plain stand-in of a push service, no network.
// Enabling pushes registers this device at once: PushTokenReceived gets a local token. No push ever arrives.
using System;
using System.Collections.Generic;

namespace DevToDev
{
    public static class PushManager
    {
        public const string LocalPushToken = "local-push-token";

        private static bool _enabled;

        public static Action<IDictionary<string, string>> PushReceived;

        public static Action<PushMessage, ActionButton> PushOpened;

        public static Action<string> PushTokenFailed;

        public static Action<string> PushTokenReceived;

        public static bool PushNotificationsEnabled
        {
            get { return _enabled; }
            set
            {
                bool wasEnabled = _enabled;
                _enabled = value;
                if (value && !wasEnabled && PushTokenReceived != null)
                {
                    PushTokenReceived(LocalPushToken);
                }
            }
        }
    }

    public class PushMessage
    {
    }

    public class ActionButton
    {
    }
}
