// Stand-in for the game server's arena (colosseo) API (part of the server stand-in): opponents and rankers from the seed's pvp_players, reservations, results, records and replays.
using System.Collections.Generic;
using System.Text.Json.Nodes;
using static GameServerStandIn.PlayerState;

namespace GameServerStandIn
{
    /// <summary>
    /// The player's arena data is the seed's pvp (rank, best_rank, max_point; wins, losses, refreshes,
    /// refills, the reserved opponent and the records are added as they happen) and the player's
    /// pvp_point, the matches left. The other players are pvp_players: the top three are rankers,
    /// the others opponents; each has its units (unit_id, level, total_power), from which its deck is
    /// made, and a ranker may have a latest_replay.
    /// </summary>
    internal static class PvpRoutes
    {
        private const int RefreshPrice = 50;
        private const int MaxCount = 5;
        private const int Rankers = 3;

        [Routes]
        private static void Register()
        {
            GameServer.Route("pvp/top", Top, false);
            GameServer.Route("pvp/updateTargetList", UpdateTargetList, false);
            GameServer.Route("pvp/getTargetList", rq => Reply.Data(new JsonObject { ["targetDeck"] = TargetDecks(), ["targetPlayers"] = Targets() }));
            GameServer.Route("pvp/getColosseoPersonalRecord", rq => Reply.Data(Records()), false);
            GameServer.Route("pvp/colosseoResult", ColosseoResult, false);
            GameServer.Route("pvp/addColosseoPoint", AddColosseoPoint, false);
            GameServer.Route("pvp/getRankingRewardList", rq => Reply.Data(new JsonObject
            {
                ["ranking"] = new JsonObject { ["playerRank"] = I(Pvp["rank"]), ["bestRecord"] = I(Pvp["best_rank"]) },
                ["bestRecordRewards"] = new JsonArray()
            }));
            GameServer.Route("pvp/startReserve", StartReserve);
            GameServer.Route("pvp/startValidate", StartValidate);
            GameServer.Route("pvp/replay", rq => Reply.Data(Replay(S.Get("pvp_records", rq.Int("personal_record_id")))));
            GameServer.Route("pvp/rematch", Rematch);
            GameServer.Route("pvp/playerLatestReplay", PlayerLatestReplay);
        }

        private static JsonObject Pvp
        {
            get { return S.Rule("pvp"); }
        }

        /// <summary>The unit_id of another player's first unit.</summary>
        internal static int FirstUnitId(JsonObject p)
        {
            return I(p["units"][0]["unit_id"]);
        }

        /// <summary>A unit of another player as PlayerUnit, made like the player's own units.</summary>
        internal static JsonObject Unit(JsonNode u, int playerId, int slot)
        {
            JsonObject unit = (JsonObject)S.List("units")[0].DeepClone();
            int unitId = I(u["unit_id"]);
            unit["id"] = playerId * 10 + slot;
            unit["player_id"] = playerId;
            unit["unit_id"] = unitId;
            unit["level"] = I(u["level"]);
            unit["total_power"] = I(u["total_power"]);
            unit["player_deck_ids"] = "";
            for (int k = 0; k <= 5; k++) unit["skill_id_" + k] = unitId * 10 + k;
            return unit;
        }

        private static JsonObject Deck(int playerId, JsonObject[] units)
        {
            JsonObject deck = new JsonObject
            {
                ["id"] = playerId,
                ["player_id"] = playerId,
                ["deck_type"] = 2,
                ["deck_no"] = 1,
                ["is_open"] = 1,
            };
            JsonObject slots = new JsonObject();
            int power = 0;
            for (int i = 1; i <= 5; i++)
            {
                JsonObject unit = i <= units.Length ? units[i - 1] : null;
                deck["player_unit_id_" + i] = unit == null ? 0 : I(unit["id"]);
                if (unit == null) continue;
                slots["player_unit_id_" + i] = unit;
                power += I(unit["total_power"]);
            }
            deck["total_power"] = power;
            deck["player_unit"] = slots;
            return deck;
        }

        internal static JsonObject DeckOf(JsonObject p)
        {
            JsonArray list = (JsonArray)p["units"];
            JsonObject[] units = new JsonObject[list.Count];
            for (int i = 0; i < list.Count; i++) units[i] = Unit(list[i], I(p["id"]), i + 1);
            return Deck(I(p["id"]), units);
        }

