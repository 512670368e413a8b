// Stand-in for the game server's unit list and unit growth API (part of the server stand-in): the unit list and its powers, exp items, grade up, skill up, fragment conversion and opening a unit.
using System;
using System.Text.Json.Nodes;
using static GameServerStandIn.PlayerState;

namespace GameServerStandIn
{
    /// <summary>
    /// Reads these seed rules, each a copy of a master table's column: unit_levels (master_unit_exp:
    /// the exp a level starts at, level 1 first), item_values (master_item effect_value: an exp
    /// item's exp, a fragment's unit, grade or class), grades (master_grade: [grade, sub grade,
    /// fragments to the next step, fragments to open a unit of that grade] in order), skill_up
    /// (master_skill_up by the level reached: [gold, mystery item, count, skill item, count]) and
    /// unit_masters (master_unit: class_id, initial grade, mystery_skill_id).
    /// </summary>
    internal static class UnitGrowthRoutes
    {
        [Routes]
        private static void Register()
        {
            GameServer.Route("unit/getPlayerUnitObjects", GetPlayerUnitObjects);
            GameServer.Route("unit/updateTotalPower", UpdateTotalPower);
            GameServer.Route("unit/useExpItem", UseExpItem);
            GameServer.Route("unit/gradeUp", GradeUp);
            GameServer.Route("unit/skillLvUp", SkillLvUp);
            GameServer.Route("unit/convertFragment", ConvertFragment);
            GameServer.Route("unit/open", Open);
        }

        /// <summary>The units named in playerUnitIdArray, or all of them when it is empty.</summary>
        private static JsonNode GetPlayerUnitObjects(Request rq)
        {
            if (rq.Str("playerUnitIdArray").Length == 0)
                return Reply.List("units");
            JsonArray list = new JsonArray();
            foreach (int id in rq.IntList("playerUnitIdArray"))
                list.Add(S.Get("units", id).DeepClone());
            return Reply.Data(list);
        }

        /// <summary>The client's own power figures, the nth power for the nth unit.</summary>
        private static JsonNode UpdateTotalPower(Request rq)
        {
            var ids = rq.IntList("playerUnitIdArray");
            var powers = rq.IntList("totalPowerArray");
            if (ids.Count != powers.Count)
                throw new ApiError(ErrorCode.NotAllowed, "As many powers as units are needed.");
            for (int i = 0; i < ids.Count; i++)
                S.Get("units", ids[i])["total_power"] = powers[i];
            return Reply.Empty();
        }

        /// <summary>"id:count,id:count" as [[id, count], ...].</summary>
        private static JsonArray ItemCounts(string text)
        {
            JsonArray list = new JsonArray();
            foreach (string entry in text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = entry.Split(':');
                int id, count;
                if (pair.Length < 2 || !int.TryParse(pair[0], out id) || !int.TryParse(pair[1], out count) || count <= 0)
                    throw new ApiError(ErrorCode.NotAllowed, "Bad item entry \"" + entry + "\".");
                list.Add(new JsonArray(id, count));
            }
            if (list.Count == 0)
                throw new ApiError(ErrorCode.NotAllowed, "No item to use.");
            return list;
        }

        private static int ItemValue(int itemId)
        {
            return I(S.Rule("item_values")[itemId.ToString()]);
        }

        /// <summary>The item of effect_type whose effect value is value (any value when value is null).</summary>
        private static int ItemOf(string effectType, int? value)
        {
            foreach (var kv in S.Rule("item_types"))
            {
                int id = int.Parse(kv.Key);
                if (kv.Value.ToString().Split('/')[1] == effectType && (value == null || ItemValue(id) == value))
                    return id;
            }
            throw new ApiError(ErrorCode.UnknownId, "No " + effectType + " item for " + value + ".");
        }

        /// <summary>The level that exp reaches in unit_levels.</summary>
        private static int LevelOf(long exp)
        {
            JsonArray levels = (JsonArray)S.Root["unit_levels"];
            int level = 1;
            for (int i = 0; i < levels.Count; i++)
            {
                if (L(levels[i]) <= exp) level = i + 1;
            }
            return level;
        }

        /// <summary>
        /// Spends the exp items and adds their exp; the level follows the exp and never falls.
        /// </summary>
        private static JsonNode UseExpItem(Request rq)
        {
            JsonObject unit = S.Get("units", rq.Int("player_unit_id"));
            JsonArray costs = ItemCounts(rq.Str("item_id_array"));
            long exp = 0;
            foreach (JsonNode c in costs)
            {
                if (S.ItemType(I(c[0]))[1] != "unit_exp_increase")
                    throw new ApiError(ErrorCode.NotAllowed, "Item " + I(c[0]) + " gives no exp.");
                exp += (long)ItemValue(I(c[0])) * I(c[1]);
            }
            S.SpendAll(costs);
            return Reply.Changed(unit, () =>
            {
                unit["exp"] = L(unit["exp"]) + exp;
                unit["level"] = Math.Max(I(unit["level"]), LevelOf(L(unit["exp"])));
            });
        }

