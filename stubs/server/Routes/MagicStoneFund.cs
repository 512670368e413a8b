// Stand-in for the game server's magic stone fund API (part of the server stand-in): mining camp, alchemy, level bonus and dark matter.
using System.Text.Json.Nodes;
using static GameServerStandIn.PlayerState;

namespace GameServerStandIn
{
    internal static class MagicStoneFundRoutes
    {
        internal const int AlchemyPrice = 50;
        private const int AlchemyLower = 50;
        private const int AlchemyUpper = 500;
        internal const int DarkMatterDraws = 10;
        internal const int DarkMatterStones = 10;
        private const int DarkMatterLower = 10;
        private const int DarkMatterUpper = 100;
        private const int MiningCampPrice = 980;
        internal static readonly int[] MiningCamps = { 4, 5 };
        private static readonly System.Random Dice = new System.Random();
        private const int LevelBonusPrice = 1000;
        private const int LevelBonusVip = 1;
        private const string Start = "2020-01-01 00:00:00";
        private const string Finish = "2030-12-31 23:59:59";

        [Routes]
        private static void Register()
        {
            GameServer.Route("magicStoneFund/miningCampTop", MiningCampTop);
            GameServer.Route("magicStoneFund/alchemyTop", AlchemyTop);
            GameServer.Route("magicStoneFund/alchemyMake", AlchemyMake);
            GameServer.Route("magicStoneFund/levelBonusTop", LevelBonusTop);
            GameServer.Route("magicStoneFund/openLevelBonus", OpenLevelBonus);
            GameServer.Route("magicStoneFund/darkMatterTop", DarkMatterTop);
            GameServer.Route("magicStoneFund/openDarkMatterBonus", OpenDarkMatterBonus);
        }

        internal static JsonObject Fund
        {
            get { return S.Rule("magic_stone_fund"); }
        }

        /// <summary>The two mining camps (facilities 4 and 5) the player has and the price to release each.</summary>
        private static JsonNode MiningCampTop(Request rq)
        {
            JsonArray facility = new JsonArray();
            JsonArray info = new JsonArray();
            foreach (int id in MiningCamps)
            {
                JsonObject camp = S.Find("facilities", "facility_id", id);
                if (camp != null) facility.Add(camp.DeepClone());
                info.Add(new JsonObject { ["facility_id"] = id, ["remaining"] = MiningCampPrice });
            }
            return Reply.Data(new JsonObject { ["facility"] = facility, ["info"] = info });
        }

        private static JsonNode AlchemyTop(Request rq)
        {
            int rest = I(Fund["alchemy_rest"]);
            return Reply.Data(new JsonObject
            {
                ["started_at"] = Start,
                ["finished_at"] = Finish,
                ["is_shortage"] = S.Count(Stones) < AlchemyPrice,
                ["rest_make_count"] = rest,
                ["require_coin_count"] = AlchemyPrice,
                ["lower_count"] = AlchemyLower,
                ["upper_lower_count"] = AlchemyUpper,
                ["shortage_coin_count"] = (int)System.Math.Max(0, AlchemyPrice - S.Count(Stones)),
            });
        }

        /// <summary>Platform coins (stones) into between AlchemyLower and AlchemyUpper stones, a few times a day.</summary>
        private static JsonNode AlchemyMake(Request rq)
        {
            if (I(Fund["alchemy_rest"]) <= 0)
                throw new ApiError(ErrorCode.NotAllowed, "No alchemy left today.");
            S.Spend(Stones, AlchemyPrice);
            Fund["alchemy_rest"] = I(Fund["alchemy_rest"]) - 1;
            return GiveStones(AlchemyLower, AlchemyUpper);
        }

        private static JsonNode LevelBonusTop(Request rq)
        {
            return Reply.Data(new JsonObject
            {
                ["level_bonus_open_cost"] = LevelBonusPrice,
                ["level_bonus_open_vip"] = LevelBonusVip,
                ["magic_stone_fund_level_bonus"] = I(S.Player["magic_stone_fund_level_bonus"]),
                ["player_vip"] = I(S.Player["vip"]),
                ["missionList"] = Reply.Where(S.List("missions"), "period_type", "fund_level_bonus"),
            });
        }

        private static JsonNode OpenLevelBonus(Request rq)
        {
            if (I(S.Player["vip"]) < LevelBonusVip)
                throw new ApiError(ErrorCode.NotAllowed, "The level bonus needs VIP " + LevelBonusVip + ".");
            if (I(S.Player["magic_stone_fund_level_bonus"]) != 0)
                throw new ApiError(ErrorCode.NotAllowed, "The level bonus is open already.");
            S.Spend(Stones, LevelBonusPrice);
            S.Player["magic_stone_fund_level_bonus"] = 1;
            return Reply.Empty();
        }

        private static JsonNode DarkMatterTop(Request rq)
        {
            return Reply.Data(new JsonObject
            {
                ["enable_get_dark_matter_count"] = DarkMatterDraws - I(Fund["dark_matter_got"]),
                ["got_dark_matter_count"] = I(Fund["dark_matter_got"]),
                ["started_at"] = Start,
                ["finished_at"] = Finish,
                ["open_reward_list"] = new JsonObject { ["pot_1"] = Pot(1), ["pot_2"] = Pot(2), ["pot_3"] = Pot(3) },
            });
        }

        /// <summary>True when flask n is opened already.</summary>
        internal static bool Pot(int n)
        {
            return (bool)Fund["pot_" + n];
        }

        /// <summary>
        /// Flask select_id opened for one dark matter and DarkMatterStones stones: between
        /// DarkMatterLower and DarkMatterUpper stones, DarkMatterDraws times in all; when the three
        /// flasks are open they close again.
        /// </summary>
        private static JsonNode OpenDarkMatterBonus(Request rq)
        {
            if (I(Fund["dark_matter_got"]) >= DarkMatterDraws)
                throw new ApiError(ErrorCode.NotAllowed, "No dark matter draw left.");
            int select = rq.Int("select_id");
            if (select < 1 || select > 3)
                throw new ApiError(ErrorCode.UnknownId, "Unknown pot " + select + ".");
            if (Pot(select))
                throw new ApiError(ErrorCode.NotAllowed, "Flask " + select + " is open already.");
            S.SpendAll(new JsonArray(new JsonArray(1, 1), new JsonArray(Stones, DarkMatterStones)));
            Fund["dark_matter_got"] = I(Fund["dark_matter_got"]) + 1;
            Fund["pot_" + select] = true;
            if (Pot(1) && Pot(2) && Pot(3))
            {
                for (int n = 1; n <= 3; n++)
                    Fund["pot_" + n] = false;
            }
            return GiveStones(DarkMatterLower, DarkMatterUpper);
        }

        /// <summary>Between lower and upper stones, as addItemData.</summary>
        private static JsonNode GiveStones(int lower, int upper)
        {
            return Reply.Data(new JsonObject { ["addItemData"] = S.Add(Stones, Dice.Next(lower, upper + 1)) });
        }
    }
}
