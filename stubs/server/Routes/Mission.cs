// Stand-in for the game server's mission API (part of the server stand-in): the mission list, its progress and its rewards (master_mission_reward).
using System.Text.Json.Nodes;
using static GameServerStandIn.PlayerState;

namespace GameServerStandIn
{
    internal static class MissionRoutes
    {
        /// <summary>PlayerMissionData.status: 0 open, 1 cleared, 2 reward received.</summary>
        internal const int Cleared = 1;
        private const int Received = 2;

        /// <summary>The mission groups (mission_group_id) the stand-in advances: quests cleared, AP
        /// potions used, the quest of master_mission's specified_id cleared, the player's level.</summary>
        internal const int QuestsCleared = 1;
        internal const int PotionsUsed = 2;
        internal const int QuestCleared = 3;
        internal const int PlayerLevel = 4;

        [Routes]
        private static void Register()
        {
            GameServer.Route("mission/getPlayerMissionList", rq => Reply.List("missions"), false);
            GameServer.Route("mission/getIncentive", GetIncentive, false);
        }

        /// <summary>The rewards of each cleared mission of mission_ids (PlayerMissionData.mission_id), as a GachaResult.</summary>
        private static JsonNode GetIncentive(Request rq)
        {
            foreach (int id in rq.IntList("mission_ids"))
                CheckCleared(S.Find("missions", "mission_id", id), id);
            JsonArray rewards = new JsonArray();
            foreach (int id in rq.IntList("mission_ids"))
                Receive(S.Find("missions", "mission_id", id), rewards);
            return Reply.Data(GachaRoutes.Give(rewards));
        }

        /// <summary>A mission whose reward waits; an unknown one (null) or any other is an error answer.</summary>
        internal static void CheckCleared(JsonObject mission, int id)
        {
            if (mission == null)
                throw new ApiError(ErrorCode.UnknownId, "Unknown mission " + id + ".");
            if (I(mission["status"]) != Cleared)
                throw new ApiError(ErrorCode.NotAllowed, "Mission " + id + " has no reward to receive.");
        }

        /// <summary>
        /// Marks the mission received and adds its rewards of master_mission_reward to rewards
        /// ([contents_type, contents_id, amount]); player exp is given here.
        /// </summary>
        internal static void Receive(JsonObject mission, JsonArray rewards)
        {
            mission["status"] = Received;
            foreach (string[] row in Table("master_mission_reward"))
            {
                if (int.Parse(row[1]) != I(mission["mission_id"])) continue;
                if (row[2] == "player_exp") S.AddExp(int.Parse(row[4]));
                else rewards.Add(new JsonArray(row[2], int.Parse(row[3]), int.Parse(row[4])));
            }
        }

        /// <summary>
        /// The open missions of group (and of master_mission's specified_id, where it names one) move
        /// on by value, or to value; one reaching its threshold is cleared.
        /// </summary>
        internal static void Advance(int group, int specified, int value, bool to = false)
        {
            foreach (JsonNode m in S.List("missions"))
            {
                string[] row = Row("master_mission", I(m["mission_id"]));
                if (I(m["mission_group_id"]) != group || I(m["status"]) != 0 || (row != null && int.Parse(row[3]) != specified)) continue;
                m["progress"] = to ? value : I(m["progress"]) + value;
                if (I(m["progress"]) >= I(m["threshold_number"])) m["status"] = Cleared;
            }
        }
    }
}
