// Stand-in for the game server's reply bodies (part of the server stand-in): most bodies carry their payload in "data".
using System;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
    public static class Reply
    {
        public static JsonObject Data(JsonNode data)
        {
            return new JsonObject { ["data"] = data };
        }

        /// <summary>A body for the calls whose payload class has no fields.</summary>
        public static JsonObject Empty()
        {
            return new JsonObject();
        }

        /// <summary>A body whose data is a copy of one of the player's lists.</summary>
        public static JsonObject List(string name)
        {
            return Data(GameServer.State.List(name).DeepClone());
        }

        /// <summary>Copies of the records of list whose field is value (all when field is null).</summary>
        public static JsonArray Where(JsonArray list, string field, string value)
        {
            JsonArray result = new JsonArray();
            foreach (JsonNode n in list)
            {
                if (field == null || n[field].ToString() == value) result.Add(n.DeepClone());
            }
            return result;
        }

        /// <summary>An item given, as the client's get_item carries it.</summary>
        public static JsonObject Got(string category, string effectType, int itemId, int count)
        {
            return new JsonObject
            {
                ["item_category"] = category,
                ["item_effect_type"] = effectType,
                ["item_id"] = itemId,
                ["item_count"] = count,
            };
        }

        /// <summary>Got of what PlayerState.Add returned.</summary>
        public static JsonObject Got(JsonObject added)
        {
            return Got(added["item_category"].ToString(), added["item_effect_type"].ToString(), PlayerState.I(added["item_id"]), PlayerState.I(added["item_count"]));
        }

        /// <summary>Makes change to a record and answers it before and after (the record stamped modified).</summary>
        public static JsonObject Changed(JsonObject record, Action change)
        {
            JsonNode before = record.DeepClone();
            change();
            record["modified"] = PlayerState.Now();
            return Data(new JsonObject { ["before"] = before, ["after"] = record.DeepClone() });
        }
    }
}
