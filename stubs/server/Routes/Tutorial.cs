// Stand-in for the game server's tutorial API (part of the server stand-in): the player's tutorial_status moves on one phase per step, with the tutorial's gacha and battle results.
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
        private const int QuestSecondVictory = 18;
        private const int TutorialEnd = 23;

        [Routes]
        private static void Register()
        {
            GameServer.Route("tutorial/getData", rq => { Advance(); return Reply.Empty(); });
            GameServer.Route("tutorial/getGachaData", rq => Reply.Data(Reply.Where(S.List("gachas"), null, null)));
            GameServer.Route("tutorial/setData", SetData);
        }

        private static PlayerState S
        {
            get { return GameServer.State; }
        }

        /// <summary>
        /// Moves tutorial_status on one phase and returns the phase reached; after the last phase the
        /// player's tutorial_status is 0 (finished). A finished tutorial has no step left.
        /// </summary>
        private static int Advance()
        {
            int status = I(S.Player["tutorial_status"]);
            if (status == 0)
                throw new ApiError(ErrorCode.NotAllowed, "The tutorial is over.");
            int phase = status + 1;
            S.Player["tutorial_status"] = phase >= TutorialEnd ? 0 : phase;
            return phase;
        }

        /// <summary>
        /// A saved step: at playername the name sent; at the tutorial draw the first unit of gacha 1
        /// (data: GachaResult, player_unit: the unit); after the tutorial battles the quest result.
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
                    foreach (JsonNode c in (JsonArray)S.Rule("gacha_contents")["1"])
                    {
                        if (c[0].ToString() != "unit") continue;
                        JsonObject unit = S.AddUnit(I(c[1]));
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
