// Stand-in for the game server's login API (part of the server stand-in): the server list, login, server select, the batch-download flag, the terms page and the debug server folders.
using System;
using System.Text.Json.Nodes;
using static GameServerStandIn.PlayerState;

namespace GameServerStandIn
{
    internal static class LoginRoutes
    {
        [Routes]
        private static void Register()
        {
            GameServer.Route("server/index", rq => Reply.List("servers"));
            GameServer.Route("user/login", Login);
            GameServer.Route("server/select", Select);
            GameServer.Route("boot/allDownload", rq => { Manage["is_all_download"] = 1; return Reply.Empty(); });
            GameServer.Route("privacy/policyView", rq => Reply.Data("<html><body><h1>Terms of use</h1><p>Play fair.</p></body></html>"));
            GameServer.Route("debug/getFolderName", rq => Reply.Data(new JsonArray(
                new JsonObject { ["name"] = "default", ["url"] = "/" },
                new JsonObject { ["name"] = "develop", ["url"] = "develop/" })));
        }

        /// <summary>The account (PlayerManage) of the seed's one player.</summary>
        private static JsonObject Manage
        {
            get { return (JsonObject)S.Root["player_manage"]; }
        }

        /// <summary>
        /// Login: a device without an id (platform, device_uniq_id) gets the account and its hash/sign
        /// pair; a device with an id sends the pair back, and a wrong pair is refused.
        /// </summary>
        private static JsonNode Login(Request rq)
        {
            JsonObject auth = (JsonObject)S.Root["player_auth"];
            if (rq.Has("platform"))
            {
                Manage["device_id"] = rq.Str("device_uniq_id");
            }
            else if (rq.Str("hash") != auth["hash"].ToString() || rq.Str("sign") != auth["sign"].ToString())
            {
                throw new ApiError(ErrorCode.NotAllowed, "Login failed.");
            }

            Manage["login_count"] = I(Manage["login_count"]) + 1;
            Manage["pre_login_time"] = Manage["last_login_time"].ToString();
            Manage["last_login_time"] = Now();

            JsonArray servers = new JsonArray();
            foreach (JsonNode s in S.List("servers"))
                servers.Add(new JsonObject { ["id"] = I(s["id"]), ["join_count"] = I(s["join_count"]), ["created"] = s["started_at"].ToString(), ["modified"] = s["started_at"].ToString() });

            return new JsonObject
            {
                ["player_manage_data"] = Manage.DeepClone(),
                ["server_manage_data"] = servers,
                ["player_auth"] = auth.DeepClone(),
            };
        }

        /// <summary>Enters one of the listed servers: the account and the player there.</summary>
        private static JsonNode Select(Request rq)
        {
            int id = rq.Int("player_server_id");
            S.Get("servers", id);
            Manage["player_server_id"] = id;
            string list = Manage["player_server_id_list"].ToString();
            if (Array.IndexOf(list.Split(','), id.ToString()) < 0)
                Manage["player_server_id_list"] = list.Length == 0 ? id.ToString() : list + "," + id;

            return new JsonObject
            {
                ["player_manage_data"] = Manage.DeepClone(),
                ["player_data"] = S.Player.DeepClone(),
            };
        }
    }
}
