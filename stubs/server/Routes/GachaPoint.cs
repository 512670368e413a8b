// Stand-in for the game server's gacha extras (part of the server stand-in): drop rates of master_gacha_contents and the point box of each gacha's missionList.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using static GameServerStandIn.PlayerState;

namespace GameServerStandIn
{
    internal static class GachaPointRoutes
    {
        [Routes]
        private static void Register()
        {
            GameServer.Route("gacha/getProvision", GetProvision);
            GameServer.Route("gacha/receiveReward", ReceiveReward);
        }

        /// <summary>
        /// What the gacha of gacha_id can give, as a GachaResult; each entry's rate is its share (of 100)
        /// of the drop_ratio weights gacha/execute draws by.
        /// </summary>
        private static JsonNode GetProvision(Request rq)
        {
            JsonObject gacha = S.Get("gachas", rq.Int("gacha_id"));
            List<string[]> contents = GachaRoutes.Contents(gacha);
            float total = contents.Sum(c => int.Parse(c[5]));
            JsonArray items = new JsonArray(), units = new JsonArray(), equipments = new JsonArray();
            foreach (string[] c in contents)
            {
                JsonArray r = GachaRoutes.Reward(c);
                string type = r[0].ToString();
                int id = I(r[1]), amount = I(r[2]);
                float provision = int.Parse(c[5]) * 100 / total;
                if (type == "unit")
                    units.Add(new JsonObject { ["unit_id"] = id, ["grade"] = 1, ["sub_grade"] = 1, ["provision"] = provision });
                else if (type == "equipment")
                {
                    JsonObject equipment = GachaRoutes.Equipment(id);
                    equipment["provision"] = provision;
                    equipments.Add(equipment);
                }
                else
                    items.Add(new JsonObject { ["item_id"] = id, ["count"] = amount, ["provision"] = provision, ["unit_id"] = 0, ["grade"] = 0, ["sub_grade"] = 0 });
            }
            return Reply.Data(new JsonObject { ["item"] = items, ["unit"] = units, ["equipment"] = equipments });
        }

        /// <summary>The rewards (master_mission_reward) of a cleared mission of the gacha's point box.</summary>
        private static JsonNode ReceiveReward(Request rq)
        {
            JsonObject gacha = S.Get("gachas", rq.Int("gacha_id"));
            int id = rq.Int("mission_id");
            JsonObject mission = null;
            foreach (JsonNode m in (JsonArray)gacha["missionList"])
            {
                if (I(m["mission_id"]) == id) mission = (JsonObject)m;
            }
            MissionRoutes.CheckCleared(mission, id);
            JsonArray rewards = new JsonArray();
            MissionRoutes.Receive(mission, rewards);
            return Reply.Data(GachaRoutes.Give(rewards));
        }

        /// <summary>Each draw counts for the open missions of the gacha's point box; one reaching its
        /// threshold is cleared.</summary>
        internal static void Progress(JsonObject gacha, int count)
        {
            foreach (JsonNode m in (JsonArray)gacha["missionList"])
            {
                if (I(m["status"]) != 0) continue;
                m["progress"] = I(m["progress"]) + count;
                if (I(m["progress"]) >= I(m["threshold_number"])) m["status"] = MissionRoutes.Cleared;
            }
        }
    }
}
