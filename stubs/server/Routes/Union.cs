// Stand-in for the game server's union API (part of the server stand-in): unions, the player's family (officers and servants) and the invitations that wait on them.
using System;
using System.Text.Json.Nodes;
using static GameServerStandIn.PlayerState;

namespace GameServerStandIn
{
    /// <summary>
    /// The player (seed "player") and the other players (the seed's pvp_players, by id). A union's
    /// officers are the players whose union_id is the union's; a player's servants are the seed's
    /// union_servants whose player_id is that player. officer_requests and servant_requests are the
    /// player's invitations (request_id the inviting player, player_id the one invited, status 0
    /// waiting, 1 agreed, 2 cancelled): the wait lists hold the waiting ones, and agreeing makes the
    /// invited player an officer of the player's union or one of the player's servants. union_rules
    /// holds max_officers (a union) and max_servants (a family).
    /// </summary>
    internal static class UnionRoutes
    {
        [Routes]
        private static void Register()
        {
            GameServer.Route("union/create", Create);
            GameServer.Route("union/getData", rq => Reply.Data(S.Get("unions", rq.Int("union_id")).DeepClone()));
            GameServer.Route("union/myFamilyList", MyFamilyList);
            GameServer.Route("union/officerRequest", rq => Request("officer_requests", rq.Int("officer_id")));
            GameServer.Route("union/servantRequest", rq => Request("servant_requests", rq.Int("servant_id")));
            GameServer.Route("union/officerRequestList", rq => Reply.Data(Waiting("officer_requests")));
            GameServer.Route("union/servantRequestList", rq => Reply.Data(Waiting("servant_requests")));
            GameServer.Route("union/officerAgree", rq => Answer("officer_requests", rq.Int("union_officer_request_id"), true));
            GameServer.Route("union/servantAgree", rq => Answer("servant_requests", rq.Int("union_servant_request_id"), true));
            GameServer.Route("union/officerCancel", rq => Answer("officer_requests", rq.Int("union_officer_request_id"), false));
            GameServer.Route("union/servantCancel", rq => Answer("servant_requests", rq.Int("union_servant_request_id"), false));
        }

        private static int Me
        {
            get { return I(S.Player["id"]); }
        }

        /// <summary>The player or another player by id; an unknown id is an error answer.</summary>
        internal static JsonObject AnyPlayer(int id)
        {
            return id == Me ? S.Player : S.Get("pvp_players", id);
        }

        /// <summary>The unit a player shows (PlayerUnit): the player's recommended unit, another
        /// player's first unit.</summary>
        internal static JsonObject ShownUnit(JsonObject player)
        {
            if (player == S.Player)
                return (JsonObject)S.Get("units", I(player["recommend_player_unit_id"])).DeepClone();
            return PvpRoutes.Unit(player["units"][0], I(player["id"]), 1);
        }

        /// <summary>A copy of a player as PlayerData: another player's last_play_time is now, its
        /// recommended unit its first.</summary>
        internal static JsonObject AsPlayerData(JsonObject player)
        {
            JsonObject p = (JsonObject)player.DeepClone();
            if (player == S.Player) return p;
            p.Remove("units");
            p.Remove("latest_replay");
            p["last_play_time"] = Now();
            p["recommend_player_unit_id"] = I(ShownUnit(player)["id"]);
            p["recommend_unit_id"] = I(ShownUnit(player)["unit_id"]);
            return p;
        }

        /// <summary>A player as UnionOfficer (last_play_time in Unix seconds).</summary>
        private static JsonObject Officer(JsonObject player)
        {
            JsonNode last = player["last_play_time"];
            return new JsonObject
            {
                ["id"] = I(player["id"]),
                ["name"] = player["name"].ToString(),
                ["recommend_player_unit_id"] = I(player["recommend_player_unit_id"]),
                ["quest_id"] = I(player["quest_id"]),
                ["last_play_time"] = last == null ? DateTimeOffset.UtcNow.ToUnixTimeSeconds()
                    : new DateTimeOffset(DateTime.Parse(last.ToString()), TimeSpan.FromHours(9)).ToUnixTimeSeconds(),
                ["union_id"] = I(player["union_id"]),
                ["vip"] = I(player["vip"]),
                ["union_point"] = I(player["union_point"]),
                ["pvp_point"] = I(player["pvp_point"]),
                ["player_unit"] = ShownUnit(player),
            };
        }

        private static int Count(JsonArray list, string field, int value)
        {
            int n = 0;
            foreach (JsonNode x in list)
            {
                if (I(x[field]) == value) n++;
            }
            return n;
        }

        private static int Officers(int unionId)
        {
            int n = I(S.Player["union_id"]) == unionId ? 1 : 0;
            return n + Count(S.List("pvp_players"), "union_id", unionId);
        }

        /// <summary>An empty name, or one a record of list has (in any case), is an error answer.</summary>
        internal static void CheckName(string name, string list)
        {
            if (name.Trim().Length == 0)
                throw new ApiError(ErrorCode.NameEmpty, "The name is empty.");
            foreach (JsonNode n in S.List(list))
            {
                if (string.Equals(n["name"].ToString(), name, StringComparison.OrdinalIgnoreCase))
                    throw new ApiError(ErrorCode.NameTaken, "The name " + name + " is taken.");
            }
        }

