// Stand-in for the game server's reply bodies (part of the server stand-in): most bodies carry their payload in "data".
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
    }
}
