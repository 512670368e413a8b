// Stand-in for the game server's tutorial API (part of the server stand-in): the player's tutorial_status moves on one phase per step, with the tutorial's gacha and battle results.
using System.Linq;
using System.Text.Json.Nodes;
using static GameServerStandIn.PlayerState;

namespace GameServerStandIn
{
    internal static class TutorialRoutes
    {
        // Phases of the client's TutorialDataProcess.Phase that the replies depend on.
        private const int PlayerName = 7;
        private const int QuestFirstVictory = 13;
        private const int GachaExecute = 15;
        private const int QuestSecondArrange = 17;
        private const int QuestSecondVictory = 18;
        private const int TutorialEnd = 23;

        /// <summary>The phases saved by tutorial/setData (TutorialDataProcess.NextPhase and the
        /// tutorial battles). Every other phase is a scenario step of tutorial/getData.</summary>
        private static readonly int[] SetDataPhases = { PlayerName, 9, 11, QuestFirstVictory, GachaExecute, QuestSecondArrange, QuestSecondVictory, TutorialEnd };

        [Routes]
        private static void Register()
        {
            GameServer.Route("tutorial/getData", GetData);
            // The tutorial's gacha menu: every gacha but the auction (its ranking and point box are not part of the tutorial).
            GameServer.Route("tutorial/getGachaData", rq => Reply.Data(new JsonArray(S.List("gachas").Where(g => g["gacha_type"].ToString() != "auction_gacha").Select(g => g.DeepClone()).ToArray())));
            // Plain reply: the tutorial battles' result comes through RequestAsync, read without encryptData.
            GameServer.Route("tutorial/setData", SetData, false);
        }

        private static int Status
        {
            get
            {
                int status = I(S.Player["tutorial_status"]);
                if (status == 0)
                    throw new ApiError(ErrorCode.NotAllowed, "The tutorial is over.");
                return status;
            }
        }

        /// <summary>Saves phase as the player's tutorial_status; the last phase saves 0 (finished).</summary>
        private static int Save(int phase)
        {
            S.Player["tutorial_status"] = phase >= TutorialEnd ? 0 : phase;
            return phase;
        }

        /// <summary>
        /// Saves the next phase when it is a scenario step; at a phase that setData saves it changes
        /// nothing. The body holds the player.
        /// </summary>
        private static JsonNode GetData(Request rq)
        {
            int next = Status + 1;
            if (System.Array.IndexOf(SetDataPhases, next) < 0)
                Save(next);
            return new JsonObject { ["player_data"] = S.Player.DeepClone() };
        }

        /// <summary>Saves the first setData phase after the saved one.</summary>
        private static int Advance()
        {
            int status = Status;
            foreach (int phase in SetDataPhases)
            {
                if (phase > status) return Save(phase);
            }
            throw new ApiError(ErrorCode.NotAllowed, "The tutorial is over.");
        }

        /// <summary>
        /// A saved step: at playername the name sent; at the tutorial draw the first unit of gacha 1,
        /// or the player's own when it is owned already (data: GachaResult, player_unit: the unit);
        /// after the tutorial battles the quest result.
        /// </summary>
        private static JsonNode SetData(Request rq)
        {
            int phase = Advance();
            switch (phase)
            {
                case PlayerName:
                    if (rq.Str("name").Length > 0) S.Player["name"] = rq.Str("name");
                    return Reply.Empty();
                case GachaExecute:
                    foreach (string[] c in GachaRoutes.Contents(S.Get("gachas", 1)))
                    {
                        JsonArray r = GachaRoutes.Reward(c);
                        if (r[0].ToString() != "unit") continue;
                        JsonObject unit = S.Find("units", "unit_id", I(r[1])) ?? S.AddUnit(I(r[1]));
                        return new JsonObject
                        {
                            ["data"] = new JsonObject
                            {
                                ["unit"] = new JsonArray(new JsonObject { ["unit_id"] = I(unit["unit_id"]), ["grade"] = I(unit["grade"]), ["sub_grade"] = I(unit["sub_grade"]), ["provision"] = 0.0 }),
                                ["item"] = new JsonArray(),
                                ["equipment"] = new JsonArray(),
                            },
                            ["player_unit"] = unit.DeepClone(),
                        };
                    }
                    return Reply.Empty();
                case QuestFirstVictory:
                case QuestSecondVictory:
                    return Reply.Data(new JsonObject
                    {
                        ["exp"] = 0,
                        ["unit_exp"] = 0,
                        ["gold"] = 0,
                        ["equipment_exp"] = 0,
                        ["playerData"] = S.Player.DeepClone(),
                        ["playerUnitEquipment"] = new JsonArray(),
                    });
                default:
                    return Reply.Empty();
            }
        }
    }
}
