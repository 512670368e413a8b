// Stand-in for Unity's UnityEngine.Application, NetworkReachability, SystemInfo, Screen and SleepTimeout: plain values; data folders under UNITY_DATA_PATH (default ./.unitydata).
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        /// <summary>Set by Quit(); the host stops its frame loop when it sees it.</summary>
        public static bool isQuitting { get; internal set; }

        public static bool isPlaying { get { return true; } }

        public static NetworkReachability internetReachability
        {
            // Fixed here; Unity reports the device's current connection, including NotReachable
            // when offline.
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static void Quit()
        {
            isQuitting = true;
        }

        public static void OpenURL(string url)
        {
            // Only logs here; Unity opens the URL in the system browser.
            Debug.Log("Application.OpenURL: " + url);
        }

        private static string BasePath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                return Path.GetFullPath(string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), ".unitydata") : env);
            }
        }

        private static string Folder(string name)
        {
            string path = Path.Combine(BasePath, name);
            Directory.CreateDirectory(path);
            return path;
        }

        public static string persistentDataPath { get { return Folder("persistent"); } }

        public static string streamingAssetsPath { get { return Folder("StreamingAssets"); } }
    }

    public static class SystemInfo
    {
        /// <summary>-1: no battery reported (as on a desktop).</summary>
        public static float batteryLevel { get { return -1f; } }

        public static string deviceModel { get { return Environment.MachineName; } }

        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed 1280 by 720 here; Unity returns the current window or display size.
        /// </summary>
        public static int width { get { return 1280; } }

        public static int height { get { return 720; } }

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }
}
