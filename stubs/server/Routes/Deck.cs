// Stand-in for the game server's deck API (part of the server stand-in): reading a deck type's decks and saving one.
using System.Text.Json.Nodes;
using static GameServerStandIn.PlayerState;

namespace GameServerStandIn
{
    internal static class DeckRoutes
    {
        [Routes]
        private static void Register()
        {
            GameServer.Route("unit/getPlayerDeck", GetPlayerDeck);
            GameServer.Route("deck/updatePlayerDeck", UpdatePlayerDeck);
        }

        /// <summary>A deck as PlayerDeck carries it: the slot ids and, in player_unit, the units in them.</summary>
        private static JsonObject WithUnits(JsonObject deck)
        {
            JsonObject copy = (JsonObject)deck.DeepClone();
            JsonObject units = new JsonObject();
            for (int i = 1; i <= 5; i++)
            {
                int id = I(deck["player_unit_id_" + i]);
                units["player_unit_id_" + i] = id == 0 ? null : S.Get("units", id).DeepClone();
            }
            copy["player_unit"] = units;
            return copy;
        }

        private static JsonNode GetPlayerDeck(Request rq)
        {
            JsonArray list = new JsonArray();
            foreach (JsonNode deck in S.List("decks"))
            {
                if (I(deck["deck_type"]) == rq.Int("deck_type")) list.Add(WithUnits((JsonObject)deck));
            }
            return Reply.Data(list);
        }

        /// <summary>
        /// Puts the five player unit ids of player_unit_id_array ("0" for an empty slot) in the deck
        /// of deck_type (a new one when the player has none); a deck with no unit is refused (301).
        /// Its power is the sum of its units' powers.
        /// </summary>
        private static JsonNode UpdatePlayerDeck(Request rq)
        {
            var ids = rq.IntList("player_unit_id_array");
            if (ids.Count != 5)
                throw new ApiError(ErrorCode.NotAllowed, "A deck has five slots.");
            int power = 0;
            bool empty = true;
            foreach (int id in ids)
            {
                if (id == 0) continue;
                power += I(S.Get("units", id)["total_power"]);
                empty = false;
            }
            if (empty)
                throw new ApiError(ErrorCode.DeckHasNoUnit, "The deck has no unit.");

            int deckType = rq.Int("deck_type");
            JsonObject deck = S.Find("decks", "deck_type", deckType);
            if (deck == null)
            {
                deck = new JsonObject
                {
                    ["id"] = S.NextId("decks"),
                    ["player_id"] = I(S.Player["id"]),
                    ["deck_type"] = deckType,
                    ["deck_no"] = 1,
                    ["is_open"] = 1,
                    ["created"] = Now(),
                };
                S.List("decks").Add(deck);
            }
            for (int i = 0; i < 5; i++)
                deck["player_unit_id_" + (i + 1)] = ids[i];
            deck["total_power"] = power;
            deck["modified"] = Now();
            return Reply.Data(WithUnits(deck));
        }
    }
}
