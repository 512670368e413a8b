// Stand-in for the game server's gacha API (part of the server stand-in): the gacha list and draws from master_gacha_contents.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using static GameServerStandIn.PlayerState;

namespace GameServerStandIn
{
    internal static class GachaRoutes
    {
        [Routes]
        private static void Register()
        {
            GameServer.Route("gacha/getGachaObjects", GetGachaObjects);
            GameServer.Route("gacha/execute", Execute);
        }

        /// <summary>All gachas, or the one of gacha_id; an auction gacha with the player's place in its points ranking.</summary>
        private static JsonNode GetGachaObjects(Request rq)
        {
            foreach (JsonNode g in S.List("gachas"))
            {
                if (g["gacha_type"].ToString() == "auction_gacha") RankRoutes.Place((JsonObject)g);
            }
            if (rq.Int("gacha_id") > 0)
                return Reply.Data(new JsonArray(S.Get("gachas", rq.Int("gacha_id")).DeepClone()));
            return Reply.List("gachas");
        }

        /// <summary>
        /// count draws for use_amount each of use_item_id, each drawing one of the gacha's contents by
        /// their drop_ratio. The client sends no "free" flag: a single draw is free while free_num lasts;
        /// ten at once get continuous_discount_rate off and the continuous reward. Each draw is a point
        /// of the gacha (rank_value).
        /// </summary>
        private static JsonNode Execute(Request rq)
        {
            JsonObject gacha = S.Get("gachas", rq.Int("gacha_id"));
            int count = Math.Max(1, rq.Int("count"));
            if (count == 1 && I(gacha["free_num"]) > 0)
            {
                gacha["free_num"] = I(gacha["free_num"]) - 1;
            }
            else
            {
                int price = I(gacha["use_amount"]) * count;
                if (count >= 10)
                    price -= price * I(gacha["continuous_discount_rate"]) / 100;
                S.Spend(I(gacha["use_item_id"]), price);
            }
            gacha["num"] = I(gacha["num"]) + count;
            gacha["rank_value"] = I(gacha["rank_value"]) + count;
            GachaPointRoutes.Progress(gacha, count);

            List<string[]> contents = Contents(gacha);
            JsonArray drawn = new JsonArray();
            for (int i = 0; i < count; i++)
                drawn.Add(Reward(Draw(contents, 5)));
            if (count >= 10 && gacha["continuous_reward_type"].ToString().Length > 0)
                drawn.Add(new JsonArray(gacha["continuous_reward_type"].ToString(), I(gacha["continuous_reward_id"]), I(gacha["continuous_reward_amount"])));
            return Reply.Data(Give(drawn));
        }

        /// <summary>The rows of master_gacha_contents of the gacha.</summary>
        internal static List<string[]> Contents(JsonObject gacha)
        {
            return Table("master_gacha_contents").FindAll(c => int.Parse(c[1]) == I(gacha["id"]));
        }

        /// <summary>A row of master_gacha_contents as [type, id, amount]: its unit, item or equipment, drop_item_amount of it.</summary>
        internal static JsonArray Reward(string[] content)
        {
            int amount = int.Parse(content[7]);
            if (int.Parse(content[2]) > 0) return new JsonArray("unit", int.Parse(content[2]), amount);
            if (int.Parse(content[4]) > 0) return new JsonArray("equipment", int.Parse(content[4]), amount);
            return new JsonArray("item", int.Parse(content[3]), amount);
        }

        /// <summary>A piece of equipment as the client's GachaEquipment: its effect type and (highest) value of master_equipment.</summary>
        internal static JsonObject Equipment(int id)
        {
            string[] row = Row("master_equipment", id);
            return new JsonObject { ["equipment_id"] = id, ["effect_type"] = row[3], ["effect_value"] = float.Parse(row[5]), ["rarity"] = int.Parse(row[2]) };
        }

        /// <summary>
        /// Gives each [type ("item", "unit", "equipment"), id, amount] and returns them as the client's
        /// GachaResult (item, unit, equipment lists); a unit already owned is listed as the fragments
        /// it gave, an item with the unit's unit_id.
        /// </summary>
        internal static JsonObject Give(JsonArray rewards)
        {
            JsonArray items = new JsonArray(), units = new JsonArray(), equipments = new JsonArray();
            foreach (JsonNode r in rewards)
            {
                string type = r[0].ToString();
                int id = I(r[1]), amount = I(r[2]);
                if (type == "unit")
                {
                    JsonObject got = S.AddUnit(id);
                    if (got["item_id"] != null)
                        items.Add(new JsonObject { ["item_id"] = I(got["item_id"]), ["count"] = I(got["item_count"]), ["unit_id"] = id, ["grade"] = 1, ["sub_grade"] = 1 });
                    else
                        units.Add(new JsonObject { ["unit_id"] = id, ["grade"] = 1, ["sub_grade"] = 1 });
                }
                else if (type == "equipment")
                {
                    S.AddEquipment(id, amount);
                    equipments.Add(Equipment(id));
                }
                else
                {
                    S.Add(id, amount);
                    items.Add(new JsonObject { ["item_id"] = id, ["count"] = amount, ["unit_id"] = 0, ["grade"] = 0, ["sub_grade"] = 0 });
                }
            }
            return new JsonObject { ["item"] = items, ["unit"] = units, ["equipment"] = equipments };
        }
    }
}
