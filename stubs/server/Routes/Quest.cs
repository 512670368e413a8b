// Stand-in for the game server's quest API (part of the server stand-in): quest lists, start, result, sweep and the paid refill of a quest's daily attempts.
using System;
using System.Text.Json.Nodes;
using static GameServerStandIn.PlayerState;

namespace GameServerStandIn
{
    /// <summary>
    /// Quest rules come from the seed's quest_rules (one per quest id, as the master quest table has
    /// them): type, daily_limit (0 = none), stamina (action points; elixir for limited quests),
    /// required_quest_id, the rewards and the drops per wave. A quest is open when the player has a
    /// record of it in quests; clearing a quest for the first time opens the quests that require it.
    /// </summary>
    internal static class QuestRoutes
    {
        [Routes]
        private static void Register()
        {
            GameServer.Route("quest/getQuestList", rq => Reply.Data(QuestList(rq.Str("type"))));
            GameServer.Route("quest/questStart", QuestStart);
            // BattleManager reads the reply through RequestAsync without encryptData: a plain reply.
            GameServer.Route("quest/questResult", QuestResult, false);
            GameServer.Route("quest/getSweepList", Sweep);
            GameServer.Route("quest/recoveryLimitCount", RecoveryLimitCount);
        }

        internal static JsonObject Rule(int questId)
        {
            return (JsonObject)S.Entry("quest_rules", questId);
        }

        /// <summary>The player's record of an open quest; a quest not opened yet is an error answer.</summary>
        private static JsonObject Progress(int questId)
        {
            Rule(questId);
            JsonObject quest = S.Find("quests", "quest_id", questId);
            if (quest == null) throw new ApiError(ErrorCode.NotAllowed, "Quest " + questId + " is not open yet.");
            return quest;
        }

        internal static int Remaining(JsonObject quest, JsonObject rule)
        {
            return I(rule["daily_limit"]) - I(quest["total_count"]) + I(quest["recovery_count"]);
        }

        /// <summary>The record as PlayerQuest, with the daily limit, whether a refill can be bought and its cost.</summary>
        private static JsonObject PlayerQuest(JsonObject quest)
        {
            JsonObject rule = Rule(I(quest["quest_id"]));
            JsonObject pq = (JsonObject)quest.DeepClone();
            pq["max_daily_limit_count"] = I(rule["daily_limit"]);
            pq["canRecovery"] = I(rule["daily_limit"]) > 0 && Remaining(quest, rule) <= 0;
            pq["needPfCoin"] = I(S.Root["quest_recovery_pf_coin"]);
            return pq;
        }

        private static JsonArray QuestList(string type)
        {
            JsonArray list = new JsonArray();
            foreach (JsonNode n in S.List("quests"))
            {
                if (n["type"].ToString() == type) list.Add(PlayerQuest((JsonObject)n));
            }
            return list;
        }

        /// <summary>Limited quests cost elixir, the others action points.</summary>
        private static string StaminaField(JsonObject rule)
        {
            return rule["type"].ToString() == "limited" ? "elixir" : "action_point_now";
        }

        /// <summary>Checks the day's attempts and the stamina, then takes the stamina.</summary>
        private static void Enter(JsonObject quest, JsonObject rule)
        {
            if (I(rule["daily_limit"]) > 0 && Remaining(quest, rule) <= 0)
                throw new ApiError(ErrorCode.NoAttemptsLeft, "No attempts left today for quest " + I(quest["quest_id"]) + ".");
            string field = StaminaField(rule);
            int cost = I(rule["stamina"]);
            if (I(S.Player[field]) < cost)
                throw new ApiError(ErrorCode.NotEnoughStamina, "Not enough " + (field == "elixir" ? "elixir" : "AP") + ".");
            S.Player[field] = I(S.Player[field]) - cost;
        }

        /// <summary>The quest's drops (DropItem) and gives them to the player.</summary>
        private static JsonArray GiveDrops(JsonObject rule)
        {
            JsonArray drops = new JsonArray();
            foreach (JsonNode d in (JsonArray)rule["drops"])
            {
                int count = I(d["count"]);
                if (I(d["item_id"]) > 0) S.Add(I(d["item_id"]), count);
                if (I(d["equipment_id"]) > 0) S.AddEquipment(I(d["equipment_id"]), count);
                drops.Add(d.DeepClone());
            }
            return drops;
        }

