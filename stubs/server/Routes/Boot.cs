// Stand-in for the game server's boot API (part of the server stand-in): boot/version answers the client version the server accepts (GameServer.Version).
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
    internal static class BootRoutes
    {
        [Routes]
        private static void Register()
        {
            GameServer.Route("boot/version", Version);
        }

        /// <summary>
        /// Boot_Version: a judgeVersion, one version string per platform. The client sends its own
        /// version and platform and compares its version with the one for its platform.
        /// </summary>
        private static JsonNode Version(Request rq)
        {
            return Reply.Data(new JsonObject { ["ios"] = GameServer.Version, ["android"] = GameServer.Version });
        }
    }
}
