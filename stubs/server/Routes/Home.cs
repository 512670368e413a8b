// Stand-in for the game server's home API (part of the server stand-in): the my-page data and the menu badges.
using System;
using System.Text.Json.Nodes;
using static GameServerStandIn.PlayerState;

namespace GameServerStandIn
{
    internal static class HomeRoutes
    {
        [Routes]
        private static void Register()
        {
            GameServer.Route("home/index", rq => new JsonObject
            {
                ["player_manage_data"] = S.Root["player_manage"].DeepClone(),
                ["player_data"] = S.Player.DeepClone(),
                ["proposals"] = S.List("proposals").DeepClone(),
                ["player_facilities"] = S.List("facilities").DeepClone(),
                ["inspection_units"] = new JsonArray(),
            });
            GameServer.Route("home/badge", Badge);
        }

        /// <summary>
        /// Home_Badge: presents not yet received, missions whose reward waits (status 1), gachas with a
        /// free draw left; the stand-in has nothing behind the other badges.
        /// </summary>
        private static JsonNode Badge(Request rq)
        {
            return Reply.Data(new JsonObject
            {
                ["alchemyBadge"] = false,
                ["auctionGachaBadge"] = false,
                ["colosseoBadge"] = false,
                ["darkMatterBadge"] = false,
                ["eventQuestBadge"] = false,
                ["gachaBadge"] = Any("gachas", r => I(r["free_num"]) > 0),
                ["magicStoneFundMinigBadge"] = false,
                ["missionBadge"] = Any("missions", r => I(r["status"]) == MissionRoutes.Cleared),
                ["presentBadge"] = Any("presents", r => I(r["is_received"]) == 0),
            });
        }

        private static bool Any(string list, Func<JsonNode, bool> test)
        {
            foreach (JsonNode r in S.List(list))
            {
                if (test(r)) return true;
            }
            return false;
        }
    }
}
