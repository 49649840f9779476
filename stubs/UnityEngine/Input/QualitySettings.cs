// Stand-in for UnityEngine's QualitySettings (Unity engine, not served by any registry): holds the settings the game sets.
namespace UnityEngine
{
    public static class QualitySettings
    {
        /// <summary>Vertical blanks to wait between frames; 0 means no vsync. Nothing is drawn, so it is only held.</summary>
        public static int vSyncCount { get; set; } = 1;
    }
}
