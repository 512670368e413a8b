// Stand-in for the game server's mission API (part of the server stand-in): the mission list and its rewards (seed mission_rewards).
using System.Text.Json.Nodes;
using static GameServerStandIn.PlayerState;

namespace GameServerStandIn
{
    internal static class MissionRoutes
    {
        /// <summary>PlayerMissionData.status: 0 open, 1 cleared, 2 reward received.</summary>
        internal const int Cleared = 1;
        private const int Received = 2;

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

        /// <summary>Marks the mission received and adds copies of its rewards (seed mission_rewards) to rewards.</summary>
        internal static void Receive(JsonObject mission, JsonArray rewards)
        {
            mission["status"] = Received;
            JsonNode r = S.Rule("mission_rewards")[I(mission["mission_id"]).ToString()];
            if (r == null) return;
            foreach (JsonNode reward in (JsonArray)r)
                rewards.Add(reward.DeepClone());
        }
    }
}
