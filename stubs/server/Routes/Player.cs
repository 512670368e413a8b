// Stand-in for the game server's player API (part of the server stand-in): items, equipment list, other players, AP and gold purchases, config.
using System.Collections.Generic;
using System.Text.Json.Nodes;
using static GameServerStandIn.PlayerState;

namespace GameServerStandIn
{
    internal static class PlayerRoutes
    {
        /// <summary>Platform coins per AP or gold purchase, and purchases a day.</summary>
        private const int PurchasePrice = 50;
        private const int PurchasesPerDay = 5;
        private const int GoldPerPurchase = 10000;

        [Routes]
        private static void Register()
        {
            GameServer.Route("player/getEquipmentList", rq => Reply.List("equipments"));
            GameServer.Route("player/getItemList", GetItemList);
            GameServer.Route("player/getSelfObjects", rq => Reply.Empty(), false);
            GameServer.Route("player/getPlayerObjects", GetPlayerObjects, false);
            GameServer.Route("player/useItem", UseItem);
            GameServer.Route("player/addActionPoint", AddActionPoint, false);
            GameServer.Route("player/getPurchaseInfo", GetPurchaseInfo, false);
            GameServer.Route("player/addGameCoin", AddGameCoin, false);
            GameServer.Route("player/updateBirthday", UpdateBirthday, false);
            GameServer.Route("player/getConfigData", rq => Reply.Data(new JsonObject { ["mute"] = S.Root["mute"] == null ? new JsonArray() : S.Root["mute"].DeepClone() }), false);
            GameServer.Route("player/dropMute", DropMute, false);
        }

        /// <summary>The items of a category ("" for all), and of an effect type when one is sent.</summary>
        private static JsonNode GetItemList(Request rq)
        {
            JsonArray list = Reply.Where(S.List("items"), rq.Str("category").Length > 0 ? "item_category" : null, rq.Str("category"));
            if (rq.Str("effect_type").Length > 0)
                list = Reply.Where(list, "item_effect_type", rq.Str("effect_type"));
            return Reply.Data(list);
        }

        /// <summary>The seed's player for its own id, the other players (pvp_players) as PlayerData.</summary>
        private static JsonNode GetPlayerObjects(Request rq)
        {
            JsonArray list = new JsonArray();
            foreach (int id in rq.IntList("player_id_array"))
                list.Add(UnionRoutes.AsPlayerData(UnionRoutes.AnyPlayer(id)));
            return Reply.Data(list);
        }

        /// <summary>
        /// Uses items: an AP potion adds its AP (item_types carries no amount: 50 a potion, as the
        /// master table's AP Potion) and counts for the missions of potions used; each random box
        /// gives one item drawn from its rows of master_item_box (by ratio, among the rows whose
        /// min_level to max_level holds the player's level); the items given are the reply.
        /// </summary>
        private static JsonNode UseItem(Request rq)
        {
            int itemId = rq.Int("item_id");
            int count = rq.Int("use_count");
            if (count <= 0)
                throw new ApiError(ErrorCode.NotAllowed, "Nothing to use.");
            string[] type = S.ItemType(itemId);
            JsonArray got = new JsonArray();
            if (type[1] == "action_point")
            {
                S.Spend(itemId, count);
                S.Player["action_point_now"] = I(S.Player["action_point_now"]) + 50 * count;
                MissionRoutes.Advance(MissionRoutes.PotionsUsed, 0, count);
            }
            else if (type[1] == "random_box")
            {
                List<string[]> rows = Table("master_item_box").FindAll(r => int.Parse(r[1]) == itemId
                    && int.Parse(r[4]) <= I(S.Player["level"]) && I(S.Player["level"]) <= int.Parse(r[5]));
                if (rows.Count == 0)
                    throw new ApiError(ErrorCode.NotAllowed, "Box " + itemId + " holds nothing for this level.");
                S.Spend(itemId, count);
                for (int i = 0; i < count; i++)
                {
                    got.Add(S.Add(int.Parse(Draw(rows, 3)[2]), 1));
                }
            }
            else
            {
                throw new ApiError(ErrorCode.NotAllowed, "Item " + itemId + " can't be used here.");
            }
            return Reply.Data(got);
        }

        /// <summary>Fills AP to the maximum for platform coins.</summary>
        private static JsonNode AddActionPoint(Request rq)
        {
            Purchase("action_point_add_count", "AP");
            S.Player["action_point_now"] = I(S.Player["action_point_now"]) + I(S.Player["action_point_max"]);
            return Reply.Empty();
        }

        /// <summary>Gold (the amount getPurchaseInfo offers) for platform coins.</summary>
        private static JsonNode AddGameCoin(Request rq)
        {
            Purchase("game_coin_1_add_count", "gold");
            S.Player["game_coin_1"] = L(S.Player["game_coin_1"]) + GoldPerPurchase;
            return Reply.Empty();
        }

        /// <summary>One more of the day's purchases counted in countField, paid in platform coins.</summary>
        private static void Purchase(string countField, string what)
        {
            if (I(S.Player[countField]) >= PurchasesPerDay)
                throw new ApiError(ErrorCode.NotAllowed, "No more " + what + " purchases today.");
            S.Spend(Stones, PurchasePrice);
            S.Player[countField] = I(S.Player[countField]) + 1;
        }

        /// <summary>The birthday of the age check, "yyyy-MM-dd HH:mm:ss".</summary>
        private static JsonNode UpdateBirthday(Request rq)
        {
            System.DateTime birthday;
            if (!System.DateTime.TryParseExact(rq.Str("birthday"), "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out birthday))
                throw new ApiError(ErrorCode.NotAllowed, "Birthday " + rq.Str("birthday") + " can't be read.");
            S.Root["player_manage"]["birthday"] = rq.Str("birthday");
            return Reply.Empty();
        }

        private static JsonNode GetPurchaseInfo(Request rq)
        {
            bool gold = rq.Str("type") == "gold";
            return Reply.Data(new JsonObject
            {
                ["add_num"] = gold ? GoldPerPurchase : I(S.Player["action_point_max"]),
                ["added_count"] = I(S.Player[gold ? "game_coin_1_add_count" : "action_point_add_count"]),
                ["max_add_count"] = PurchasesPerDay,
                ["use_num"] = PurchasePrice,
            });
        }

        private static JsonNode DropMute(Request rq)
        {
            JsonArray mute = S.Root["mute"] as JsonArray;
            if (mute != null)
            {
                foreach (JsonNode m in mute)
                {
                    if (I(m["id"]) == rq.Int("target_player_id")) { mute.Remove(m); break; }
                }
            }
            return Reply.Empty();
        }
    }
}
