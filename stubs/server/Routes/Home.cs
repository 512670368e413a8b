// Stand-in for the game server's home API (part of the server stand-in): the my-page data and the menu badges.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using static GameServerStandIn.PlayerState;

namespace GameServerStandIn
{
    internal static class HomeRoutes
    {
        /// <summary>The fealty past which InspectionControll raises a unit's no more.</summary>
        private const int MaxFealty = 500;

        [Routes]
        private static void Register()
        {
            GameServer.Route("home/index", rq => new JsonObject
            {
                ["player_manage_data"] = S.Root["player_manage"].DeepClone(),
                ["player_data"] = S.Player.DeepClone(),
                ["proposals"] = S.List("proposals").DeepClone(),
                ["player_facilities"] = S.List("facilities").DeepClone(),
                ["inspection_units"] = new JsonArray(S.List("units").Where(Due).Select(u => u.DeepClone()).ToArray()),
            });
            GameServer.Route("home/badge", Badge);
        }

        /// <summary>A unit due for inspection (the fealty icon): below MaxFealty and last raised on an earlier day.</summary>
        private static bool Due(JsonNode unit)
        {
            return I(unit["fealty"]) < MaxFealty && string.CompareOrdinal(unit["last_fealty_up_time"].ToString().Substring(0, 10), Now().Substring(0, 10)) < 0;
        }

        /// <summary>
        /// Home_Badge, from the state each screen reads: presents not yet received, missions whose
        /// reward waits (status 1), gachas (and auction gachas) with a free draw left, an alchemy make
        /// left and paid for, a dark matter round open with dark matter (item 1) and stones for the
        /// next flask, a mining camp in service with stock, arena matches left, a limited quest with
        /// attempts left.
        /// </summary>
        private static JsonNode Badge(Request rq)
        {
            JsonObject fund = MagicStoneFundRoutes.Fund;
            return Reply.Data(new JsonObject
            {
                ["alchemyBadge"] = I(fund["alchemy_rest"]) > 0 && S.Count(Stones) >= MagicStoneFundRoutes.AlchemyPrice,
                ["auctionGachaBadge"] = Any("gachas", r => r["gacha_type"].ToString() == "auction_gacha" && I(r["free_num"]) > 0),
                ["colosseoBadge"] = I(S.Player["pvp_point"]) > 0,
                ["darkMatterBadge"] = S.Count(1) > 0 && S.Count(Stones) >= MagicStoneFundRoutes.DarkMatterStones
                    && I(fund["dark_matter_got"]) < MagicStoneFundRoutes.DarkMatterDraws
                    && (MagicStoneFundRoutes.Pot(1) || MagicStoneFundRoutes.Pot(2) || MagicStoneFundRoutes.Pot(3)),
                ["eventQuestBadge"] = Any("quests", r => r["type"].ToString() == "limited" && QuestRoutes.Remaining((JsonObject)r, QuestRoutes.Rule(I(r["quest_id"]))) > 0),
                ["gachaBadge"] = Any("gachas", r => I(r["free_num"]) > 0),
                ["magicStoneFundMinigBadge"] = Any("facilities", r => MagicStoneFundRoutes.MiningCamps.Contains(I(r["facility_id"]))
                    && r["valid_term"].ToString().Length > 0 && I(r["production_volume"]) > 0),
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
