// Stand-in for UnityEngine.Application and its enums (Unity engine, not served by any registry): paths set by
// the stand-in player (UnityEngine.StandIn.Player), the platform the stand-in runs on, the system language
// (from the UI culture), the log event, and Quit/OpenURL, which only log (Quit also sets Player.QuitRequested).
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    // Unity's numbers for the languages the stand-in can report.
    public enum SystemLanguage
    {
        Arabic = 1,
        English = 10,
        Russian = 30,
        Unknown = 42
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        internal static string s_PersistentDataPath;
        internal static bool s_QuitRequested;
        private static int s_TargetFrameRate = -1;
        [ThreadStatic] private static bool s_InLogCallback;

        public static event LogCallback logMessageReceived;

        public static event LogCallback logMessageReceivedThreaded;

        internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
        {
            if (s_InLogCallback)
                return;
            s_InLogCallback = true;
            try
            {
                logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
                logMessageReceived?.Invoke(condition, stackTrace, type);
            }
            catch (Exception e)
            {
                Console.Out.WriteLine("[Exception] in a log handler: " + e);
            }
            finally
            {
                s_InLogCallback = false;
            }
        }

        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar); }
        }

        public static string persistentDataPath
        {
            get
            {
                string path = s_PersistentDataPath ?? Path.Combine(dataPath, "PersistentData");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

        public static string absoluteURL { get { return string.Empty; } }

        /// <summary>
        /// Fixed at LinuxPlayer whatever system the process runs on, where Unity reports the actual
        /// player or editor platform.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        // The language of the process's UI culture.
        public static SystemLanguage systemLanguage
        {
            get
            {
                // Only Arabic, English and Russian are told apart, so a French UI culture gives
                // Unknown here, where Unity gives French.
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "ar":
                        return SystemLanguage.Arabic;
                    case "en":
                        return SystemLanguage.English;
                    case "ru":
                        return SystemLanguage.Russian;
                    default:
                        return SystemLanguage.Unknown;
                }
            }
        }

        public static bool isEditor { get { return false; } }

        public static bool isPlaying { get { return true; } }

        /// <summary>
        /// A fixed string, where Unity returns the version set in the player settings.
        /// </summary>
        public static string version { get { return "1.0"; } }

        /// <summary>
        /// Always reports a local network, even with no connection, where Unity reports the
        /// device's actual reachability.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static int targetFrameRate
        {
            get { return s_TargetFrameRate; }
            set { s_TargetFrameRate = value; }
        }

        public static void OpenURL(string url)
        {
            Debug.Log("[Application] OpenURL " + url);
        }

        public static void Quit()
        {
            s_QuitRequested = true;
            Debug.Log("[Application] Quit");
        }

        // No advertising identifier on this platform: Unity answers false and never calls back.
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            return false;
        }

        internal static void Reset()
        {
            s_QuitRequested = false;
            s_TargetFrameRate = -1;
            logMessageReceived = null;
            logMessageReceivedThreaded = null;
        }
    }
}
