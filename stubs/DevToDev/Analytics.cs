// Stand-in for the devtodev SDK's Analytics class (DevToDev): a plain stand-in of an analytics service, no network.
// It accepts the calls, keeps the user id the game sets, and writes each event to the log when logging is on.
using System.Collections.Generic;
using UnityEngine;

namespace DevToDev
{
    public static class Analytics
    {
        private static bool _logActive;
        private static bool _initialized;

        public static string UserId { get; set; }

        public static void SetActiveLog(bool isActive)
        {
            _logActive = isActive;
        }

        /// <summary>
        /// The secret key is ignored in this stub, while the devtodev SDK needs it, along with the
        /// app key, to reach its service.
        /// </summary>
        public static void Initialize(string appKey, string secretKey)
        {
            _initialized = true;
            Log("Initialize " + appKey);
        }

        public static void CurrentLevel(int level)
        {
            Log("CurrentLevel " + level);
        }

        public static void LevelUp(int level, Dictionary<string, int> resources)
        {
            // Only the level is logged here. The resources dictionary is dropped, unlike the
            // devtodev SDK, which reports it with the level-up event.
            Log("LevelUp " + level);
        }

        public static void Tutorial(int step)
        {
            Log("Tutorial " + step);
        }

        public static void StartProgressionEvent(string locationName, LocationEventParams eventParams)
        {
            Log("StartProgressionEvent " + locationName);
        }

        public static void EndProgressionEvent(string locationName, LocationEventParams eventParams)
        {
            Log("EndProgressionEvent " + locationName);
        }

        public static void RealPayment(string transactionId, float inAppPrice, string inAppName, string inAppCurrencyISOCode)
        {
            Log("RealPayment " + inAppName + " " + inAppPrice + " " + inAppCurrencyISOCode);
        }

        public static void CurrencyAccrual(int amount, string currencyName, AccrualType accrualType)
        {
            Log("CurrencyAccrual " + amount + " " + currencyName + " " + accrualType);
        }

        public static void InAppPurchase(string purchaseId, string purchaseType, int purchaseAmount, int purchasePrice, string purchaseCurrency)
        {
            Log("InAppPurchase " + purchaseId + " " + purchaseAmount + " " + purchasePrice + " " + purchaseCurrency);
        }

        public static void CustomEvent(string eventName, CustomEventParams eventParams)
        {
            Log("CustomEvent " + eventName + " " + eventParams);
        }

        private static void Log(string message)
        {
            if (_logActive)
            {
                Debug.Log("[DevToDev] " + message + (_initialized ? string.Empty : " (not initialized)"));
            }
        }
    }
}
