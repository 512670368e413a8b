// Stand-in for the game server's debug API (part of the server stand-in): granting units and presents, setting a facility, setting the player's level.
using System.Text.Json.Nodes;
using static GameServerStandIn.PlayerState;

namespace GameServerStandIn
{
    internal static class DebugRoutes
    {
        [Routes]
        private static void Register()
        {
            GameServer.Route("debug/unitGrant", rq => { S.AddUnit(rq.Int("unit_id")); return Reply.Empty(); }, false);
            GameServer.Route("debug/presentGrant", PresentGrant);
            GameServer.Route("debug/updatePlayerFacility", UpdatePlayerFacility);
            GameServer.Route("debug/updatePlayerLevel", UpdatePlayerLevel);
        }

        /// <summary>A new present of an item (item_type 1) or an equipment (any other).</summary>
        private static JsonNode PresentGrant(Request rq)
        {
            bool item = rq.Int("item_type") == 1;
            if (item) S.ItemType(rq.Int("item_id"));
            S.List("presents").Add(new JsonObject
            {
                ["id"] = S.NextId("presents"),
                ["title"] = "Debug",
                ["caption"] = "",
                ["item_id"] = item ? rq.Int("item_id") : 0,
                ["equipment_id"] = item ? 0 : rq.Int("item_id"),
                ["count"] = rq.Int("item_count"),
                ["is_received"] = 0,
                ["limit_time"] = "2030-12-31 23:59:59",
                ["created"] = new JsonObject { ["timezone_type"] = 3, ["date"] = Now() + ".000000", ["timezone"] = "Asia/Tokyo" },
                ["received_time"] = "",
            });
            S.Player["present_count"] = I(S.Player["present_count"]) + 1;
            return Reply.Empty();
        }

        /// <summary>Sets the player's level (1 or more); the level missions follow.</summary>
        private static JsonNode UpdatePlayerLevel(Request rq)
        {
            if (rq.Int("level") < 1)
                throw new ApiError(ErrorCode.NotAllowed, "Level " + rq.Int("level") + " is not a level.");
            S.Player["level"] = rq.Int("level");
            MissionRoutes.Advance(MissionRoutes.PlayerLevel, 0, rq.Int("level"), true);
            return Reply.Empty();
        }

        /// <summary>Builds facility_id on hex_id, or raises it by facility_add_level; the body holds playerFacility.</summary>
        private static JsonNode UpdatePlayerFacility(Request rq)
        {
            JsonObject f = S.Find("facilities", "hex_id", rq.Int("hex_id"));
            bool create = f == null;
            if (create)
                f = S.AddFacility(rq.Int("facility_id"), rq.Int("hex_id"));
            f["facility_level"] = I(f["facility_level"]) + rq.Int("facility_add_level");
            f["create"] = create;
            f["update"] = !create;
            return new JsonObject { ["playerFacility"] = f.DeepClone() };
        }
    }
}
