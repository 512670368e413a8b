// Stand-in for Unity's UnityEngine.Caching: remembers (in memory) which bundle versions the UnityWebRequest stand-in downloaded.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Caching
    {
        /// <summary>
        /// These entries live only in process memory and are lost when the process ends; Unity's
        /// cache persists on disk.
        /// </summary>
        private static readonly HashSet<string> s_Cached = new HashSet<string>();

        public static bool ready { get { return true; } }

        public static bool IsVersionCached(string url, Hash128 hash)
        {
            lock (s_Cached) return s_Cached.Contains(Key(url, hash));
        }

        public static bool CleanCache()
        {
            lock (s_Cached) s_Cached.Clear();
            return true;
        }

        internal static void MarkCached(string url, Hash128 hash)
        {
            lock (s_Cached) s_Cached.Add(Key(url, hash));
        }

        private static string Key(string url, Hash128 hash)
        {
            int q = url.IndexOf('?');
            return (q < 0 ? url : url.Substring(0, q)) + "#" + hash;
        }
    }
}