        /// <summary>A new union of the player's, named name; an empty or taken name, or a player who
        /// is in a union, is an error answer.</summary>
        private static JsonNode Create(Request rq)
        {
            string name = rq.Str("name").Trim();
            CheckName(name, "unions");
            if (I(S.Player["union_id"]) > 0)
                throw new ApiError(ErrorCode.NotAllowed, "Already in a union.");

            JsonObject union = (JsonObject)S.List("unions")[0].DeepClone();
            union["id"] = S.NextId("unions");
            union["name"] = name;
            union["master_player_id"] = Me;
            union["comment"] = "";
            union["level"] = 1;
            union["exp"] = 0;
            union["created"] = Now();
            union["modified"] = Now();
            S.List("unions").Add(union);
            S.Player["union_id"] = I(union["id"]);
            return Reply.Data(union.DeepClone());
        }

        /// <summary>officer: the family's head, the player asked for (with its union_id); servant:
        /// its servants in order, each with its player.</summary>
        private static JsonNode MyFamilyList(Request rq)
        {
            JsonObject player = AnyPlayer(rq.Int("player_id"));
            JsonArray officers = new JsonArray { Officer(player) };
            JsonArray servants = new JsonArray();
            foreach (JsonNode s in S.List("union_servants"))
            {
                if (I(s["player_id"]) != I(player["id"])) continue;
                JsonObject servant = (JsonObject)s.DeepClone();
                servant["player"] = Officer(AnyPlayer(I(s["servant_id"])));
                servants.Add(servant);
            }
            return Reply.Data(new JsonObject { ["officer"] = officers, ["servant"] = servants });
        }

        private static bool IsServant(int playerId)
        {
            foreach (JsonNode s in S.List("union_servants"))
            {
                if (I(s["player_id"]) == Me && I(s["servant_id"]) == playerId) return true;
            }
            return false;
        }

        /// <summary>Refuses what an invitation or its agreement can't do: the target is the player,
        /// already an officer or servant, or the union or family is full.</summary>
        private static void Check(string list, JsonObject target)
        {
            int id = I(target["id"]);
            if (id == Me)
                throw new ApiError(ErrorCode.NotAllowed, "The player can't invite themself.");
            if (list == "officer_requests")
            {
                int unionId = I(S.Player["union_id"]);
                if (unionId == 0)
                    throw new ApiError(ErrorCode.NotAllowed, "The player has no union.");
                if (I(target["union_id"]) > 0)
                    throw new ApiError(ErrorCode.NotAllowed, "Player " + id + " is in a union.");
                if (Officers(unionId) >= I(S.Rule("union_rules")["max_officers"]))
                    throw new ApiError(ErrorCode.Full, "The union is full.");
            }
            else
            {
                if (IsServant(id))
                    throw new ApiError(ErrorCode.NotAllowed, "Player " + id + " is a servant already.");
                if (Count(S.List("union_servants"), "player_id", Me) >= I(S.Rule("union_rules")["max_servants"]))
                    throw new ApiError(ErrorCode.Full, "The family is full.");
            }
        }

        private static JsonNode Request(string list, int targetId)
        {
            JsonObject target = S.Get("pvp_players", targetId);
            Check(list, target);
            foreach (JsonNode r in S.List(list))
            {
                if (I(r["status"]) == 0 && I(r["player_id"]) == targetId)
                    throw new ApiError(ErrorCode.NotAllowed, "Player " + targetId + " is invited already.");
            }
            S.List(list).Add(new JsonObject
            {
                ["id"] = S.NextId(list),
                ["request_id"] = Me,
                ["player_id"] = targetId,
                ["status"] = 0,
                ["created"] = Now(),
                ["modified"] = Now(),
            });
            return Reply.Empty();
        }

        private static JsonArray Waiting(string list)
        {
            JsonArray waiting = new JsonArray();
            foreach (JsonNode r in S.List(list))
            {
                if (I(r["status"]) == 0 && I(r["request_id"]) == Me) waiting.Add(r.DeepClone());
            }
            return waiting;
        }

        /// <summary>Agrees to (the invited player joins) or cancels a waiting invitation.</summary>
        private static JsonNode Answer(string list, int requestId, bool agree)
        {
            JsonObject r = S.Get(list, requestId);
            if (I(r["status"]) != 0 || I(r["request_id"]) != Me)
                throw new ApiError(ErrorCode.NotAllowed, "Invitation " + requestId + " is not waiting.");
            if (agree)
            {
                JsonObject target = S.Get("pvp_players", I(r["player_id"]));
                Check(list, target);
                if (list == "officer_requests")
                {
                    target["union_id"] = I(S.Player["union_id"]);
                    target["union_name"] = S.Get("unions", I(S.Player["union_id"]))["name"].ToString();
                }
                else
                {
                    S.List("union_servants").Add(new JsonObject
                    {
                        ["id"] = S.NextId("union_servants"),
                        ["player_id"] = Me,
                        ["servant_id"] = I(target["id"]),
                        ["no"] = Count(S.List("union_servants"), "player_id", Me) + 1,
                        ["created"] = Now(),
                        ["modified"] = Now(),
                    });
                }
            }
            r["status"] = agree ? 1 : 2;
            r["modified"] = Now();
            return Reply.Empty();
        }
    }
}
