// Stand-in for the game server's data hand-over API (part of the server stand-in): the continue code (issue, confirm, connect) and the SNS link.
using System;
using System.Text.Json.Nodes;
using static GameServerStandIn.PlayerState;

namespace GameServerStandIn
{
    internal static class DataRoutes
    {
        [Routes]
        private static void Register()
        {
            GameServer.Route("data/code", Code);
            GameServer.Route("data/confirm", rq => Reply.Data(Confirm(rq.Str("code"))));
            GameServer.Route("data/connect", Connect);
            GameServer.Route("data/loginSNS", LoginSNS);
        }

        /// <summary>Issues a new continue code for the account; an earlier one stops working.</summary>
        private static JsonNode Code(Request rq)
        {
            string code = Guid.NewGuid().ToString("N").Substring(0, 10).ToUpperInvariant();
            S.Root["continue_code"] = code;
            return Reply.Data(code);
        }

        /// <summary>The account of a valid code as BasicInfo; any other code is refused.</summary>
        private static JsonObject Confirm(string code)
        {
            JsonNode issued = S.Root["continue_code"];
            if (issued == null || code != issued.ToString())
                throw new ApiError(ErrorCode.UnknownId, "Unknown continue code.");

            JsonObject p = S.Player;
            long power = 0;
            foreach (JsonNode u in S.List("units"))
                power += L(u["total_power"]);
            return new JsonObject
            {
                ["id"] = I(p["id"]),
                ["name"] = p["name"].ToString(),
                ["comment"] = "",
                ["level"] = I(p["level"]),
                ["exp"] = I(p["exp"]),
                ["vip"] = I(p["vip"]),
                ["recommend_unit_id"] = I(p["recommend_unit_id"]),
                ["last_play_time"] = p["last_play_time"].ToString(),
                ["unit_count"] = S.List("units").Count,
                ["total_power"] = power,
                ["equipment_count"] = S.List("equipments").Count,
            };
        }

        /// <summary>Hands the account of a valid code over with its hash/sign pair; the code is used up.</summary>
        private static JsonNode Connect(Request rq)
        {
            JsonObject info = Confirm(rq.Str("code"));
            if (I(info["id"]) != rq.Int("player_id"))
                throw new ApiError(ErrorCode.NotAllowed, "The code belongs to another account.");
            S.Root.Remove("continue_code");
            return new JsonObject { ["player_auth"] = S.Root["player_auth"].DeepClone() };
        }

        /// <summary>Opens an SNS link: provider 1 Twitter, 2 Facebook.</summary>
        private static JsonNode LoginSNS(Request rq)
        {
            int provider = rq.Int("provider");
            if (provider != 1 && provider != 2)
                throw new ApiError(ErrorCode.NotAllowed, "Unknown SNS provider " + provider + ".");
            S.Root["sns_provider"] = provider;
            return Reply.Empty();
        }
    }
}
