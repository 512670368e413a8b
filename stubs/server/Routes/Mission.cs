// Stand-in for the game server's mission API (part of the server stand-in): the mission list and its rewards (seed mission_rewards).
using System.Text.Json.Nodes;
using static GameServerStandIn.PlayerState;

namespace GameServerStandIn
{
    internal static class MissionRoutes
    {
        /// <summary>PlayerMissionData.status: 0 open, 1 cleared, 2 reward received.</summary>
        private const int Cleared = 1;
        private const int Received = 2;

        [Routes]
        private static void Register()
        {
            GameServer.Route("mission/getPlayerMissionList", rq => Reply.Data(Reply.Where(S.List("missions"), null, null)), false);
            GameServer.Route("mission/getIncentive", GetIncentive, false);
        }

        private static PlayerState S
        {
            get { return GameServer.State; }
        }

        /// <summary>The rewards of each cleared mission of mission_ids (PlayerMissionData.mission_id), as a GachaResult.</summary>
        private static JsonNode GetIncentive(Request rq)
        {
            JsonArray rewards = new JsonArray();
            foreach (int id in rq.IntList("mission_ids"))
            {
                JsonObject mission = S.Find("missions", "mission_id", id);
                if (mission == null) throw new ApiError(ErrorCode.UnknownId, "Unknown mission " + id + ".");
                if (I(mission["status"]) != Cleared)
                    throw new ApiError(ErrorCode.NotAllowed, "Mission " + id + " has no reward to receive.");
            }
            foreach (int id in rq.IntList("mission_ids"))
            {
                S.Find("missions", "mission_id", id)["status"] = Received;
                JsonNode r = S.Rule("mission_rewards")[id.ToString()];
                if (r == null) continue;
                foreach (JsonNode reward in (JsonArray)r)
                    rewards.Add(reward.DeepClone());
            }
            return Reply.Data(GachaRoutes.Give(rewards));
        }
    }
}
