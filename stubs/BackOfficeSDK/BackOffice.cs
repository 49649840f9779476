// Stand-in for the BackOffice analytics SDK's BackOffice class (BackOfficeSDK): a plain stand-in of an analytics service, no network.
// It keeps the last values the game sets and writes each event to the log when LogEnable is on.
using UnityEngine;

namespace BackOfficeSDK
{
    public static class BackOffice
    {
        private static string _appId;

        public static bool LogEnable { get; set; }

        public static string Referrer { get; set; }

        public static string GameUserId { get; set; }

        public static string TrackerId { get; set; }

        public static string PushToken { get; set; }

        public static void AppOpen(string appId)
        {
            _appId = appId;
            Log("AppOpen " + appId);
        }

        public static void Purchase(float price, string currency, string productId)
        {
            Log("Purchase " + productId + " " + price + " " + currency);
        }

        public static void SendEvent(string eventName, CustomParams customParams)
        {
            Log("SendEvent " + eventName + (customParams == null ? string.Empty : " " + customParams));
        }

        private static void Log(string message)
        {
            if (LogEnable)
            {
                Debug.Log("[BackOffice] " + message);
            }
        }
    }
}