        /// <summary>The player's arena deck (deck type 2) with its units.</summary>
        internal static JsonObject MyDeck()
        {
            JsonObject seedDeck = S.Find("decks", "deck_type", 2);
            JsonObject deck = Deck(I(S.Player["id"]), S.DeckUnits(seedDeck).ConvertAll(u => (JsonObject)u.DeepClone()).ToArray());
            deck["id"] = I(seedDeck["id"]);
            return deck;
        }

        private static JsonObject RecommendUnit(JsonObject p)
        {
            return new JsonObject
            {
                ["recommend_player_unit_id"] = I(p["id"]) * 10 + 1,
                ["recommend_unit_id"] = FirstUnitId(p),
                ["grade"] = 1,
                ["sub_grade"] = 1,
                ["power_level"] = 1,
            };
        }

        private static JsonObject Target(JsonObject p)
        {
            return new JsonObject
            {
                ["id"] = I(p["id"]),
                ["name"] = p["name"].ToString(),
                ["level"] = I(p["level"]),
                ["recommend_unit"] = RecommendUnit(p),
                ["union_id"] = I(p["union_id"]),
                ["colosseo_rank"] = I(p["colosseo_rank"]),
                ["player_type"] = I(p["player_type"]),
            };
        }

        /// <summary>The opponents offered: three of those below the rankers, shifted by one per refresh.</summary>
        private static List<JsonObject> Opponents()
        {
            List<JsonObject> all = new List<JsonObject>();
            foreach (JsonNode n in S.List("pvp_players"))
            {
                if (I(n["colosseo_rank"]) > Rankers) all.Add((JsonObject)n);
            }
            List<JsonObject> offered = new List<JsonObject>();
            int start = I(Pvp["update_target_list"]);
            for (int i = 0; i < all.Count && i < 3; i++) offered.Add(all[(start + i) % all.Count]);
            return offered;
        }

        private static JsonArray Targets()
        {
            JsonArray list = new JsonArray();
            foreach (JsonObject p in Opponents()) list.Add(Target(p));
            return list;
        }

        private static JsonArray TargetDecks()
        {
            JsonArray list = new JsonArray();
            foreach (JsonObject p in Opponents()) list.Add(DeckOf(p));
            return list;
        }

        private static JsonObject MyData()
        {
            return new JsonObject
            {
                ["id"] = 1,
                ["player_id"] = I(S.Player["id"]),
                ["rank"] = I(Pvp["rank"]),
                ["win"] = I(Pvp["win"]),
                ["lose"] = I(Pvp["lose"]),
                ["draw"] = 0,
                ["colosseo_point_now"] = I(S.Player["pvp_point"]),
                ["colosseo_point_update"] = Now(),
                ["recovery_point"] = I(Pvp["recovery_point"]),
                ["update_target_list"] = I(Pvp["update_target_list"]),
            };
        }

        private static int NextUpdatePrice()
        {
            return I(Pvp["update_target_list"]) == 0 ? 0 : RefreshPrice;
        }

        private static JsonNode Top(Request rq)
        {
            JsonArray top = new JsonArray();
            foreach (JsonNode n in S.List("pvp_players"))
            {
                JsonObject p = (JsonObject)n;
                if (I(p["colosseo_rank"]) > Rankers) continue;
                int power = I(DeckOf(p)["total_power"]);
                top.Add(new JsonObject
                {
                    ["id"] = I(p["id"]),
                    ["player_id"] = I(p["id"]),
                    ["rank"] = I(p["colosseo_rank"]),
                    ["win"] = I(p["win"]),
                    ["lose"] = I(p["lose"]),
                    ["draw"] = 0,
                    ["name"] = p["name"].ToString(),
                    ["union_name"] = p["union_name"].ToString(),
                    ["total_power"] = power,
                    ["level"] = I(p["level"]),
                    ["player_type"] = I(p["player_type"]),
                    ["recommend_unit"] = RecommendUnit(p),
                });
            }
            return Reply.Data(new JsonObject
            {
                ["targetDeck"] = TargetDecks(),
                ["targetPlayers"] = Targets(),
                ["topRank"] = top,
                ["myData"] = MyData(),
                ["nextRecoveryUsePfCoin"] = RefreshPrice,
                ["maxPoint"] = I(Pvp["max_point"]),
                ["maxRecoveryCount"] = MaxCount,
                ["nextUpdateListUsePfCoin"] = NextUpdatePrice(),
                ["maxUpdateCount"] = MaxCount,
            });
        }

