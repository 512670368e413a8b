// Stand-in for the game server's profile API (part of the server stand-in): the player's and other players' profiles, and changing name, comment and recommended unit.
using System.Collections.Generic;
using System.Text.Json.Nodes;
using static GameServerStandIn.PlayerState;

namespace GameServerStandIn
{
    /// <summary>
    /// A profile (PlayerProfile) is made from the player data: basic_info from the player and its
    /// units, equipment and arena rank, currency_info from its currencies, facility_info from its
    /// facilities (type: facility id, storage: production volume). Another player's (the seed's
    /// pvp_players) has no currency_info. Names are unique among the player and pvp_players.
    /// </summary>
    internal static class ProfileRoutes
    {
        private const int TopUnits = 5;

        [Routes]
        private static void Register()
        {
            GameServer.Route("player/getProfile", rq => Reply.Data(Own()));
            GameServer.Route("player/getGuestProfile", rq => Reply.Data(Guest(rq.Int("player_id"))));
            GameServer.Route("player/updateName", UpdateName);
            GameServer.Route("player/updateComment", rq => { S.Player["comment"] = rq.Str("comment"); return Reply.Empty(); });
            GameServer.Route("player/updateRecommendUnit", UpdateRecommendUnit);
        }

        private static JsonObject Own()
        {
            JsonObject p = S.Player;
            List<JsonNode> units = new List<JsonNode>(S.List("units"));
            units.Sort((a, b) => I(b["total_power"]).CompareTo(I(a["total_power"])));
            int equipment = 0;
            foreach (JsonNode e in S.List("equipments"))
                equipment += I(e["item_count"]);
            JsonArray facilities = new JsonArray();
            foreach (JsonNode f in S.List("facilities"))
                facilities.Add(new JsonObject { ["type"] = I(f["facility_id"]), ["amount_per_minute"] = 0, ["storage"] = I(f["production_volume"]) });
            JsonObject pvp = S.Rule("pvp");

            return new JsonObject
            {
                ["basic_info"] = Basic(p, units, equipment, I(pvp["rank"]), I(pvp["best_rank"])),
                ["currency_info"] = new JsonObject
                {
                    ["game_coin_1"] = L(p["game_coin_1"]),
                    ["elixir"] = L(p["elixir"]),
                    ["pf_coin_1"] = L(p["pf_coin_1"]),
                    ["paid_pf_coin_1"] = L(p["paid_pf_coin_1"]),
                    ["colosseo_coin"] = L(p["colosseo_coin"]),
                    ["dark_matter"] = S.Count(1),
                },
                ["elixir_old_info"] = new JsonArray(),
                ["elixir_info"] = new JsonObject { ["elixir"] = L(p["elixir"]), ["elixir_amount_per_minute"] = 0, ["total_elixir"] = L(p["elixir"]) },
                ["facility_info"] = facilities,
            };
        }

        private static JsonObject Guest(int playerId)
        {
            JsonObject p = S.Get("pvp_players", playerId);
            JsonObject basic = Basic(p, new List<JsonNode>((JsonArray)p["units"]), 0, I(p["colosseo_rank"]), I(p["colosseo_rank"]));
            basic["recommend_unit_id"] = I(UnionRoutes.ShownUnit(p)["unit_id"]);
            return new JsonObject
            {
                ["basic_info"] = basic,
                ["elixir_old_info"] = new JsonArray(),
                ["elixir_info"] = new JsonObject { ["elixir"] = 0, ["elixir_amount_per_minute"] = 0, ["total_elixir"] = 0 },
                ["facility_info"] = new JsonArray(),
            };
        }

        /// <summary>BasicInfo; top_units are the first TopUnits of units.</summary>
        private static JsonObject Basic(JsonObject p, List<JsonNode> units, int equipment, int rank, int bestRank)
        {
            JsonArray top = new JsonArray();
            int power = 0;
            foreach (JsonNode u in units)
            {
                if (top.Count < TopUnits) top.Add(I(u["unit_id"]));
                power += I(u["total_power"]);
            }
            return new JsonObject
            {
                ["id"] = I(p["id"]),
                ["name"] = p["name"].ToString(),
                ["comment"] = p["comment"] == null ? "" : p["comment"].ToString(),
                ["level"] = I(p["level"]),
                ["exp"] = I(p["exp"]),
                ["vip"] = I(p["vip"]),
                ["recommend_unit_id"] = I(p["recommend_unit_id"]),
                ["last_play_time"] = p["last_play_time"] == null ? Now() : p["last_play_time"].ToString(),
                ["unit_count"] = units.Count,
                ["total_power"] = power,
                ["equipment_count"] = equipment,
                ["pvp_rank"] = new JsonObject { ["rank"] = rank, ["best_rank"] = bestRank },
                ["top_units"] = top,
            };
        }

        /// <summary>An empty name, or one another player has, is an error answer.</summary>
        private static JsonNode UpdateName(Request rq)
        {
            string name = rq.Str("name");
            UnionRoutes.CheckName(name, "pvp_players");
            S.Player["name"] = name;
            return Reply.Empty();
        }

        /// <summary>One of the player's units becomes the recommended unit.</summary>
        private static JsonNode UpdateRecommendUnit(Request rq)
        {
            JsonObject unit = S.Get("units", rq.Int("player_unit_id"));
            S.Player["recommend_player_unit_id"] = I(unit["id"]);
            S.Player["recommend_unit_id"] = I(unit["unit_id"]);
            return Reply.Empty();
        }
    }
}
