// Stand-in for the game server's select boxes and item grant cheat (part of the server stand-in): player/useItemBox and debug/itemGrant.
using System.Text.Json.Nodes;
using static GameServerStandIn.PlayerState;

namespace GameServerStandIn
{
    /// <summary>
    /// Reads the seed rule select_boxes: the items one select box offers (master_item_box by box).
    /// </summary>
    internal static class ItemBoxRoutes
    {
        [Routes]
        private static void Register()
        {
            GameServer.Route("player/useItemBox", UseItemBox);
            GameServer.Route("debug/itemGrant", ItemGrant);
        }

        /// <summary>use_count boxes give use_count of the item chosen from them; the reply is that item.</summary>
        private static JsonNode UseItemBox(Request rq)
        {
            int box = rq.Int("box_item_id");
            int count = rq.Int("use_count");
            int chosen = rq.Int("add_item_id");
            JsonArray offered = (JsonArray)S.Rule("select_boxes")[box.ToString()];
            if (offered == null)
                throw new ApiError(ErrorCode.NotAllowed, "Item " + box + " is no select box.");
            bool found = false;
            foreach (JsonNode n in offered)
                found |= I(n) == chosen;
            if (!found)
                throw new ApiError(ErrorCode.NotAllowed, "Box " + box + " holds no item " + chosen + ".");
            if (count <= 0)
                throw new ApiError(ErrorCode.NotAllowed, "Nothing to open.");
            S.Spend(box, count);
            return Reply.Data(new JsonArray(S.Add(chosen, count)));
        }

        /// <summary>Gives item_count of an item, or of an equipment for the category "equipment".</summary>
        private static JsonNode ItemGrant(Request rq)
        {
            int id = rq.Int("item_id");
            int count = rq.Int("item_count");
            if (rq.Str("item_category") == "equipment")
                S.AddEquipment(id, count);
            else
                S.Add(id, count);
            return Reply.Data(new JsonObject
            {
                ["item_id"] = id,
                ["item_count"] = count,
                ["item_effect_type"] = rq.Str("item_effect_type"),
            });
        }
    }
}
