// Stand-in for the network path of Unity's web requests (no Unity type): sends the game's "*.example" hosts to GAME_SERVER_URL, or fails them like a network failure when it is not set.
using System;

namespace UnityEngine.Networking
{
    public static class ServerUrl
    {
        /// <summary>The URL to call instead of url, or null (with error set) when the request must fail.</summary>
        public static string Rewrite(string url, out string error)
        {
            error = null;
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                error = "Cannot resolve destination host";
                return null;
            }
            if (!uri.Host.EndsWith(".example", StringComparison.OrdinalIgnoreCase)) return url;
            string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (string.IsNullOrEmpty(server))
            {
                error = "Cannot resolve destination host";
                return null;
            }
            return server.TrimEnd('/') + uri.PathAndQuery;
        }
    }
}
