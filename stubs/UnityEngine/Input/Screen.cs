// Stand-in for UnityEngine's Screen, Resolution and SleepTimeout (Unity engine, not served by any registry): a fixed 1080x1920 portrait phone screen.
namespace UnityEngine
{
    public static class Screen
    {
        private const int DefaultWidth = 1080;
        private const int DefaultHeight = 1920;

        public static int width { get { return DefaultWidth; } }
        public static int height { get { return DefaultHeight; } }

        public static Resolution currentResolution
        {
            get { return new Resolution { width = DefaultWidth, height = DefaultHeight }; }
        }

        /// <summary>Seconds before the screen dims, or one of the SleepTimeout values.</summary>
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
