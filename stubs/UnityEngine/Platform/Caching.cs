// Stand-in for UnityEngine's Caching (Unity engine, not served by any registry): the download cache that WWW.LoadFromCacheOrDownload fills, kept in memory by url and version.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Caching
    {
        private static readonly Dictionary<string, byte[]> Entries = new Dictionary<string, byte[]>();
        private static readonly object Gate = new object();

        /// <summary>The cache is always ready.</summary>
        public static bool ready
        {
            get { return true; }
        }

        /// <summary>Seconds an unused entry may stay in the cache.</summary>
        public static int expirationDelay { get; set; } = 150 * 24 * 60 * 60;

        public static bool IsVersionCached(string url, int version)
        {
            lock (Gate)
                return Entries.ContainsKey(Key(url, version));
        }

        /// <summary>Empties the cache; true when it could.</summary>
        public static bool ClearCache()
        {
            lock (Gate)
                Entries.Clear();
            return true;
        }

        internal static byte[] Find(string url, int version)
        {
            byte[] data;
            lock (Gate)
                return Entries.TryGetValue(Key(url, version), out data) ? data : null;
        }

        internal static void Store(string url, int version, byte[] data)
        {
            lock (Gate)
                Entries[Key(url, version)] = data;
        }

        private static string Key(string url, int version)
        {
            return version + "|" + url;
        }
    }
}
