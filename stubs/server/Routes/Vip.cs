// Stand-in for the game server's VIP API (part of the server stand-in): the player's VIP data and the next level's threshold (master_vip).
using System.Text.Json.Nodes;
using static GameServerStandIn.PlayerState;

namespace GameServerStandIn
{
    internal static class VipRoutes
    {
        [Routes]
        private static void Register()
        {
            GameServer.Route("vip/top", Top, false);
        }

        private static JsonNode Top(Request rq)
        {
            JsonObject next = new JsonObject();
            string[] v = Row("master_vip", I(S.Player["vip"]) + 1);
            if (v != null)
                next = new JsonObject { ["id"] = int.Parse(v[0]), ["total_pf_coin_1"] = int.Parse(v[1]), ["created"] = "", ["modified"] = "" };
            return Reply.Data(new JsonObject { ["playerData"] = S.Player.DeepClone(), ["next_vip_data"] = next });
        }
    }
}
