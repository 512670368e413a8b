// Stand-in for the game server's unit API (part of the server stand-in): power up, equipment, fealty and proposals.
using System.Text.Json.Nodes;
using static GameServerStandIn.PlayerState;

namespace GameServerStandIn
{
    internal static class UnitRoutes
    {
        [Routes]
        private static void Register()
        {
            GameServer.Route("unit/powerUp", PowerUp);
            GameServer.Route("unit/getPlayerUnitEquipList", GetPlayerUnitEquipList);
            GameServer.Route("unit/setEquipment", rq => Reply.Data(SetEquipment(rq.Int("player_unit_id"), rq.Int("player_equipment_id"))));
            GameServer.Route("unit/setEquipments", rq => Each(rq, SetEquipment));
            GameServer.Route("unit/detachEquipment", rq => Reply.Data(Detach(rq.Int("player_unit_id"), rq.Int("player_equipment_id"))));
            GameServer.Route("unit/detachEquipments", rq => Each(rq, Detach));
            GameServer.Route("unit/fealtyUp", FealtyUp, false);
            GameServer.Route("unit/acceptProposal", AcceptProposal);
        }

        /// <summary>Spends the costs of the unit's power level (seed power_up) and raises it by one.</summary>
        private static JsonNode PowerUp(Request rq)
        {
            JsonObject unit = S.Get("units", rq.Int("player_unit_id"));
            JsonArray costs = (JsonArray)S.Rule("power_up")[I(unit["power_level"]).ToString()];
            if (costs == null)
                throw new ApiError(ErrorCode.NotAllowed, "The unit's power level is at its limit.");
            S.SpendAll(costs);
            return Reply.Changed(unit, () => unit["power_level"] = I(unit["power_level"]) + 1);
        }

        private static JsonNode GetPlayerUnitEquipList(Request rq)
        {
            JsonArray list = new JsonArray();
            foreach (int id in rq.IntList("playerUnitIdArray"))
            {
                foreach (JsonNode ue in S.List("unit_equipments"))
                {
                    if (I(ue["player_unit_id"]) == id) list.Add(ue.DeepClone());
                }
            }
            return Reply.Data(new JsonObject { ["playerUnitEquipment"] = list });
        }

        private static JsonObject SetEquipment(int playerUnitId, int playerEquipmentId)
        {
            JsonObject unit = S.Get("units", playerUnitId);
            JsonObject eq = S.Get("equipments", playerEquipmentId);
            if (I(eq["equip_count"]) >= I(eq["item_count"]))
                throw new ApiError(ErrorCode.NotEnoughItems, "Every piece of this equipment is in use.");
            JsonObject ue = new JsonObject
            {
                ["id"] = S.NextId("unit_equipments"),
                ["player_unit_id"] = playerUnitId,
                ["player_equipment_id"] = playerEquipmentId,
                ["proficiency"] = 0,
                ["is_equip"] = 1,
                ["is_master"] = 0,
                ["created"] = Now(),
                ["modified"] = Now(),
            };
            S.List("unit_equipments").Add(ue);
            eq["equip_count"] = I(eq["equip_count"]) + 1;
            return new JsonObject { ["playerUnitEquipment"] = ue.DeepClone(), ["playerEquipment"] = eq.DeepClone(), ["playerUnit"] = unit.DeepClone() };
        }

        private static JsonObject Detach(int playerUnitId, int playerEquipmentId)
        {
            JsonArray all = S.List("unit_equipments");
            foreach (JsonNode n in all)
            {
                if (I(n["player_unit_id"]) != playerUnitId || I(n["player_equipment_id"]) != playerEquipmentId) continue;
                all.Remove(n);
                JsonObject eq = S.Get("equipments", playerEquipmentId);
                eq["equip_count"] = I(eq["equip_count"]) - 1;
                n["is_equip"] = 0;
                n["modified"] = Now();
                return new JsonObject { ["playerUnitEquipment"] = n, ["playerEquipment"] = eq.DeepClone() };
            }
            throw new ApiError(ErrorCode.UnknownId, "The unit does not wear equipment " + playerEquipmentId + ".");
        }