        private static int GradeIndex(int grade, int subGrade)
        {
            JsonArray grades = (JsonArray)S.Root["grades"];
            for (int i = 0; i < grades.Count; i++)
            {
                if (I(grades[i][0]) == grade && I(grades[i][1]) == subGrade) return i;
            }
            throw new ApiError(ErrorCode.UnknownId, "Unknown grade " + grade + "-" + subGrade + ".");
        }

        /// <summary>
        /// Spends the fragments of the unit's own fragment item that its grade step asks and moves
        /// it to the next step (the next sub grade, or the next grade).
        /// </summary>
        private static JsonNode GradeUp(Request rq)
        {
            JsonObject unit = S.Get("units", rq.Int("player_unit_id"));
            JsonArray grades = (JsonArray)S.Root["grades"];
            int index = GradeIndex(I(unit["grade"]), I(unit["sub_grade"]));
            if (index + 1 >= grades.Count)
                throw new ApiError(ErrorCode.NotAllowed, "The unit's grade is at its limit.");
            S.Spend(ItemOf("unit_fragment", I(unit["unit_id"])), I(grades[index][2]));
            return Reply.Changed(unit, () =>
            {
                unit["grade"] = I(grades[index + 1][0]);
                unit["sub_grade"] = I(grades[index + 1][1]);
            });
        }

        /// <summary>
        /// Raises one of the unit's skills a level for the gold and the scrolls of skill_up (the
        /// mystery item for the unit's mystery skill, the skill item for the others).
        /// </summary>
        private static JsonNode SkillLvUp(Request rq)
        {
            JsonObject unit = S.Get("units", rq.Int("player_unit_id"));
            int skillId = rq.Int("skill_id");
            int slot = -1;
            for (int i = 0; i <= 5; i++)
            {
                if (I(unit["skill_id_" + i]) == skillId) slot = i;
            }
            if (slot < 0)
                throw new ApiError(ErrorCode.UnknownId, "The unit has no skill " + skillId + ".");
            JsonArray cost = (JsonArray)S.Rule("skill_up")[(I(unit["level_" + slot]) + 1).ToString()];
            if (cost == null)
                throw new ApiError(ErrorCode.NotAllowed, "The skill is at its top level.");
            bool mystery = I(S.Rule("unit_masters")[I(unit["unit_id"]).ToString()]["mystery_skill_id"]) == skillId;
            S.SpendAll(new JsonArray(
                new JsonArray(Gold, I(cost[0])),
                mystery ? new JsonArray(I(cost[1]), I(cost[2])) : new JsonArray(I(cost[3]), I(cost[4]))));
            return Reply.Changed(unit, () => unit["level_" + slot] = I(unit["level_" + slot]) + 1);
        }

        /// <summary>
        /// item_count of a generic fragment (any all-round one, the one of the unit's grade, or of
        /// its class) becomes as many of the unit's own fragment.
        /// </summary>
        private static JsonNode ConvertFragment(Request rq)
        {
            JsonObject unit = S.Get("units", rq.Int("player_unit_id"));
            string type = rq.Str("item_effect_type");
            int count = rq.Int("item_count");
            if (count <= 0)
                throw new ApiError(ErrorCode.NotAllowed, "Nothing to convert.");
            int source;
            switch (type)
            {
                case "all_around_fragment": source = ItemOf(type, null); break;
                case "same_grade_fragment": source = ItemOf(type, I(unit["grade"])); break;
                case "same_class_fragment": source = ItemOf(type, I(unit["class_id"])); break;
                default: throw new ApiError(ErrorCode.NotAllowed, type + " can't be converted.");
            }
            int target = ItemOf("unit_fragment", I(unit["unit_id"]));
            S.Spend(source, count);
            S.Add(target, count);
            return Reply.Empty();
        }

        /// <summary>
        /// The fragments that open a unit of its initial grade (the grade's total) become that unit.
        /// </summary>
        private static JsonNode Open(Request rq)
        {
            int itemId = rq.Int("item_id");
            if (S.ItemType(itemId)[1] != "unit_fragment")
                throw new ApiError(ErrorCode.NotAllowed, "Item " + itemId + " opens no unit.");
            int unitId = ItemValue(itemId);
            JsonObject master = (JsonObject)S.Entry("unit_masters", unitId);
            if (S.Find("units", "unit_id", unitId) != null)
                throw new ApiError(ErrorCode.NotAllowed, "The unit is open already.");
            JsonArray grade = (JsonArray)master["initial_grade"];
            int index = GradeIndex(I(grade[0]), I(grade[1]));
            S.Spend(itemId, I(S.Root["grades"][index][3]));

            JsonObject unit = S.AddUnit(unitId);
            unit["grade"] = I(grade[0]);
            unit["sub_grade"] = I(grade[1]);
            return Reply.Empty();
        }
    }
}