        /// <summary>
        /// Exp and gold to the player, unit exp to the units of the deck and equipment exp to the
        /// proficiency of what they wear until it is mastered (master_equipment's proficiency); a
        /// clear for the missions that count quests. Returns the worn equipment changed (PlayerUnitEquipment).
        /// </summary>
        private static JsonArray GiveRewards(JsonObject rule, int deckType)
        {
            S.AddExp(I(rule["exp"]));
            S.Add(Gold, I(rule["gold"]));
            MissionRoutes.Advance(MissionRoutes.QuestsCleared, 0, 1);
            JsonArray worn = new JsonArray();
            JsonObject deck = S.Find("decks", "deck_type", deckType);
            if (deck == null) return worn;
            foreach (JsonObject unit in S.DeckUnits(deck))
            {
                unit["exp"] = I(unit["exp"]) + I(rule["unit_exp"]);
                foreach (JsonNode ue in S.List("unit_equipments"))
                {
                    if (I(ue["player_unit_id"]) != I(unit["id"]) || I(ue["is_equip"]) != 1 || I(ue["is_master"]) == 1) continue;
                    int equipmentId = I(S.Get("equipments", I(ue["player_equipment_id"]))["equipment_id"]);
                    ue["proficiency"] = I(ue["proficiency"]) + I(rule["equipment_exp"]);
                    ue["is_master"] = I(ue["proficiency"]) >= int.Parse(Row("master_equipment", equipmentId)[7]) ? 1 : 0;
                    ue["modified"] = Now();
                    worn.Add(ue.DeepClone());
                }
            }
            return worn;
        }

        /// <summary>First clear: the quests whose required quest this is are opened.</summary>
        private static void OpenNext(int questId)
        {
            foreach (var kv in S.Rule("quest_rules"))
            {
                int id = int.Parse(kv.Key);
                if (I(kv.Value["required_quest_id"]) != questId || S.Find("quests", "quest_id", id) != null)
                    continue;
                S.List("quests").Add(new JsonObject
                {
                    ["id"] = S.NextId("quests"),
                    ["player_id"] = I(S.Player["id"]),
                    ["quest_id"] = id,
                    ["clear_count"] = 0,
                    ["total_count"] = 0,
                    ["recovery_count"] = 0,
                    ["max_daily_limit_count"] = I(kv.Value["daily_limit"]),
                    ["canRecovery"] = false,
                    ["needPfCoin"] = 0,
                    ["type"] = kv.Value["type"].ToString(),
                    ["clear_result"] = 0,
                });
            }
        }

        /// <summary>
        /// Quest_QuestStart: takes the stamina and answers the quest and its play record with the drops
        /// of each wave; the record waits for questResult.
        /// </summary>
        private static JsonNode QuestStart(Request rq)
        {
            int questId = rq.Int("quest_id");
            JsonObject quest = Progress(questId);
            JsonObject rule = Rule(questId);
            Enter(quest, rule);

            JsonObject info = new JsonObject
            {
                ["id"] = I(S.Root["quest_info_id"]) + 1,
                ["player_id"] = I(S.Player["id"]),
                ["quest_id"] = questId,
                ["wave"] = 0,
                ["status"] = 0,
                ["drop"] = rule["drops"].DeepClone(),
                ["deck_type"] = rq.Int("deck_type"),
            };
            S.Root["quest_info_id"] = I(info["id"]);
            S.Root["quest_info"] = info;
            return Reply.Data(new JsonObject
            {
                ["playerQuest"] = PlayerQuest(quest),
                ["playerQuestInfo"] = info.DeepClone(),
                ["masterQuestData"] = new JsonObject(),
            });
        }

