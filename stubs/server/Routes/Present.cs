// Stand-in for the game server's present box API (part of the server stand-in): the list and receiving presents.
using System.Linq;
using System.Text.Json.Nodes;
using static GameServerStandIn.PlayerState;

namespace GameServerStandIn
{
    internal static class PresentRoutes
    {
        [Routes]
        private static void Register()
        {
            GameServer.Route("present/getPresentList", GetPresentList);
            GameServer.Route("present/receive", Receive);
        }

        /// <summary>filter 2 (PresentType.Receive) lists the received presents; the others the waiting
        /// ones, 0 (NoLimit) those without a limit_time and 1 (Limit) those with one.</summary>
        private static JsonNode GetPresentList(Request rq)
        {
            int filter = rq.Int("filter");
            JsonArray list = Reply.Where(S.List("presents"), "is_received", filter == 2 ? "1" : "0");
            if (filter != 2)
                list = new JsonArray(list.Where(p => (p["limit_time"].ToString().Length > 0) == (filter == 1)).Select(p => p.DeepClone()).ToArray());
            return Reply.Data(list);
        }

        /// <summary>Gives each present of present_id_array; a present unknown or already received is an error.</summary>
        private static JsonNode Receive(Request rq)
        {
            JsonArray list = new JsonArray();
            foreach (int id in rq.IntList("present_id_array"))
            {
                JsonObject present = S.Get("presents", id);
                if (I(present["is_received"]) != 0)
                    throw new ApiError(ErrorCode.NotAllowed, "Present " + id + " was already received.");
            }
            foreach (int id in rq.IntList("present_id_array"))
            {
                JsonObject present = S.Get("presents", id);
                JsonObject entry = new JsonObject();
                int count = I(present["count"]);
                if (I(present["equipment_id"]) != 0)
                {
                    S.AddEquipment(I(present["equipment_id"]), count);
                    entry["equipment"] = Reply.Got("equipment", "", I(present["equipment_id"]), count);
                }
                else
                {
                    entry["item"] = Reply.Got(S.Add(I(present["item_id"]), count));
                }
                present["is_received"] = 1;
                present["received_time"] = Now();
                S.Player["present_count"] = I(S.Player["present_count"]) - 1;
                list.Add(entry);
            }
            return Reply.Data(list);
        }
    }
}