        /// <summary>The first refresh is free, the next ones cost platform coin, up to MaxCount.</summary>
        private static JsonNode UpdateTargetList(Request rq)
        {
            if (I(Pvp["update_target_list"]) >= MaxCount)
                throw new ApiError(ErrorCode.NoAttemptsLeft, "No refreshes of the opponents left today.");
            int price = NextUpdatePrice();
            if (price > 0) S.Spend(Stones, price);
            Pvp["update_target_list"] = I(Pvp["update_target_list"]) + 1;
            return Reply.Data(new JsonObject
            {
                ["targetDeck"] = TargetDecks(),
                ["targetPlayers"] = Targets(),
                ["playerData"] = S.Player.DeepClone(),
                ["nextUsePfCoin"] = NextUpdatePrice(),
                ["maxUpdateCount"] = MaxCount,
            });
        }

        /// <summary>Buys the matches back up to max_point, up to MaxCount times.</summary>
        private static JsonNode AddColosseoPoint(Request rq)
        {
            if (I(Pvp["recovery_point"]) >= MaxCount)
                throw new ApiError(ErrorCode.NoAttemptsLeft, "No refills of the matches left today.");
            S.Spend(Stones, RefreshPrice);
            S.Player["pvp_point"] = I(Pvp["max_point"]);
            Pvp["recovery_point"] = I(Pvp["recovery_point"]) + 1;
            return Reply.Data(new JsonObject
            {
                ["playerData"] = S.Player.DeepClone(),
                ["ranking"] = MyData(),
                // coPvpAddColosseoPoint stores this as the price of the next opponent refresh.
                ["nextUsePfCoin"] = NextUpdatePrice(),
                ["maxPoint"] = I(Pvp["max_point"]),
                ["maxRecoveryPoint"] = MaxCount,
            });
        }

        private static void NeedMatch()
        {
            if (I(S.Player["pvp_point"]) <= 0)
                throw new ApiError(ErrorCode.NoMatchPoint, "No arena matches left.");
        }

        /// <summary>PvPStart_Reserve: the opponent is reserved for the next battle.</summary>
        private static JsonNode StartReserve(Request rq)
        {
            NeedMatch();
            Pvp["reserved"] = I(S.Get("pvp_players", rq.Int("target_player_id"))["id"]);
            return Reply.Empty();
        }

        private static JsonObject Reserved()
        {
            if (I(Pvp["reserved"]) == 0)
                throw new ApiError(ErrorCode.NotAllowed, "No opponent is reserved.");
            return S.Get("pvp_players", I(Pvp["reserved"]));
        }

        /// <summary>
        /// Pvp_StartValidate: a reserved opponent and a match left; an opponent ranked below the player
        /// needs force 1 (the player confirmed the lower battle).
        /// </summary>
        private static JsonNode StartValidate(Request rq)
        {
            JsonObject target = Reserved();
            NeedMatch();
            if (I(target["colosseo_rank"]) > I(Pvp["rank"]) && rq.Int("force") != 1)
                throw new ApiError(ErrorCode.NotAllowed, "A battle against a lower rank must be confirmed.");
            return Reply.Empty();
        }

        /// <summary>
        /// Pvp_ColosseoResult: state 1 is a victory; the seed (1 to 1000) is kept with the record for
        /// replays. A victory over a higher rank swaps the two ranks.
        /// </summary>
        private static JsonNode ColosseoResult(Request rq)
        {
            JsonObject target = Reserved();
            int seed = rq.Int("seed");
            if (seed < 1 || seed > 1000)
                throw new ApiError(ErrorCode.NotAllowed, "The battle seed is out of range.");
            NeedMatch();
            S.Player["pvp_point"] = I(S.Player["pvp_point"]) - 1;
            Pvp.Remove("reserved");

            bool victory = rq.Int("state") == 1;
            int before = I(Pvp["rank"]);
            int targetRank = I(target["colosseo_rank"]);
            JsonObject record = new JsonObject
            {
                ["id"] = S.NextId("pvp_records"),
                ["target_player_id"] = I(target["id"]),
                ["target_player_name"] = target["name"].ToString(),
                ["target_player_rank"] = targetRank,
                ["target_player_total_power"] = I(DeckOf(target)["total_power"]),
                ["target_player_level"] = I(target["level"]),
                ["target_recommend_unit_id"] = FirstUnitId(target),
                ["status"] = victory ? 1 : 0,
                ["seed"] = seed,
                ["player_rank"] = before,
                ["player_deck"] = MyDeck(),
                ["target_deck"] = DeckOf(target),
            };
            S.List("pvp_records").Add(record);

            int after = before;
            if (victory)
            {
                Pvp["win"] = I(Pvp["win"]) + 1;
                if (targetRank < before)
                {
                    after = targetRank;
                    target["colosseo_rank"] = before;
                }
            }
            else
            {
                Pvp["lose"] = I(Pvp["lose"]) + 1;
            }
            Pvp["rank"] = after;
            bool best = after < I(Pvp["best_rank"]);
            if (best) Pvp["best_rank"] = after;
            return Reply.Data(new JsonObject { ["before_record"] = before, ["after_record"] = after, ["update_best_record"] = best });
        }

