// Stand-in for the game server's special (VIP) shop and store receipt API (part of the server stand-in): shops and packs from the seed's special_shops and special_shop_packs.
using System.Text.Json.Nodes;
using static GameServerStandIn.PlayerState;

namespace GameServerStandIn
{
    internal static class SpecialShopRoutes
    {
        [Routes]
        private static void Register()
        {
            GameServer.Route("specialShop/getShopListObjects", rq => Reply.List("special_shops"), false);
            GameServer.Route("specialShop/getShopObjects", GetShopObjects, false);
            GameServer.Route("specialShop/buyShopItem", Buy, false);
            GameServer.Route("purchase/googleComplete", GoogleComplete, false);
        }

        /// <summary>
        /// A pack of the seed's special_shop_packs: shop, vip (lowest VIP level), number (buys allowed, 0
        /// for any), price ([item id, count]; item 0 is real money, paid through the store) and items
        /// ([item id, count] each).
        /// </summary>
        private static JsonObject Pack(int id)
        {
            return (JsonObject)S.Entry("special_shop_packs", id);
        }

        private static int Bought(int id)
        {
            return I(S.Rule("special_shop_bought")[id.ToString()]);
        }

        /// <summary>The client's ShopData (id, buy_count, buyable_number) of each pack of special_shop_id.</summary>
        private static JsonNode GetShopObjects(Request rq)
        {
            JsonArray list = new JsonArray();
            foreach (var pair in S.Rule("special_shop_packs"))
            {
                if (I(pair.Value["shop"]) != rq.Int("special_shop_id")) continue;
                int id = int.Parse(pair.Key);
                list.Add(new JsonObject { ["id"] = id, ["buy_count"] = Bought(id), ["buyable_number"] = I(pair.Value["number"]) });
            }
            return Reply.Data(list);
        }

        /// <summary>Buys a pack priced in stones: VIP level, buys left and price are checked, then its
        /// items are given, as a list of one PurchaseList.</summary>
        private static JsonNode Buy(Request rq)
        {
            int id = rq.Int("special_shop_item_pack_id");
            JsonObject pack = Pack(id);
            JsonArray price = (JsonArray)pack["price"];
            if (I(price[0]) == 0)
                throw new ApiError(ErrorCode.NotAllowed, "Pack " + id + " is bought through the store.");
            if (I(S.Player["vip"]) < I(pack["vip"]))
                throw new ApiError(ErrorCode.NotAllowed, "Pack " + id + " needs VIP " + I(pack["vip"]) + ".");
            if (I(pack["number"]) > 0 && Bought(id) >= I(pack["number"]))
                throw new ApiError(ErrorCode.NotAllowed, "Pack " + id + " is sold out.");
            S.Spend(I(price[0]), I(price[1]));

            JsonArray got = new JsonArray();
            foreach (JsonNode item in (JsonArray)pack["items"])
                got.Add(Reply.Got(S.Add(I(item[0]), I(item[1]))));
            S.Rule("special_shop_bought")[id.ToString()] = Bought(id) + 1;
            return Reply.Data(new JsonArray(new JsonObject { ["get_item"] = got }));
        }

        /// <summary>No store stands behind this server, so no receipt can be verified: nothing is granted.</summary>
        private static JsonNode GoogleComplete(Request rq)
        {
            throw new ApiError(ErrorCode.NotAllowed, "The store receipt can't be verified.");
        }
    }
}
