// Stand-in for the game server's player store, part of the server stand-in: the seed file's player data in memory, its records in the shapes the client reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
    /// <summary>
    /// seed.json: the player's records in the shapes the client reads (player, units, items, ...) and
    /// the server's own rules (item_types "id": "category/effect_type", ...), each described where read.
    /// </summary>
    public class PlayerState
    {
        /// <summary>Item ids of gold and of platform coins (stones).</summary>
        public const int Gold = 2;
        public const int Stones = 226;

        public readonly JsonObject Root;

        /// <summary>The state the requests work on (GameServer.State), for the route files.</summary>
        internal static PlayerState S
        {
            get { return GameServer.State; }
        }

        public PlayerState(JsonObject root)
        {
            Root = root;
        }

        public static PlayerState FromSeed()
        {
            using (Stream s = typeof(PlayerState).Assembly.GetManifestResourceStream("seed.json"))
            using (StreamReader r = new StreamReader(s))
                return new PlayerState((JsonObject)JsonNode.Parse(r.ReadToEnd()));
        }

        private static readonly Dictionary<string, List<string[]>> s_Tables = new Dictionary<string, List<string[]>>();

        /// <summary>The rows of the client's master table Resources/name.csv, cells by position as its SetRow
        /// reads them; each table is read once (requests are answered one at a time).</summary>
        public static List<string[]> Table(string name)
        {
            List<string[]> rows;
            if (s_Tables.TryGetValue(name, out rows)) return rows;
            using (Stream s = typeof(PlayerState).Assembly.GetManifestResourceStream(name + ".csv"))
            using (StreamReader r = new StreamReader(s))
                return s_Tables[name] = CSVParser.Parse(r.ReadToEnd());
        }

        private static readonly Random s_Dice = new Random();

        /// <summary>One of rows at random, each weighted by its cell at column weight.</summary>
        public static string[] Draw(List<string[]> rows, int weight)
        {
            int roll = s_Dice.Next(rows.Sum(r => int.Parse(r[weight])));
            return rows.Find(r => (roll -= int.Parse(r[weight])) < 0);
        }

        /// <summary>The row of a master table whose id (first cell) is id, or null.</summary>
        public static string[] Row(string name, int id)
        {
            return Table(name).Find(r => r[0] == id.ToString());
        }

        public JsonObject Player
        {
            get { return (JsonObject)Root["player"]; }
        }

        public JsonArray List(string name)
        {
            return (JsonArray)Root[name];
        }

        public JsonObject Rule(string name)
        {
            return (JsonObject)Root[name];
        }

        /// <summary>The record of list whose field equals value, or null.</summary>
        public JsonObject Find(string list, string field, int value)
        {
            foreach (JsonNode n in List(list))
            {
                if (I(n[field]) == value) return (JsonObject)n;
            }
            return null;
        }

        /// <summary>As Find (by id when no field is given), but a missing record is an error answer.</summary>
        public JsonObject Get(string list, int value, string field = "id")
        {
            JsonObject o = Find(list, field, value);
            if (o == null) throw new ApiError(ErrorCode.UnknownId, "Unknown " + field + " " + value + " in " + list + ".");
            return o;
        }

        /// <summary>The entry of a rule under key; a missing one is an error answer.</summary>
        public JsonNode Entry(string rule, object key)
        {
            JsonNode n = Rule(rule)[key.ToString()];
            if (n == null) throw new ApiError(ErrorCode.UnknownId, "Unknown " + key + " in " + rule + ".");
            return n;
        }

        /// <summary>The units in a deck's filled slots, in slot order.</summary>
        public List<JsonObject> DeckUnits(JsonObject deck)
        {
            List<JsonObject> units = new List<JsonObject>();
            for (int i = 1; i <= 5; i++)
            {
                int id = I(deck["player_unit_id_" + i]);
                JsonObject unit = id > 0 ? Find("units", "id", id) : null;
                if (unit != null) units.Add(unit);
            }
            return units;
        }

        public int NextId(string list)
        {
            int max = 0;
            foreach (JsonNode n in List(list))
                max = Math.Max(max, I(n["id"]));
            return max + 1;
        }

        /// <summary>A JSON number as long, whatever .NET type it was stored with.</summary>
        public static long L(JsonNode n)
        {
            return n == null ? 0 : (long)double.Parse(n.ToJsonString(), System.Globalization.CultureInfo.InvariantCulture);
        }

        public static int I(JsonNode n)
        {
            return (int)L(n);
        }

        /// <summary>The time in the zone the client reads the server's times in (UTC+9, GlobalGameDataProcess.ServerTime).</summary>
        public static string Now()
        {
            return DateTime.UtcNow.AddHours(9).ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>"category/effect_type" of an item of the master table, as the seed lists them.</summary>
        public string[] ItemType(int itemId)
        {
            return Entry("item_types", itemId).ToString().Split('/');
        }

        /// <summary>The PlayerData field that holds a currency item, or null for an item of the item list.</summary>
        private string CurrencyField(int itemId)
        {
            switch (ItemType(itemId)[1])
            {
                case "game_coin": return "game_coin_1";
                case "elixir": return "elixir";
                case "colosseo_coin": return "colosseo_coin";
                case "platform_coin": return "pf_coin_1";
                case "paid_pf_coin": return "paid_pf_coin_1";
                default: return null;
            }
        }

        public long Count(int itemId)
        {
            string field = CurrencyField(itemId);
            if (field != null) return L(Player[field]);
            JsonObject item = Find("items", "item_id", itemId);
            return item == null ? 0 : I(item["item_count"]);
        }

        /// <summary>Takes count of an item or currency; too few is an error answer and changes nothing.</summary>
        public void Spend(int itemId, int count)
        {
            if (Count(itemId) < count)
            {
                string field = CurrencyField(itemId);
                throw new ApiError(field != null ? ErrorCode.NotEnoughCoins : ErrorCode.NotEnoughItems,
                    (field != null ? "Not enough " : "Not enough of item ") + (field ?? itemId.ToString()) + ".");
            }
            Add(itemId, -count);
        }

        /// <summary>Takes each [item id, count] of costs, or none of them when one is short.</summary>
        public void SpendAll(JsonArray costs)
        {
            foreach (JsonNode c in costs)
            {
                if (Count(I(c[0])) < I(c[1])) Spend(I(c[0]), I(c[1]));
            }
            foreach (JsonNode c in costs)
                Spend(I(c[0]), I(c[1]));
        }

        /// <summary>Adds count (may be negative) and returns the item as AddItem/UseItem carry it.</summary>
        public JsonObject Add(int itemId, int count)
        {
            string[] type = ItemType(itemId);
            string field = CurrencyField(itemId);
            if (field != null)
            {
                Player[field] = L(Player[field]) + count;
                if (field == "paid_pf_coin_1" && count > 0)
                {
                    // Paid stones count for the VIP level: the highest of master_vip whose total is reached.
                    Player["total_pf_coin_1"] = L(Player["total_pf_coin_1"]) + count;
                    foreach (string[] vip in Table("master_vip"))
                    {
                        if (long.Parse(vip[1]) <= L(Player["total_pf_coin_1"])) Player["vip"] = Math.Max(I(Player["vip"]), int.Parse(vip[0]));
                    }
                }
            }
            else
            {
                JsonObject item = Find("items", "item_id", itemId);
                if (item == null)
                {
                    item = new JsonObject
                    {
                        ["id"] = NextId("items"),
                        ["player_id"] = I(Player["id"]),
                        ["item_category"] = type[0],
                        ["item_effect_type"] = type[1],
                        ["item_id"] = itemId,
                        ["item_count"] = 0,
                        ["got_count"] = 0,
                        ["created"] = Now(),
                        ["modified"] = Now(),
                    };
                    List("items").Add(item);
                }
                item["item_count"] = I(item["item_count"]) + count;
                if (count > 0) item["got_count"] = I(item["got_count"]) + count;
                item["modified"] = Now();
            }
            return new JsonObject
            {
                ["id"] = itemId,
                ["player_id"] = I(Player["id"]),
                ["item_category"] = type[0],
                ["item_effect_type"] = type[1],
                ["item_id"] = itemId,
                ["item_count"] = count,
            };
        }

        /// <summary>
        /// Adds player exp: the level follows it up master_player_exp, with the level's AP maximum;
        /// the level missions advance, and the contents the new levels open (master_content's
        /// required_user_level) wait in "contents" for the next home/index reply's header.
        /// </summary>
        public void AddExp(int exp)
        {
            Player["exp"] = I(Player["exp"]) + exp;
            int before = I(Player["level"]);
            foreach (string[] row in Table("master_player_exp"))
            {
                if (int.Parse(row[0]) <= I(Player["level"]) || int.Parse(row[1]) > I(Player["exp"])) continue;
                Player["level"] = int.Parse(row[0]);
                Player["action_point_max"] = int.Parse(row[2]);
            }
            foreach (string[] row in Table("master_content"))
            {
                int level = int.Parse(row[3]);
                if (level <= before || level > I(Player["level"])) continue;
                if (Root["contents"] == null) Root["contents"] = new JsonArray();
                ((JsonArray)Root["contents"]).Add(int.Parse(row[0]));
            }
            MissionRoutes.Advance(MissionRoutes.PlayerLevel, 0, I(Player["level"]), true);
        }

        /// <summary>Gives an equipment (one more of it) and returns its PlayerEquipment.</summary>
        public JsonObject AddEquipment(int equipmentId, int count)
        {
            JsonObject eq = Find("equipments", "equipment_id", equipmentId);
            if (eq == null)
            {
                eq = new JsonObject
                {
                    ["id"] = NextId("equipments"),
                    ["player_id"] = I(Player["id"]),
                    ["equipment_id"] = equipmentId,
                    ["item_count"] = 0,
                    ["equip_count"] = 0,
                    ["created"] = Now(),
                    ["modified"] = Now(),
                };
                List("equipments").Add(eq);
            }
            eq["item_count"] = I(eq["item_count"]) + count;
            eq["modified"] = Now();
            return eq;
        }

        /// <summary>
        /// A unit of the master table given to the player, of its class (master_unit) and with its own
        /// skills at level 1. An owned unit gives its fragments instead
        /// (its fragment item of item_values, as many as class_up's unit_get_fragment_count of its
        /// class), and the item added is returned, as Add returns it.
        /// </summary>
        public JsonObject AddUnit(int unitId)
        {
            JsonObject unit = Find("units", "unit_id", unitId);
            if (unit != null)
            {
                int fragment = 0;
                foreach (var v in Rule("item_values"))
                {
                    if (I(v.Value) == unitId && ItemType(int.Parse(v.Key))[1] == "unit_fragment") fragment = int.Parse(v.Key);
                }
                return Add(fragment, int.Parse(Row("class_up", I(unit["class_id"]))[7]));
            }
            unit = (JsonObject)List("units")[0].DeepClone();
            unit["id"] = NextId("units");
            unit["unit_id"] = unitId;
            unit["class_id"] = int.Parse(Row("master_unit", unitId)[2]);
            // The seed numbers a unit's skills unit_id * 10 + slot.
            for (int i = 0; i <= 5; i++)
            {
                unit["skill_id_" + i] = unitId * 10 + i;
                unit["level_" + i] = 1;
            }
            unit["level"] = 1;
            unit["exp"] = 0;
            unit["grade"] = 1;
            unit["sub_grade"] = 1;
            unit["power_level"] = 1;
            unit["fealty"] = 0;
            unit["player_deck_ids"] = "";
            unit["created"] = Now();
            unit["modified"] = Now();
            List("units").Add(unit);
            return unit;
        }

        /// <summary>A new facility of level 0 on hexId.</summary>
        public JsonObject AddFacility(int facilityId, int hexId)
        {
            JsonObject f = new JsonObject
            {
                ["id"] = NextId("facilities"),
                ["facility_id"] = facilityId,
                ["facility_level"] = 0,
                ["hex_id"] = hexId,
                ["production_volume"] = 0,
                ["last_visit_time"] = Now(),
                ["valid_term"] = "",
                ["create"] = false,
                ["update"] = false,
            };
            List("facilities").Add(f);
            return f;
        }
    }
}