        /// <summary>The player's records (ColosseoPersonalRecord), the newest first.</summary>
        private static JsonArray Records()
        {
            JsonArray list = new JsonArray();
            JsonArray records = S.List("pvp_records");
            for (int i = records.Count - 1; i >= 0; i--)
            {
                JsonNode r = records[i];
                list.Add(new JsonObject
                {
                    ["id"] = I(r["id"]),
                    ["target_player_id"] = I(r["target_player_id"]),
                    ["target_player_name"] = r["target_player_name"].ToString(),
                    ["target_player_rank"] = I(r["target_player_rank"]),
                    ["target_player_total_power"] = I(r["target_player_total_power"]),
                    ["target_player_level"] = I(r["target_player_level"]),
                    ["target_recommend_unit_id"] = I(r["target_recommend_unit_id"]),
                    ["status"] = I(r["status"]),
                });
            }
            return list;
        }

        /// <summary>A record as ColosseoReplay: both sides, the seed and the decks as they fought.</summary>
        private static JsonObject Replay(JsonObject r)
        {
            return new JsonObject
            {
                ["player_name"] = S.Player["name"].ToString(),
                ["player_rank"] = I(r["player_rank"]),
                ["player_recommend_unit_id"] = I(S.Player["recommend_unit_id"]),
                ["target_player_name"] = r["target_player_name"].ToString(),
                ["target_player_rank"] = I(r["target_player_rank"]),
                ["target_recommend_unit_id"] = I(r["target_recommend_unit_id"]),
                ["seed"] = I(r["seed"]),
                ["player_deck"] = r["player_deck"].DeepClone(),
                ["target_deck"] = r["target_deck"].DeepClone(),
            };
        }

        /// <summary>Pvp_Rematch: the opponent of a record is reserved again.</summary>
        private static JsonNode Rematch(Request rq)
        {
            JsonObject r = S.Get("pvp_records", rq.Int("personal_record_id"));
            NeedMatch();
            JsonObject target = S.Get("pvp_players", I(r["target_player_id"]));
            Pvp["reserved"] = I(target["id"]);
            return Reply.Data(new JsonObject { ["targetPlayer"] = Target(target), ["targetDeck"] = DeckOf(target) });
        }

        /// <summary>PvP_PlayerLatestReplay: a ranker's latest battle, from its latest_replay.</summary>
        private static JsonNode PlayerLatestReplay(Request rq)
        {
            JsonObject p = S.Get("pvp_players", rq.Int("player_id"));
            JsonNode latest = p["latest_replay"];
            if (latest == null)
                throw new ApiError(ErrorCode.UnknownId, p["name"] + " has no replay.");
            JsonObject target = S.Get("pvp_players", I(latest["target_player_id"]));
            return Reply.Data(new JsonObject
            {
                ["player_name"] = p["name"].ToString(),
                ["player_rank"] = I(p["colosseo_rank"]),
                ["player_recommend_unit_id"] = FirstUnitId(p),
                ["target_player_name"] = target["name"].ToString(),
                ["target_player_rank"] = I(target["colosseo_rank"]),
                ["target_recommend_unit_id"] = FirstUnitId(target),
                ["seed"] = I(latest["seed"]),
                ["player_deck"] = DeckOf(p),
                ["target_deck"] = DeckOf(target),
            });
        }
    }
}
