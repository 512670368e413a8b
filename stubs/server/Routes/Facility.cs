// Stand-in for the game server's facility API (part of the server stand-in): facilities and collecting what they produced (seed facility_products).
using System.Text.Json.Nodes;
using static GameServerStandIn.PlayerState;

namespace GameServerStandIn
{
    internal static class FacilityRoutes
    {
        [Routes]
        private static void Register()
        {
            GameServer.Route("facility/getFacilities", rq => Reply.Data(Named(rq)));
            GameServer.Route("facility/getFacilityProductions", GetFacilityProductions);
        }

        /// <summary>The facilities of facility_ids (master facility ids, as InspectionControll and UICont_AlchemyDaily send them), all when none are named.</summary>
        private static JsonArray Named(Request rq)
        {
            if (rq.IntList("facility_ids").Count == 0)
                return (JsonArray)S.List("facilities").DeepClone();
            JsonArray list = new JsonArray();
            foreach (int id in rq.IntList("facility_ids"))
                list.Add(S.Get("facilities", id, "facility_id").DeepClone());
            return list;
        }

        /// <summary>Each producing facility hands over its production_volume of its product.</summary>
        private static JsonNode GetFacilityProductions(Request rq)
        {
            JsonArray got = new JsonArray();
            foreach (JsonNode f in Named(rq))
            {
                JsonObject facility = S.Get("facilities", I(f["id"]));
                JsonNode product = S.Rule("facility_products")[I(facility["facility_id"]).ToString()];
                if (product == null) continue;
                JsonObject added = S.Add(I(product), I(facility["production_volume"]));
                facility["production_volume"] = 0;
                facility["last_visit_time"] = Now();
                got.Add(new JsonObject
                {
                    ["player_facility"] = facility.DeepClone(),
                    ["item_category"] = added["item_category"].DeepClone(),
                    ["item_effect_type"] = added["item_effect_type"].DeepClone(),
                    ["item_count"] = I(added["item_count"]),
                });
            }
            return Reply.Data(new JsonObject { ["got_facility_productions"] = got });
        }
    }
}
