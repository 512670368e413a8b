// Stand-in for the game server's VIP API (part of the server stand-in): the player's VIP data and the next level's threshold (seed vip_levels).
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
            foreach (JsonNode v in (JsonArray)S.Root["vip_levels"])
            {
                if (I(v[0]) == I(S.Player["vip"]) + 1)
                    next = new JsonObject { ["id"] = I(v[0]), ["total_pf_coin_1"] = I(v[1]), ["created"] = "", ["modified"] = "" };
            }
            return Reply.Data(new JsonObject { ["playerData"] = S.Player.DeepClone(), ["next_vip_data"] = next });
        }
    }
}