        /// <summary>one(player_unit_id, id) for each id of player_equipment_ids.</summary>
        private static JsonNode Each(Request rq, System.Func<int, int, JsonObject> one)
        {
            JsonArray list = new JsonArray();
            foreach (int id in rq.IntList("player_equipment_ids"))
                list.Add(one(rq.Int("player_unit_id"), id));
            return Reply.Data(list);
        }

        /// <summary>
        /// One point of fealty for each unit named (FealtyUp: id, fealty). A unit that reaches the
        /// threshold of its next unit proposal (seed unit_proposals) makes that proposal.
        /// </summary>
        private static JsonNode FealtyUp(Request rq)
        {
            JsonArray list = new JsonArray();
            foreach (int id in rq.IntList("playerUnitIdArray"))
            {
                JsonObject unit = S.Get("units", id);
                unit["fealty"] = I(unit["fealty"]) + 1;
                unit["last_fealty_up_time"] = Now();
                Propose(unit);
                list.Add(new JsonObject { ["id"] = id, ["fealty"] = I(unit["fealty"]) });
            }
            return Reply.Data(list);
        }

        /// <summary>
        /// The lowest proposal of the unit's master unit above its proposed_threshold that its fealty
        /// reaches, unless it has one waiting.
        /// </summary>
        private static void Propose(JsonObject unit)
        {
            if (S.Find("proposals", "player_unit_id", I(unit["id"])) != null) return;
            string next = null;
            foreach (var row in S.Rule("unit_proposals"))
            {
                int threshold = I(row.Value["fealty_point_threshold"]);
                if (I(row.Value["unit_id"]) == I(unit["unit_id"]) && threshold > I(unit["proposed_threshold"])
                    && threshold <= I(unit["fealty"])
                    && (next == null || threshold < I(S.Rule("unit_proposals")[next]["fealty_point_threshold"])))
                    next = row.Key;
            }
            if (next == null) return;
            unit["proposed_threshold"] = I(S.Rule("unit_proposals")[next]["fealty_point_threshold"]);
            S.List("proposals").Add(new JsonObject { ["player_unit_id"] = I(unit["id"]), ["master_unit_proposal_id"] = int.Parse(next) });
        }

        /// <summary>
        /// The unit's waiting proposal carried out: a facility proposal raises its facility by
        /// facility_add_level, building it at position pos when the player has none.
        /// </summary>
        private static JsonNode AcceptProposal(Request rq)
        {
            JsonObject unit = S.Get("units", rq.Int("playerUnitId"));
            JsonObject proposal = S.Find("proposals", "player_unit_id", I(unit["id"]));
            if (proposal == null)
                throw new ApiError(ErrorCode.NotAllowed, "The unit has no proposal.");
            JsonNode row = S.Rule("unit_proposals")[I(proposal["master_unit_proposal_id"]).ToString()];
            S.List("proposals").Remove(proposal);
            JsonObject reply = new JsonObject
            {
                ["id"] = I(proposal["master_unit_proposal_id"]),
                ["player_unit_id"] = I(unit["id"]),
                ["type"] = row["type"].ToString(),
            };
            if (row["type"].ToString() == "facility")
            {
                JsonObject facility = S.Find("facilities", "facility_id", I(row["facility_id"]))
                    ?? S.AddFacility(I(row["facility_id"]), rq.Int("pos"));
                facility["facility_level"] = I(facility["facility_level"]) + I(row["facility_add_level"]);
                reply["proposal"] = new JsonObject
                {
                    ["facility_id"] = I(facility["facility_id"]),
                    ["facility_level"] = I(facility["facility_level"]),
                    ["production_volume"] = I(facility["production_volume"]),
                };
            }
            return Reply.Data(reply);
        }
    }
}
