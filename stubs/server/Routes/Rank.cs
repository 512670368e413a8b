// Stand-in for the game server's ranking API (part of the server stand-in): the player and the seed's arena players ranked by arena rank, deck power, best unit power, one unit's power or a gacha's points.
using System.Collections.Generic;
using System.Text.Json.Nodes;
using static GameServerStandIn.PlayerState;

namespace GameServerStandIn
{
    internal static class RankRoutes
    {
        private const int TopCount = 10;

        [Routes]
        private static void Register()
        {
            GameServer.Route("ranking/getList", GetList, false);
        }

        /// <summary>One ranked player: the value it is ranked by and its RankData.</summary>
        private class Entry
        {
            public int Value;
            public JsonObject Row;
        }

        private static JsonObject Row(int playerId, string name, int level, int playerType, int unitId, int power)
        {
            return new JsonObject
            {
                ["player_id"] = playerId,
                ["name"] = name,
                ["level"] = level,
                ["player_type"] = playerType,
                ["recommend_unit_id"] = unitId,
                ["total_power"] = power,
            };
        }

        /// <summary>
        /// The value a player is ranked by for type (0 arena rank, 1 deck power, 2 best unit power,
        /// 3 the power of unit targetId, 4 the points in gacha targetId), or null when the player has
        /// no such value; unitId is the unit ranked by types 2 and 3 (the row's icon and power are
        /// that unit's; type 4's power is the points).
        /// </summary>
        private static int? Value(int type, int targetId, int rank, int deckPower, IEnumerable<JsonNode> units, int? points, ref int unitId)
        {
            int best = 0;
            int bestId = unitId;
            int? unitPower = null;
            foreach (JsonNode u in units)
            {
                if (I(u["total_power"]) > best) { best = I(u["total_power"]); bestId = I(u["unit_id"]); }
                if (I(u["unit_id"]) == targetId) unitPower = I(u["total_power"]);
            }
            if (type == 2) unitId = bestId;
            if (type == 3) unitId = targetId;
            switch (type)
            {
                case 0: return rank;
                case 1: return deckPower;
                case 2: return best;
                case 3: return unitPower;
                case 4: return points;
                default: return null;
            }
        }

        /// <summary>The other players' points in a gacha (seed auction_points, by player id).</summary>
        private static JsonObject Points(int gachaId)
        {
            return S.Rule("auction_points")[gachaId.ToString()] as JsonObject ?? new JsonObject();
        }

        /// <summary>The player's place among the points of the gacha (GachaData rank) and the points
        /// still needed to pass the player above (next_rank_value, 0 at the top).</summary>
        internal static void Place(JsonObject gacha)
        {
            int mine = I(gacha["rank_value"]), rank = 1, next = 0;
            foreach (var p in Points(I(gacha["id"])))
            {
                if (I(p.Value) <= mine) continue;
                rank++;
                if (next == 0 || I(p.Value) - mine + 1 < next) next = I(p.Value) - mine + 1;
            }
            gacha["rank"] = rank;
            gacha["next_rank_value"] = next;
        }

        /// <summary>
        /// Rank_GetList: top is the first TopCount, self the rows around the player. Arena ranks keep
        /// their own numbers; the power rankings are numbered from the highest value.
        /// </summary>
        private static JsonNode GetList(Request rq)
        {
            int type = rq.Int("type");
            int targetId = rq.Int("target_id");
            List<Entry> entries = new List<Entry>();

            int myDeckPower = 0;
            foreach (JsonNode d in S.List("decks")) myDeckPower = System.Math.Max(myDeckPower, I(d["total_power"]));
            List<JsonNode> myUnits = new List<JsonNode>(S.List("units"));
            int myUnitId = I(S.Player["recommend_unit_id"]);
            JsonObject gacha = S.Find("gachas", "id", targetId);
            int? mine = Value(type, targetId, I(S.Rule("pvp")["rank"]), myDeckPower, myUnits, gacha == null ? (int?)null : I(gacha["rank_value"]), ref myUnitId);
            if (mine != null)
                entries.Add(new Entry { Value = mine.Value, Row = Row(I(S.Player["id"]), S.Player["name"].ToString(), I(S.Player["level"]), 0, myUnitId, type >= 2 ? mine.Value : myDeckPower) });

            foreach (JsonNode n in S.List("pvp_players"))
            {
                JsonObject p = (JsonObject)n;
                int power = I(PvpRoutes.DeckOf(p)["total_power"]);
                int unitId = PvpRoutes.FirstUnitId(p);
                int? v = Value(type, targetId, I(p["colosseo_rank"]), power, (JsonArray)p["units"], Points(targetId)[I(p["id"]).ToString()]?.GetValue<int>(), ref unitId);
                if (v != null)
                    entries.Add(new Entry { Value = v.Value, Row = Row(I(p["id"]), p["name"].ToString(), I(p["level"]), I(p["player_type"]), unitId, type >= 2 ? v.Value : power) });
            }

            if (type == 0) entries.Sort((a, b) => a.Value.CompareTo(b.Value));
            else entries.Sort((a, b) => b.Value.CompareTo(a.Value));
            int me = -1;
            for (int i = 0; i < entries.Count; i++)
            {
                entries[i].Row["rank"] = type == 0 ? entries[i].Value : i + 1;
                if (I(entries[i].Row["player_id"]) == I(S.Player["id"])) me = i;
            }

            JsonArray top = new JsonArray();
            JsonArray self = new JsonArray();
            for (int i = 0; i < entries.Count; i++)
            {
                if (i < TopCount) top.Add(entries[i].Row.DeepClone());
                if (me >= 0 && i >= me - 2 && i <= me + 2) self.Add(entries[i].Row.DeepClone());
            }
            return Reply.Data(new JsonObject { ["self"] = self, ["top"] = top });
        }
    }
}