        /// <summary>
        /// Quest_QuestResult: status 1 is a victory with clear_result stars (1 to 3): it counts an attempt,
        /// keeps the best stars, gives the rewards and drops and on the first clear opens the next quests.
        /// status 0 is a defeat: the stamina is given back and nothing is counted.
        /// </summary>
        private static JsonNode QuestResult(Request rq)
        {
            int questId = rq.Int("quest_id");
            JsonObject info = S.Root["quest_info"] as JsonObject;
            if (info == null || I(info["quest_id"]) != questId)
                throw new ApiError(ErrorCode.NotAllowed, "Quest " + questId + " was not started.");
            S.Root.Remove("quest_info");
            JsonObject quest = Progress(questId);
            JsonObject rule = Rule(questId);
            bool victory = rq.Int("status") == 1;
            int stars = rq.Int("clear_result");
            if (victory && (stars < 1 || stars > 3))
                throw new ApiError(ErrorCode.NotAllowed, "A victory has 1 to 3 stars.");

            JsonArray drops = new JsonArray(), worn = new JsonArray();
            if (victory)
            {
                quest["total_count"] = I(quest["total_count"]) + 1;
                quest["clear_count"] = I(quest["clear_count"]) + 1;
                quest["clear_result"] = Math.Max(I(quest["clear_result"]), stars);
                worn = GiveRewards(rule, rq.Int("deck_type"));
                drops = GiveDrops(rule);
                MissionRoutes.Advance(MissionRoutes.QuestCleared, questId, 1);
                if (I(quest["clear_count"]) == 1) OpenNext(questId);
            }
            else
            {
                string field = StaminaField(rule);
                S.Player[field] = I(S.Player[field]) + I(rule["stamina"]);
            }

            info["status"] = victory ? 1 : 0;
            info["drop"] = drops;
            return Reply.Data(new JsonObject
            {
                ["exp"] = victory ? I(rule["exp"]) : 0,
                ["unit_exp"] = victory ? I(rule["unit_exp"]) : 0,
                ["gold"] = victory ? I(rule["gold"]) : 0,
                ["equipment_exp"] = victory ? I(rule["equipment_exp"]) : 0,
                ["playerData"] = S.Player.DeepClone(),
                ["playerUnitEquipment"] = worn,
                ["playerQuest"] = PlayerQuest(quest),
                ["playerQuestInfo"] = info,
            });
        }

        /// <summary>
        /// Quest_GetSweepList: sweeps quest_id once (it must have been cleared with three stars), as a
        /// victory without a battle; answers the sweep records (PlayerQuestSweep) of the quests of type.
        /// </summary>
        private static JsonNode Sweep(Request rq)
        {
            int questId = rq.Int("quest_id");
            JsonObject quest = Progress(questId);
            JsonObject rule = Rule(questId);
            if (I(quest["clear_result"]) < 3)
                throw new ApiError(ErrorCode.NotAllowed, "Only a quest cleared with three stars can be swept.");
            Enter(quest, rule);
            quest["total_count"] = I(quest["total_count"]) + 1;
            GiveRewards(rule, 1);
            GiveDrops(rule);

            JsonArray list = new JsonArray();
            foreach (JsonNode n in S.List("quests"))
            {
                if (n["type"].ToString() != rq.Str("type")) continue;
                list.Add(new JsonObject
                {
                    ["id"] = I(n["id"]),
                    ["player_id"] = I(n["player_id"]),
                    ["quest_id"] = I(n["quest_id"]),
                    ["clear_result"] = I(n["clear_result"]),
                    ["clear_count"] = I(n["clear_count"]),
                    ["total_count"] = I(n["total_count"]),
                    ["recovery_count"] = I(n["recovery_count"]),
                    ["type"] = n["type"].ToString(),
                    ["sweep_list"] = new JsonObject(),
                });
            }
            JsonObject reply = Reply.Data(list);
            reply["playerData"] = S.Player.DeepClone();
            reply["playerQuest"] = PlayerQuest(quest);
            return reply;
        }

        /// <summary>
        /// Quest_RecoveryLimitCount: when the day's attempts of a limited quest are used up, one more is
        /// bought with platform coin.
        /// </summary>
        private static JsonNode RecoveryLimitCount(Request rq)
        {
            JsonObject quest = Progress(rq.Int("quest_id"));
            JsonObject rule = Rule(rq.Int("quest_id"));
            if (I(rule["daily_limit"]) == 0 || Remaining(quest, rule) > 0)
                throw new ApiError(ErrorCode.NotAllowed, "The quest has attempts left.");
            S.Spend(Stones, I(S.Root["quest_recovery_pf_coin"]));
            quest["recovery_count"] = I(quest["recovery_count"]) + 1;
            return Reply.Data(new JsonObject
            {
                ["playerQuest"] = PlayerQuest(quest),
                ["playerData"] = S.Player.DeepClone(),
            });
        }
    }
}
