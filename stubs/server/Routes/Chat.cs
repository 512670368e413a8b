// Stand-in for the game server's chat API (part of the server stand-in): the messages of each room, kept in memory, and writing to them.
using System.Text.Json.Nodes;
using static GameServerStandIn.PlayerState;

namespace GameServerStandIn
{
    /// <summary>
    /// The seed's chat holds MessageList records and the target_player_id of each; a room's id is
    /// its room type (as the client sends it). Room 3 (tell) shows only the messages from or to the
    /// player asking.
    /// </summary>
    internal static class ChatRoutes
    {
        private const int TellRoom = 3;
        private const int IndexCount = 50;

        [Routes]
        private static void Register()
        {
            GameServer.Route("chat/index", Index);
            GameServer.Route("chat/write", Write);
        }

        /// <summary>The room's last IndexCount messages, oldest first.</summary>
        private static JsonNode Index(Request rq)
        {
            int room = rq.Int("room_id");
            int player = rq.Int("target_player_id");
            JsonArray list = new JsonArray();
            foreach (JsonNode m in S.List("chat"))
            {
                if (I(m["room_id"]) != room) continue;
                if (room == TellRoom && I(m["player_id"]) != player && I(m["target_player_id"]) != player) continue;
                list.Add(m.DeepClone());
            }
            while (list.Count > IndexCount)
                list.RemoveAt(0);
            return Reply.Data(list);
        }

        /// <summary>The player's message in a room; an empty message, or a tell without its target,
        /// is an error answer.</summary>
        private static JsonNode Write(Request rq)
        {
            int room = rq.Int("room_type");
            int target = rq.Int("target_player_id");
            string message = rq.Str("message");
            if (message.Length == 0)
                throw new ApiError(ErrorCode.NotAllowed, "Empty message.");
            if (room == TellRoom)
                UnionRoutes.AnyPlayer(target);

            JsonObject msg = new JsonObject
            {
                ["id"] = S.NextId("chat"),
                ["room_id"] = room,
                ["player_id"] = I(S.Player["id"]),
                ["player_server_id"] = 0,
                ["unit_id"] = I(S.Player["recommend_unit_id"]),
                ["name"] = S.Player["name"].ToString(),
                ["message"] = message,
                ["created"] = Now(),
                ["modified"] = Now(),
                ["target_player_id"] = room == TellRoom ? target : 0,
            };
            S.List("chat").Add(msg);
            return Reply.Data(msg.DeepClone());
        }
    }
}
