// Stand-in for the game server's shop API (part of the server stand-in): shop lists, line-ups from the seed's shop_items, buying and refreshing.
using System.Text.Json.Nodes;
using static GameServerStandIn.PlayerState;

namespace GameServerStandIn
{
    internal static class ShopRoutes
    {
        /// <summary>Platform coins for a fresh line-up.</summary>
        private const int UpdatePrice = 50;

        [Routes]
        private static void Register()
        {
            GameServer.Route("shop/getShopListObjects", rq => Reply.List("shops"), false);
            GameServer.Route("shop/getShopObjects", rq => Reply.Data(LineUp(rq.Str("type"))), false);
            GameServer.Route("shop/buyShopItem", Buy, false);
            GameServer.Route("shop/updateList", Update, false);
        }

        /// <summary>[shop item id, item id, count, price item id, price] of each item of the shop type.</summary>
        private static JsonArray Items(string type)
        {
            return (JsonArray)S.Entry("shop_items", type);
        }

        /// <summary>The client's MasterShopList: the line-up's shop item ids and, index by index, the buys left (0 = sold out).</summary>
        private static JsonObject LineUp(string type)
        {
            JsonArray ids = new JsonArray(), left = new JsonArray();
            foreach (JsonNode i in Items(type))
            {
                ids.Add(I(i[0]));
                int buys = 1;
                foreach (JsonNode b in (JsonArray)S.Rule("shop_bought")[type])
                {
                    if (I(b) == I(i[0])) buys = 0;
                }
                left.Add(buys);
            }
            return new JsonObject
            {
                ["master_shop_item_list"] = ids,
                ["buy_master_shop_item_list"] = left,
                ["nextUsePfCoin"] = UpdatePrice,
                ["reset_second"] = 3600,
            };
        }

        /// <summary>Buys the line-up's item at index shop_item_num, once per line-up.</summary>
        private static JsonNode Buy(Request rq)
        {
            string type = rq.Str("type");
            JsonArray items = Items(type);
            int index = rq.Int("shop_item_num");
            if (index < 0 || index >= items.Count)
                throw new ApiError(ErrorCode.UnknownId, "Unknown shop item " + index + ".");
            JsonNode item = items[index];
            JsonArray bought = (JsonArray)S.Rule("shop_bought")[type];
            foreach (JsonNode b in bought)
            {
                if (I(b) == I(item[0]))
                    throw new ApiError(ErrorCode.NotAllowed, "Already bought.");
            }
            S.Spend(I(item[3]), I(item[4]));
            JsonObject got = S.Add(I(item[1]), I(item[2]));
            bought.Add(I(item[0]));

            JsonObject lineUp = LineUp(type);
            return Reply.Data(new JsonObject
            {
                ["get_item"] = Reply.Got(got),
                ["master_shop_item_list"] = lineUp["master_shop_item_list"].DeepClone(),
                ["buy_master_shop_item_list"] = lineUp["buy_master_shop_item_list"].DeepClone(),
                ["nextUsePfCoin"] = UpdatePrice,
            });
        }

        /// <summary>A fresh line-up (nothing bought) for platform coins.</summary>
        private static JsonNode Update(Request rq)
        {
            string type = rq.Str("type");
            Items(type);
            S.Spend(Stones, UpdatePrice);
            ((JsonArray)S.Rule("shop_bought")[type]).Clear();
            return Reply.Data(LineUp(type));
        }
    }
}
