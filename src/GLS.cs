/*
 * Loads tables of game data from CSV text into in-memory lookup tables. Row classes are plain bags
 * of public fields, and list classes derived from BaseTableList hold those rows in a public
 * Dictionary keyed by each row's id. A list's SetRow override walks the cell arrays returned by
 * CSVParser.Parse and maps cells to fields by fixed column position. Empty numeric cells become
 * zero, non-empty ones go to Convert, and text cells are assigned as given. GetRow is the read
 * side: it returns the row stored under an id, or null when there is none. SetRow adds to whatever
 * Data already holds and never clears it, so a table's contents depend on every SetRow call made
 * on that instance.
 */
using System;

/// <summary>
/// Table read from five integer columns per record, in the order id, threshold_exp, ap_limit,
/// servant_limit, castle_repair.
/// </summary>
public class master_player_expList : BaseTableList
{
	/// <summary>
	/// Maps each row's id to its row object. SetRow writes through the indexer, so a later record
	/// with the same id replaces the earlier one instead of throwing as Dictionary.Add would.
	/// </summary>
	public System.Collections.Generic.Dictionary<int, master_player_expRow> Data = new System.Collections.Generic.Dictionary<int, master_player_expRow>();

	public master_player_expList ()
	{
	}

	/// <summary>
	/// Merges the parsed rows into Data without clearing it first. If this runs twice, rows from
	/// the first call survive unless the second call reuses their ids.
	/// </summary>
	public override void SetRow (string source)
	{
		// Each element is one record as an array of cell strings, read by position. A record with
		// fewer than five cells throws IndexOutOfRangeException, and rows stored before it stay in
		// Data.
		foreach (string[] array in CSVParser.Parse(source)) {
			// A new row object is made per record, so a later record never changes a row already
			// stored.
			master_player_expRow master_player_expRow = new master_player_expRow();
			// The length check turns an empty cell into 0 rather than passing it to
			// Convert.ToInt32, which rejects an empty string. Non-numeric text or a number outside
			// the int range still throws. For example, "" gives 0 and "120" gives 120.
			master_player_expRow.id = ((array [0].Length <= 0) ? 0 : Convert.ToInt32(array [0]));
			master_player_expRow.threshold_exp = ((array [1].Length <= 0) ? 0 : Convert.ToInt32(array [1]));
			master_player_expRow.ap_limit = ((array [2].Length <= 0) ? 0 : Convert.ToInt32(array [2]));
			master_player_expRow.servant_limit = ((array [3].Length <= 0) ? 0 : Convert.ToInt32(array [3]));
			master_player_expRow.castle_repair = ((array [4].Length <= 0) ? 0 : Convert.ToInt32(array [4]));
			// A record whose id cell is empty is stored under key 0, so several such records
			// collapse into one entry.
			this.Data [master_player_expRow.id] = master_player_expRow;
		}
	}

	/// <summary>
	/// Returns the row for index, or null when Data lacks that key, so callers must check for null.
	/// ContainsKey followed by the indexer looks the key up twice, unlike the single TryGetValue
	/// used by most lists here, but the result is the same.
	/// </summary>
	public master_player_expRow GetRow (int index)
	{
		if (Data.ContainsKey (index)) {
			return Data [index];
		}
		return null;
	}
}
/// <summary>
/// One power-up record, filled by master_power_upList.SetRow from columns 0 through 15 in
/// declaration order. icon_color is the only text field and status_up_factor the only
/// floating-point one.
/// </summary>
public class master_power_upRow : BaseTableRow
{
	public int id;

	public int power_level;

	public int type;

	/// <summary>
	/// Assigned straight from column 3 without any check, so an empty cell stays empty instead of
	/// turning into a default.
	/// </summary>
	public string icon_color;

	public int level_cap;

	/// <summary>
	/// use_ether_item_id and use_ether, and each *_item_id and *_count pair after them, come from
	/// adjacent columns 5 to 14. A blank cell in either gives 0.
	/// </summary>
	public int use_ether_item_id;

	public int use_ether;

	public int use_power_item_id;

	public int use_power_count;

	public int use_technique_item_id;

	public int use_technique_count;

	public int use_heart_item_id;

	public int use_heart_count;

	public int use_intellect_item_id;

	public int use_intellect_count;

	/// <summary>
	/// Column 15. A blank cell gives 0f, and text that is not a number throws FormatException.
	/// </summary>
	public float status_up_factor;

	public master_power_upRow ()
	{
	}
}
public class master_power_upList : BaseTableList
{
	/// <summary>
	/// Keyed only by id from column 0. power_level and type are not part of the key, so rows
	/// sharing a power_level are all kept.
	/// </summary>
	public System.Collections.Generic.Dictionary<int, master_power_upRow> Data = new System.Collections.Generic.Dictionary<int, master_power_upRow>();

	public master_power_upList ()
	{
	}

	/// <summary>
	/// Needs at least 16 cells per record. Columns 0 to 2 and 4 to 14 are integers, column 3 is
	/// text and column 15 is a float.
	/// </summary>
	public override void SetRow (string source)
	{
		foreach (string[] array in CSVParser.Parse(source)) {
			master_power_upRow master_power_upRow = new master_power_upRow();
			master_power_upRow.id = ((array [0].Length <= 0) ? 0 : Convert.ToInt32(array [0]));
			master_power_upRow.power_level = ((array [1].Length <= 0) ? 0 : Convert.ToInt32(array [1]));
			master_power_upRow.type = ((array [2].Length <= 0) ? 0 : Convert.ToInt32(array [2]));
			// The one text column in this table, so it skips the empty check that the numeric
			// columns need.
			master_power_upRow.icon_color = array [3];
			master_power_upRow.level_cap = ((array [4].Length <= 0) ? 0 : Convert.ToInt32(array [4]));
			master_power_upRow.use_ether_item_id = ((array [5].Length <= 0) ? 0 : Convert.ToInt32(array [5]));
			master_power_upRow.use_ether = ((array [6].Length <= 0) ? 0 : Convert.ToInt32(array [6]));
			master_power_upRow.use_power_item_id = ((array [7].Length <= 0) ? 0 : Convert.ToInt32(array [7]));
			master_power_upRow.use_power_count = ((array [8].Length <= 0) ? 0 : Convert.ToInt32(array [8]));
			master_power_upRow.use_technique_item_id = ((array [9].Length <= 0) ? 0 : Convert.ToInt32(array [9]));
			master_power_upRow.use_technique_count = ((array [10].Length <= 0) ? 0 : Convert.ToInt32(array [10]));
			master_power_upRow.use_heart_item_id = ((array [11].Length <= 0) ? 0 : Convert.ToInt32(array [11]));
			master_power_upRow.use_heart_count = ((array [12].Length <= 0) ? 0 : Convert.ToInt32(array [12]));
			master_power_upRow.use_intellect_item_id = ((array [13].Length <= 0) ? 0 : Convert.ToInt32(array [13]));
			master_power_upRow.use_intellect_count = ((array [14].Length <= 0) ? 0 : Convert.ToInt32(array [14]));
			// Convert.ToSingle parses with the invariant culture, so a cell such as "1.5" gives
			// the same number whatever the device locale is.
			master_power_upRow.status_up_factor = ((array [15].Length <= 0) ? 0f : Convert.ToSingle(array [15], System.Globalization.CultureInfo.InvariantCulture));
			this.Data [master_power_upRow.id] = master_power_upRow;
		}
	}

	/// <summary>
	/// A single TryGetValue lookup. A missing id yields null rather than KeyNotFoundException.
	/// </summary>
	public master_power_upRow GetRow (int index)
	{
		master_power_upRow result;
		if (this.Data.TryGetValue(index, out result)) {
			return result;
		}
		return null;
	}
}
/// <summary>
/// One quest record built from 32 columns by master_questList.SetRow. Integer fields default to 0
/// on blank cells, while schedule, script and name fields keep the raw cell text.
/// </summary>
public class master_questRow : BaseTableRow
{
	public int id;

	public string type;

	public string name;

	public string limited_type;

	public int daily_limit_count;

	public int necessary_elixir;

	public int required_player_level;

	/// <summary>
	/// A blank cell and a literal "0" both give 0 here, so code reading this field cannot tell them
	/// apart. The same holds for every integer field loaded in this file.
	/// </summary>
	public int required_quest_id;

	public int chapter_id;

	public int area_no;

	public int player_exp;

	public int unit_exp;

	public int game_coin;

	public int equipment_exp;

	public int unit_id;

	/// <summary>
	/// The seven weekday values, starting with Sunday, come from columns 15 to 21 as raw strings.
	/// SetRow neither parses nor checks them.
	/// </summary>
	public string holding_status_sunday;

	public string holding_status_monday;

	public string holding_status_tuesday;

	public string holding_status_wednesday;

	public string holding_status_thursday;

	public string holding_status_friday;

	public string holding_status_saturday;

	/// <summary>
	/// start_at and end_at are kept as text from columns 22 and 23. No date parsing happens here,
	/// so a malformed value passes through SetRow without error.
	/// </summary>
	public string start_at;

	public string end_at;

	public int limit_time;

	public int deck_type;

	public string script_start;

	public string script_end;

	public string summary;

	public string script_battle_before;

	public string script_battle_after;

	public string limited_type_name;

	public master_questRow ()
	{
	}
}
public class master_questList : BaseTableList
{
	/// <summary>
	/// Quest rows keyed by id. A duplicate id in the CSV keeps only the record that appears last.
	/// </summary>
	public System.Collections.Generic.Dictionary<int, master_questRow> Data = new System.Collections.Generic.Dictionary<int, master_questRow>();

	public master_questList ()
	{
	}

	/// <summary>
	/// Reads columns 0 to 31, so each record needs at least 32 cells. Only the integer columns go
	/// through the empty-to-zero check; strings are assigned as given.
	/// </summary>
	public override void SetRow (string source)
	{
		foreach (string[] array in CSVParser.Parse(source)) {
			master_questRow master_questRow = new master_questRow();
			master_questRow.id = ((array [0].Length <= 0) ? 0 : Convert.ToInt32(array [0]));
			master_questRow.type = array [1];
			master_questRow.name = array [2];
			master_questRow.limited_type = array [3];
			master_questRow.daily_limit_count = ((array [4].Length <= 0) ? 0 : Convert.ToInt32(array [4]));
			master_questRow.necessary_elixir = ((array [5].Length <= 0) ? 0 : Convert.ToInt32(array [5]));
			master_questRow.required_player_level = ((array [6].Length <= 0) ? 0 : Convert.ToInt32(array [6]));
			master_questRow.required_quest_id = ((array [7].Length <= 0) ? 0 : Convert.ToInt32(array [7]));
			master_questRow.chapter_id = ((array [8].Length <= 0) ? 0 : Convert.ToInt32(array [8]));
			master_questRow.area_no = ((array [9].Length <= 0) ? 0 : Convert.ToInt32(array [9]));
			master_questRow.player_exp = ((array [10].Length <= 0) ? 0 : Convert.ToInt32(array [10]));
			master_questRow.unit_exp = ((array [11].Length <= 0) ? 0 : Convert.ToInt32(array [11]));
			master_questRow.game_coin = ((array [12].Length <= 0) ? 0 : Convert.ToInt32(array [12]));
			master_questRow.equipment_exp = ((array [13].Length <= 0) ? 0 : Convert.ToInt32(array [13]));
			master_questRow.unit_id = ((array [14].Length <= 0) ? 0 : Convert.ToInt32(array [14]));
			master_questRow.holding_status_sunday = array [15];
			master_questRow.holding_status_monday = array [16];
			master_questRow.holding_status_tuesday = array [17];
			master_questRow.holding_status_wednesday = array [18];
			master_questRow.holding_status_thursday = array [19];
			master_questRow.holding_status_friday = array [20];
			master_questRow.holding_status_saturday = array [21];
			master_questRow.start_at = array [22];
			master_questRow.end_at = array [23];
			master_questRow.limit_time = ((array [24].Length <= 0) ? 0 : Convert.ToInt32(array [24]));
			master_questRow.deck_type = ((array [25].Length <= 0) ? 0 : Convert.ToInt32(array [25]));
			master_questRow.script_start = array [26];
			master_questRow.script_end = array [27];
			master_questRow.summary = array [28];
			master_questRow.script_battle_before = array [29];
			master_questRow.script_battle_after = array [30];
			master_questRow.limited_type_name = array [31];
			this.Data [master_questRow.id] = master_questRow;
		}
	}

	/// <summary>
	/// Returns the quest stored under index, or null if there is none.
	/// </summary>
	public master_questRow GetRow (int index)
	{
		master_questRow result;
		if (this.Data.TryGetValue(index, out result)) {
			return result;
		}
		return null;
	}
}
/// <summary>
/// Server record whose fields map to columns 0 to 9 in declaration order. region, name, type and
/// started_at are text; the rest are integers.
/// </summary>
public class master_serverRow : BaseTableRow
{
	public int id;

	public string region;

	public string name;

	public string type;

	public int parent_server_id;

	public int congested_count;

	public int full_count;

	/// <summary>
	/// is_recommended and is_account_creating_lock are held as int, not bool. The cell's number is
	/// stored unchanged, so a value such as 2 is kept as 2.
	/// </summary>
	public int is_recommended;

	public int is_account_creating_lock;

	public string started_at;

	public master_serverRow ()
	{
	}
}
public class master_serverList : BaseTableList
{
	/// <summary>
	/// Server rows keyed by id from column 0. parent_server_id is stored on the row only and does
	/// not link entries in this dictionary.
	/// </summary>
	public System.Collections.Generic.Dictionary<int, master_serverRow> Data = new System.Collections.Generic.Dictionary<int, master_serverRow>();

	public master_serverList ()
	{
	}

	/// <summary>
	/// Expects at least ten cells per record. A non-numeric cell in any of columns 0 and 4 to 8
	/// throws and stops the load part way.
	/// </summary>
	public override void SetRow (string source)
	{
		foreach (string[] array in CSVParser.Parse(source)) {
			master_serverRow master_serverRow = new master_serverRow();
			master_serverRow.id = ((array [0].Length <= 0) ? 0 : Convert.ToInt32(array [0]));
			master_serverRow.region = array [1];
			master_serverRow.name = array [2];
			master_serverRow.type = array [3];
			master_serverRow.parent_server_id = ((array [4].Length <= 0) ? 0 : Convert.ToInt32(array [4]));
			master_serverRow.congested_count = ((array [5].Length <= 0) ? 0 : Convert.ToInt32(array [5]));
			master_serverRow.full_count = ((array [6].Length <= 0) ? 0 : Convert.ToInt32(array [6]));
			master_serverRow.is_recommended = ((array [7].Length <= 0) ? 0 : Convert.ToInt32(array [7]));
			master_serverRow.is_account_creating_lock = ((array [8].Length <= 0) ? 0 : Convert.ToInt32(array [8]));
			master_serverRow.started_at = array [9];
			this.Data [master_serverRow.id] = master_serverRow;
		}
	}

	/// <summary>
	/// Returns the server row for index, or null when absent.
	/// </summary>
	public master_serverRow GetRow (int index)
	{
		master_serverRow result;
		if (this.Data.TryGetValue(index, out result)) {
			return result;
		}
		return null;
	}
}
/// <summary>
/// Shop record. Columns 1, 2, 4, 5, 7 and 8 are text; id, use_item_id, display_count and order_num
/// are integers.
/// </summary>
public class master_shopRow : BaseTableRow
{
	public int id;

	public string name;

	public string type;

	public int use_item_id;

	/// <summary>
	/// This text value also appears as master_shop_itemRow.item_group. Nothing in this file joins
	/// the two tables, so matching them is left to the code that reads them.
	/// </summary>
	public string item_group;

	public string display_type;

	public int display_count;

	/// <summary>
	/// started_at and finished_at are raw cell strings; no time comparison is done here.
	/// </summary>
	public string started_at;

	public string finished_at;

	public int order_num;

	public master_shopRow ()
	{
	}
}
public class master_shopList : BaseTableList
{
	public System.Collections.Generic.Dictionary<int, master_shopRow> Data = new System.Collections.Generic.Dictionary<int, master_shopRow>();

	public master_shopList ()
	{
	}

	/// <summary>
	/// Reads columns 0 to 9. order_num is stored as parsed, and the dictionary itself imposes no
	/// ordering on shops.
	/// </summary>
	public override void SetRow (string source)
	{
		foreach (string[] array in CSVParser.Parse(source)) {
			master_shopRow master_shopRow = new master_shopRow();
			master_shopRow.id = ((array [0].Length <= 0) ? 0 : Convert.ToInt32(array [0]));
			master_shopRow.name = array [1];
			master_shopRow.type = array [2];
			master_shopRow.use_item_id = ((array [3].Length <= 0) ? 0 : Convert.ToInt32(array [3]));
			master_shopRow.item_group = array [4];
			master_shopRow.display_type = array [5];
			master_shopRow.display_count = ((array [6].Length <= 0) ? 0 : Convert.ToInt32(array [6]));
			master_shopRow.started_at = array [7];
			master_shopRow.finished_at = array [8];
			master_shopRow.order_num = ((array [9].Length <= 0) ? 0 : Convert.ToInt32(array [9]));
			this.Data [master_shopRow.id] = master_shopRow;
		}
	}

	/// <summary>
	/// Returns the shop for index, or null when none is stored.
	/// </summary>
	public master_shopRow GetRow (int index)
	{
		master_shopRow result;
		if (this.Data.TryGetValue(index, out result)) {
			return result;
		}
		return null;
	}
}
/// <summary>
/// Shop item record read from ten columns, all integers except item_group in column 1.
/// </summary>
public class master_shop_itemRow : BaseTableRow
{
	public int id;

	public string item_group;

	public int item_id;

	public int item_count;

	/// <summary>
	/// Stored as the parsed integer, or 0 for a blank cell. SetRow applies no range check.
	/// </summary>
	public int ratio;

	public int selling_token_item_id;

	public int selling_token_count;

	public int order_num;

	/// <summary>
	/// min_level and max_level come from columns 8 and 9 as independent integers. Nothing here
	/// checks that min_level is at most max_level.
	/// </summary>
	public int min_level;

	public int max_level;

	public master_shop_itemRow ()
	{
	}
}
public class master_shop_itemList : BaseTableList
{
	public System.Collections.Generic.Dictionary<int, master_shop_itemRow> Data = new System.Collections.Generic.Dictionary<int, master_shop_itemRow>();

	public master_shop_itemList ()
	{
	}

	/// <summary>
	/// Each record needs at least ten cells. Keying is by id alone, so many items can share one
	/// item_group.
	/// </summary>
	public override void SetRow (string source)
	{
		foreach (string[] array in CSVParser.Parse(source)) {
			master_shop_itemRow master_shop_itemRow = new master_shop_itemRow();
			master_shop_itemRow.id = ((array [0].Length <= 0) ? 0 : Convert.ToInt32(array [0]));
			master_shop_itemRow.item_group = array [1];
			master_shop_itemRow.item_id = ((array [2].Length <= 0) ? 0 : Convert.ToInt32(array [2]));
			master_shop_itemRow.item_count = ((array [3].Length <= 0) ? 0 : Convert.ToInt32(array [3]));
			master_shop_itemRow.ratio = ((array [4].Length <= 0) ? 0 : Convert.ToInt32(array [4]));
			master_shop_itemRow.selling_token_item_id = ((array [5].Length <= 0) ? 0 : Convert.ToInt32(array [5]));
			master_shop_itemRow.selling_token_count = ((array [6].Length <= 0) ? 0 : Convert.ToInt32(array [6]));
			master_shop_itemRow.order_num = ((array [7].Length <= 0) ? 0 : Convert.ToInt32(array [7]));
			master_shop_itemRow.min_level = ((array [8].Length <= 0) ? 0 : Convert.ToInt32(array [8]));
			master_shop_itemRow.max_level = ((array [9].Length <= 0) ? 0 : Convert.ToInt32(array [9]));
			this.Data [master_shop_itemRow.id] = master_shop_itemRow;
		}
	}

	/// <summary>
	/// Returns the shop item for index, or null when absent.
	/// </summary>
	public master_shop_itemRow GetRow (int index)
	{
		master_shop_itemRow result;
		if (this.Data.TryGetValue(index, out result)) {
			return result;
		}
		return null;
	}
}
/// <summary>
/// Skill record whose only integer field is id. The other eight fields hold the text of columns 1
/// to 8.
/// </summary>
public class master_skillRow : BaseTableRow
{
	public int id;

	public string type;

	public string name_ja;

	public string description;

	public string skill_resource;

	public string action_type;

	public string icon;

	public string voice_01;

	public string voice_02;

	public master_skillRow ()
	{
	}
}
public class master_skillList : BaseTableList
{
	public System.Collections.Generic.Dictionary<int, master_skillRow> Data = new System.Collections.Generic.Dictionary<int, master_skillRow>();

	public master_skillList ()
	{
	}

	/// <summary>
	/// Only column 0 goes through Convert. A record can therefore fail on a bad id or on having
	/// fewer than nine cells, but not on the contents of its text cells.
	/// </summary>
	public override void SetRow (string source)
	{
		foreach (string[] array in CSVParser.Parse(source)) {
			master_skillRow master_skillRow = new master_skillRow();
			master_skillRow.id = ((array [0].Length <= 0) ? 0 : Convert.ToInt32(array [0]));
			master_skillRow.type = array [1];
			master_skillRow.name_ja = array [2];
			master_skillRow.description = array [3];
			master_skillRow.skill_resource = array [4];
			master_skillRow.action_type = array [5];
			master_skillRow.icon = array [6];
			master_skillRow.voice_01 = array [7];
			master_skillRow.voice_02 = array [8];
			this.Data [master_skillRow.id] = master_skillRow;
		}
	}

	/// <summary>
	/// Returns the skill for index, or null when none is stored.
	/// </summary>
	public master_skillRow GetRow (int index)
	{
		master_skillRow result;
		if (this.Data.TryGetValue(index, out result)) {
			return result;
		}
		return null;
	}
}
/// <summary>
/// Skill upgrade cost record of six integer columns. Each item id is followed by its count in the
/// next column.
/// </summary>
public class master_skill_upRow : BaseTableRow
{
	public int id;

	public int use_game_coin;

	public int mystery_use_item_id;

	public int mystery_use_item_count;

	public int skill_use_item_id;

	public int skill_use_item_count;

	public master_skill_upRow ()
	{
	}
}
public class master_skill_upList : BaseTableList
{
	public System.Collections.Generic.Dictionary<int, master_skill_upRow> Data = new System.Collections.Generic.Dictionary<int, master_skill_upRow>();

	public master_skill_upList ()
	{
	}

	/// <summary>
	/// Reads columns 0 to 5. A blank cell gives 0, so a row may carry an item id with a count of 0
	/// or the reverse.
	/// </summary>
	public override void SetRow (string source)
	{
		foreach (string[] array in CSVParser.Parse(source)) {
			master_skill_upRow master_skill_upRow = new master_skill_upRow();
			master_skill_upRow.id = ((array [0].Length <= 0) ? 0 : Convert.ToInt32(array [0]));
			master_skill_upRow.use_game_coin = ((array [1].Length <= 0) ? 0 : Convert.ToInt32(array [1]));
			master_skill_upRow.mystery_use_item_id = ((array [2].Length <= 0) ? 0 : Convert.ToInt32(array [2]));
			master_skill_upRow.mystery_use_item_count = ((array [3].Length <= 0) ? 0 : Convert.ToInt32(array [3]));
			master_skill_upRow.skill_use_item_id = ((array [4].Length <= 0) ? 0 : Convert.ToInt32(array [4]));
			master_skill_upRow.skill_use_item_count = ((array [5].Length <= 0) ? 0 : Convert.ToInt32(array [5]));
			this.Data [master_skill_upRow.id] = master_skill_upRow;
		}
	}

	/// <summary>
	/// Returns the row for index, or null when absent.
	/// </summary>
	public master_skill_upRow GetRow (int index)
	{
		master_skill_upRow result;
		if (this.Data.TryGetValue(index, out result)) {
			return result;
		}
		return null;
	}
}
/// <summary>
/// Special shop record. Only id and order_num are integers; the period fields and shop_type are raw
/// strings.
/// </summary>
public class master_special_shopRow : BaseTableRow
{
	public int id;

	public string name;

	public string started_at;

	public string finished_at;

	public int order_num;

	public string shop_type;

	public master_special_shopRow ()
	{
	}
}
public class master_special_shopList : BaseTableList
{
	public System.Collections.Generic.Dictionary<int, master_special_shopRow> Data = new System.Collections.Generic.Dictionary<int, master_special_shopRow>();

	public master_special_shopList ()
	{
	}

	/// <summary>
	/// Reads six columns per record, with column 5 taken as shop_type text.
	/// </summary>
	public override void SetRow (string source)
	{
		foreach (string[] array in CSVParser.Parse(source)) {
			master_special_shopRow master_special_shopRow = new master_special_shopRow();
			master_special_shopRow.id = ((array [0].Length <= 0) ? 0 : Convert.ToInt32(array [0]));
			master_special_shopRow.name = array [1];
			master_special_shopRow.started_at = array [2];
			master_special_shopRow.finished_at = array [3];
			master_special_shopRow.order_num = ((array [4].Length <= 0) ? 0 : Convert.ToInt32(array [4]));
			master_special_shopRow.shop_type = array [5];
			this.Data [master_special_shopRow.id] = master_special_shopRow;
		}
	}

	/// <summary>
	/// Returns the special shop for index, or null when none is stored.
	/// </summary>
	public master_special_shopRow GetRow (int index)
	{
		master_special_shopRow result;
		if (this.Data.TryGetValue(index, out result)) {
			return result;
		}
		return null;
	}
}
/// <summary>
/// One item entry inside a pack. special_shop_item_pack_id holds an integer that can match an id in
/// master_special_shop_item_packList.Data.
/// </summary>
public class master_special_shop_itemRow : BaseTableRow
{
	public int id;

	public int special_shop_item_pack_id;

	public int item_id;

	public int item_count;

	public int order_num;

	public master_special_shop_itemRow ()
	{
	}
}
public class master_special_shop_itemList : BaseTableList
{
	public System.Collections.Generic.Dictionary<int, master_special_shop_itemRow> Data = new System.Collections.Generic.Dictionary<int, master_special_shop_itemRow>();

	public master_special_shop_itemList ()
	{
	}

	/// <summary>
	/// Reads five integer columns. The row is keyed by its own id, not by pack id, so one pack can
	/// own many entries.
	/// </summary>
	public override void SetRow (string source)
	{
		foreach (string[] array in CSVParser.Parse(source)) {
			master_special_shop_itemRow master_special_shop_itemRow = new master_special_shop_itemRow();
			master_special_shop_itemRow.id = ((array [0].Length <= 0) ? 0 : Convert.ToInt32(array [0]));
			master_special_shop_itemRow.special_shop_item_pack_id = ((array [1].Length <= 0) ? 0 : Convert.ToInt32(array [1]));
			master_special_shop_itemRow.item_id = ((array [2].Length <= 0) ? 0 : Convert.ToInt32(array [2]));
			master_special_shop_itemRow.item_count = ((array [3].Length <= 0) ? 0 : Convert.ToInt32(array [3]));
			master_special_shop_itemRow.order_num = ((array [4].Length <= 0) ? 0 : Convert.ToInt32(array [4]));
			this.Data [master_special_shop_itemRow.id] = master_special_shop_itemRow;
		}
	}

	/// <summary>
	/// Returns the entry for index, or null when absent.
	/// </summary>
	public master_special_shop_itemRow GetRow (int index)
	{
		master_special_shop_itemRow result;
		if (this.Data.TryGetValue(index, out result)) {
			return result;
		}
		return null;
	}
}
/// <summary>
/// Pack record of 14 columns. Columns 0 and 2 to 8 are integers, and the name, the two store
/// product ids, the selling period and descirption are text.
/// </summary>
public class master_special_shop_item_packRow : BaseTableRow
{
	public int id;

	public string name;

	public int special_shop_id;

	public int buyable_vip_id;

	public int buyable_number;

	/// <summary>
	/// Held as int from column 5, as parsed, rather than as a bool.
	/// </summary>
	public int is_daily_reset;

	public int selling_token_item_id;

	public int selling_token_count;

	public int order_num;

	/// <summary>
	/// google_play_product_id and apple_app_store_product_id are kept as cell text. A blank cell
	/// stays empty rather than becoming null.
	/// </summary>
	public string google_play_product_id;

	public string apple_app_store_product_id;

	public string selling_start_datetime;

	public string selling_end_datetime;

	/// <summary>
	/// Column 13, the last column this table reads.
	/// </summary>
	public string descirption;

	public master_special_shop_item_packRow ()
	{
	}
}
public class master_special_shop_item_packList : BaseTableList
{
	public System.Collections.Generic.Dictionary<int, master_special_shop_item_packRow> Data = new System.Collections.Generic.Dictionary<int, master_special_shop_item_packRow>();

	public master_special_shop_item_packList ()
	{
	}

	/// <summary>
	/// Needs at least 14 cells per record. The two datetime columns are stored unparsed, so an
	/// invalid date does not stop the load.
	/// </summary>
	public override void SetRow (string source)
	{
		foreach (string[] array in CSVParser.Parse(source)) {
			master_special_shop_item_packRow master_special_shop_item_packRow = new master_special_shop_item_packRow();
			master_special_shop_item_packRow.id = ((array [0].Length <= 0) ? 0 : Convert.ToInt32(array [0]));
			master_special_shop_item_packRow.name = array [1];
			master_special_shop_item_packRow.special_shop_id = ((array [2].Length <= 0) ? 0 : Convert.ToInt32(array [2]));
			master_special_shop_item_packRow.buyable_vip_id = ((array [3].Length <= 0) ? 0 : Convert.ToInt32(array [3]));
			master_special_shop_item_packRow.buyable_number = ((array [4].Length <= 0) ? 0 : Convert.ToInt32(array [4]));
			master_special_shop_item_packRow.is_daily_reset = ((array [5].Length <= 0) ? 0 : Convert.ToInt32(array [5]));
			master_special_shop_item_packRow.selling_token_item_id = ((array [6].Length <= 0) ? 0 : Convert.ToInt32(array [6]));
			master_special_shop_item_packRow.selling_token_count = ((array [7].Length <= 0) ? 0 : Convert.ToInt32(array [7]));
			master_special_shop_item_packRow.order_num = ((array [8].Length <= 0) ? 0 : Convert.ToInt32(array [8]));
			master_special_shop_item_packRow.google_play_product_id = array [9];
			master_special_shop_item_packRow.apple_app_store_product_id = array [10];
			master_special_shop_item_packRow.selling_start_datetime = array [11];
			master_special_shop_item_packRow.selling_end_datetime = array [12];
			master_special_shop_item_packRow.descirption = array [13];
			this.Data [master_special_shop_item_packRow.id] = master_special_shop_item_packRow;
		}
	}

	/// <summary>
	/// Returns the pack for index, or null when absent.
	/// </summary>
	public master_special_shop_item_packRow GetRow (int index)
	{
		master_special_shop_item_packRow result;
		if (this.Data.TryGetValue(index, out result)) {
			return result;
		}
		return null;
	}
}
/// <summary>
/// Stamp record read from five columns: id and type are integers, and name, file and started_at are
/// text.
/// </summary>
public class master_stampRow : BaseTableRow
{
	public int id;

	public string name;

	public int type;

	public string file;

	public string started_at;

	public master_stampRow ()
	{
	}
}
public class master_stampList : BaseTableList
{
	public System.Collections.Generic.Dictionary<int, master_stampRow> Data = new System.Collections.Generic.Dictionary<int, master_stampRow>();

	public master_stampList ()
	{
	}

	/// <summary>
	/// Reads columns 0 to 4 per record and stores each row under its id, later duplicates winning.
	/// </summary>
	public override void SetRow (string source)
	{
		foreach (string[] array in CSVParser.Parse(source)) {
			master_stampRow master_stampRow = new master_stampRow();
			master_stampRow.id = ((array [0].Length <= 0) ? 0 : Convert.ToInt32(array [0]));
			master_stampRow.name = array [1];
			master_stampRow.type = ((array [2].Length <= 0) ? 0 : Convert.ToInt32(array [2]));
			master_stampRow.file = array [3];
			master_stampRow.started_at = array [4];
			this.Data [master_stampRow.id] = master_stampRow;
		}
	}

	/// <summary>
	/// Returns the stamp for index, or null. This is the double-lookup ContainsKey form, with the
	/// same result as TryGetValue.
	/// </summary>
	public master_stampRow GetRow (int index)
	{
		if (Data.ContainsKey (index)) {
			return Data [index];
		}
		return null;
	}
}
/// <summary>
/// Unit record read from 32 columns. base_health is the only long; the other numeric fields are
/// int, and columns 28 to 31 are text.
/// </summary>
public class master_unitRow : BaseTableRow
{
	public int id;

	public string name_ja;

	public int class_id;

	public int initial_grade;

	public string position;

	public int position_order;

	public int mystery_skill_id;

	/// <summary>
	/// Declared long, so health values above int.MaxValue fit.
	/// </summary>
	public long base_health;

	public int base_strength;

	public int base_intelligence;

	public int base_agility;

	public int base_critical_hit_rate;

	/// <summary>
	/// Each base critical rate is followed in the next column by its upper_limit counterpart.
	/// SetRow reads them as separate integers and does not check that the base stays below the
	/// limit.
	/// </summary>
	public int upper_limit_critical_hit_rate;

	public int base_critical_damage_rate;

	public int upper_limit_critical_damage_rate;

	public int base_critical_hit_reduction_rate;

	public int upper_limit_critical_hit_reduction_rate;

	public int base_critical_damage_reduction_rate;

	public int upper_limit_critical_damage_reduction_rate;

	public int base_hit;

	public int base_evade;

	public int base_physical_attack;

	public int base_physical_defence;

	public int base_magical_attack;

	public int base_magical_defence;

	public int normal_attack_skill_id;

	public int unit_role_type_id;

	public int release_quest_id;

	public string character_voice;

	public string character_introduction;

	public string character_img;

	/// <summary>
	/// Column 31 is kept as raw text. Any structure inside it is not parsed here.
	/// </summary>
	public string extension_parameters;

	public master_unitRow ()
	{
	}
}
public class master_unitList : BaseTableList
{
	public System.Collections.Generic.Dictionary<int, master_unitRow> Data = new System.Collections.Generic.Dictionary<int, master_unitRow>();

	public master_unitList ()
	{
	}

	/// <summary>
	/// Each record needs at least 32 cells. One bad numeric cell throws and leaves only the rows
	/// stored before it.
	/// </summary>
	public override void SetRow (string source)
	{
		foreach (string[] array in CSVParser.Parse(source)) {
			master_unitRow master_unitRow = new master_unitRow();
			master_unitRow.id = ((array [0].Length <= 0) ? 0 : Convert.ToInt32(array [0]));
			master_unitRow.name_ja = array [1];
			master_unitRow.class_id = ((array [2].Length <= 0) ? 0 : Convert.ToInt32(array [2]));
			master_unitRow.initial_grade = ((array [3].Length <= 0) ? 0 : Convert.ToInt32(array [3]));
			master_unitRow.position = array [4];
			master_unitRow.position_order = ((array [5].Length <= 0) ? 0 : Convert.ToInt32(array [5]));
			master_unitRow.mystery_skill_id = ((array [6].Length <= 0) ? 0 : Convert.ToInt32(array [6]));
			// Uses Convert.ToInt64 with a 0L default. For example, "3000000000", past int.MaxValue
			// of 2147483647, loads instead of throwing OverflowException.
			master_unitRow.base_health = ((array [7].Length <= 0) ? 0L : Convert.ToInt64(array [7]));
			master_unitRow.base_strength = ((array [8].Length <= 0) ? 0 : Convert.ToInt32(array [8]));
			master_unitRow.base_intelligence = ((array [9].Length <= 0) ? 0 : Convert.ToInt32(array [9]));
			master_unitRow.base_agility = ((array [10].Length <= 0) ? 0 : Convert.ToInt32(array [10]));
			master_unitRow.base_critical_hit_rate = ((array [11].Length <= 0) ? 0 : Convert.ToInt32(array [11]));
			master_unitRow.upper_limit_critical_hit_rate = ((array [12].Length <= 0) ? 0 : Convert.ToInt32(array [12]));
			master_unitRow.base_critical_damage_rate = ((array [13].Length <= 0) ? 0 : Convert.ToInt32(array [13]));
			master_unitRow.upper_limit_critical_damage_rate = ((array [14].Length <= 0) ? 0 : Convert.ToInt32(array [14]));
			master_unitRow.base_critical_hit_reduction_rate = ((array [15].Length <= 0) ? 0 : Convert.ToInt32(array [15]));
			master_unitRow.upper_limit_critical_hit_reduction_rate = ((array [16].Length <= 0) ? 0 : Convert.ToInt32(array [16]));
			master_unitRow.base_critical_damage_reduction_rate = ((array [17].Length <= 0) ? 0 : Convert.ToInt32(array [17]));
			master_unitRow.upper_limit_critical_damage_reduction_rate = ((array [18].Length <= 0) ? 0 : Convert.ToInt32(array [18]));
			master_unitRow.base_hit = ((array [19].Length <= 0) ? 0 : Convert.ToInt32(array [19]));
			master_unitRow.base_evade = ((array [20].Length <= 0) ? 0 : Convert.ToInt32(array [20]));
			master_unitRow.base_physical_attack = ((array [21].Length <= 0) ? 0 : Convert.ToInt32(array [21]));
			master_unitRow.base_physical_defence = ((array [22].Length <= 0) ? 0 : Convert.ToInt32(array [22]));
			master_unitRow.base_magical_attack = ((array [23].Length <= 0) ? 0 : Convert.ToInt32(array [23]));
			master_unitRow.base_magical_defence = ((array [24].Length <= 0) ? 0 : Convert.ToInt32(array [24]));
			master_unitRow.normal_attack_skill_id = ((array [25].Length <= 0) ? 0 : Convert.ToInt32(array [25]));
			master_unitRow.unit_role_type_id = ((array [26].Length <= 0) ? 0 : Convert.ToInt32(array [26]));
			master_unitRow.release_quest_id = ((array [27].Length <= 0) ? 0 : Convert.ToInt32(array [27]));
			master_unitRow.character_voice = array [28];
			master_unitRow.character_introduction = array [29];
			master_unitRow.character_img = array [30];
			master_unitRow.extension_parameters = array [31];
			this.Data [master_unitRow.id] = master_unitRow;
		}
	}

	/// <summary>
	/// Returns the unit for index, or null when none is stored.
	/// </summary>
	public master_unitRow GetRow (int index)
	{
		master_unitRow result;
		if (Data.TryGetValue(index, out result)) {
			return result;
		}
		return null;
	}
}
/// <summary>
/// Attack order record. Its unit_id, grade_id and order_number are plain integers, with skill_type
/// as text from column 3.
/// </summary>
public class master_unit_attack_orderRow : BaseTableRow
{
	public int id;

	public int unit_id;

	public int grade_id;

	public string skill_type;

	public int unit_mystique_id;

	public int order_number;

	/// <summary>
	/// Stored as the parsed integer, 0 when the cell is blank, rather than as a bool.
	/// </summary>
	public int is_repeatable;

	public master_unit_attack_orderRow ()
	{
	}
}
public class master_unit_attack_orderList : BaseTableList
{
	public System.Collections.Generic.Dictionary<int, master_unit_attack_orderRow> Data = new System.Collections.Generic.Dictionary<int, master_unit_attack_orderRow>();

	public master_unit_attack_orderList ()
	{
	}

	/// <summary>
	/// Reads seven columns per record into a new row.
	/// </summary>
	public override void SetRow (string source)
	{
		foreach (string[] array in CSVParser.Parse(source)) {
			master_unit_attack_orderRow master_unit_attack_orderRow = new master_unit_attack_orderRow();
			master_unit_attack_orderRow.id = ((array [0].Length <= 0) ? 0 : Convert.ToInt32(array [0]));
			master_unit_attack_orderRow.unit_id = ((array [1].Length <= 0) ? 0 : Convert.ToInt32(array [1]));
			master_unit_attack_orderRow.grade_id = ((array [2].Length <= 0) ? 0 : Convert.ToInt32(array [2]));
			master_unit_attack_orderRow.skill_type = array [3];
			master_unit_attack_orderRow.unit_mystique_id = ((array [4].Length <= 0) ? 0 : Convert.ToInt32(array [4]));
			master_unit_attack_orderRow.order_number = ((array [5].Length <= 0) ? 0 : Convert.ToInt32(array [5]));
			master_unit_attack_orderRow.is_repeatable = ((array [6].Length <= 0) ? 0 : Convert.ToInt32(array [6]));
			// Keyed by id only. Rows for the same unit_id and grade_id with different order_number
			// values all stay, and finding them means scanning Data.Values.
			this.Data [master_unit_attack_orderRow.id] = master_unit_attack_orderRow;
		}
	}

	/// <summary>
	/// Returns the row for index, or null when absent.
	/// </summary>
	public master_unit_attack_orderRow GetRow (int index)
	{
		master_unit_attack_orderRow result;
		if (this.Data.TryGetValue(index, out result)) {
			return result;
		}
		return null;
	}
}
/// <summary>
/// Two-column record pairing an id with a long threshold_exp.
/// </summary>
public class master_unit_expRow : BaseTableRow
{
	public int id;

	public long threshold_exp;

	public master_unit_expRow ()
	{
	}
}
public class master_unit_expList : BaseTableList
{
	public System.Collections.Generic.Dictionary<int, master_unit_expRow> Data = new System.Collections.Generic.Dictionary<int, master_unit_expRow>();

	public master_unit_expList ()
	{
	}

	public override void SetRow (string source)
	{
		foreach (string[] array in CSVParser.Parse(source)) {
			master_unit_expRow master_unit_expRow = new master_unit_expRow();
			master_unit_expRow.id = ((array [0].Length <= 0) ? 0 : Convert.ToInt32(array [0]));
			// Convert.ToInt64 lets thresholds exceed 2147483647. A blank cell gives 0L.
			master_unit_expRow.threshold_exp = ((array [1].Length <= 0) ? 0L : Convert.ToInt64(array [1]));
			this.Data [master_unit_expRow.id] = master_unit_expRow;
		}
	}

	/// <summary>
	/// Returns the row for index, or null when none is stored.
	/// </summary>
	public master_unit_expRow GetRow (int index)
	{
		master_unit_expRow result;
		if (this.Data.TryGetValue(index, out result)) {
			return result;
		}
		return null;
	}
}
/// <summary>
/// Four integer columns: id, unit_id, skill_id and number.
/// </summary>
public class master_unit_mystiqueRow : BaseTableRow
{
	public int id;

	public int unit_id;

	public int skill_id;

	public int number;

	public master_unit_mystiqueRow ()
	{
	}
}
public class master_unit_mystiqueList : BaseTableList
{
	public System.Collections.Generic.Dictionary<int, master_unit_mystiqueRow> Data = new System.Collections.Generic.Dictionary<int, master_unit_mystiqueRow>();

	public master_unit_mystiqueList ()
	{
	}

	public override void SetRow (string source)
	{
		foreach (string[] array in CSVParser.Parse(source)) {
			master_unit_mystiqueRow master_unit_mystiqueRow = new master_unit_mystiqueRow();
			master_unit_mystiqueRow.id = ((array [0].Length <= 0) ? 0 : Convert.ToInt32(array [0]));
			master_unit_mystiqueRow.unit_id = ((array [1].Length <= 0) ? 0 : Convert.ToInt32(array [1]));
			master_unit_mystiqueRow.skill_id = ((array [2].Length <= 0) ? 0 : Convert.ToInt32(array [2]));
			master_unit_mystiqueRow.number = ((array [3].Length <= 0) ? 0 : Convert.ToInt32(array [3]));
			// Stored by id, so one unit_id can appear in many rows.
			this.Data [master_unit_mystiqueRow.id] = master_unit_mystiqueRow;
		}
	}

	/// <summary>
	/// Returns the row for index, or null when absent.
	/// </summary>
	public master_unit_mystiqueRow GetRow (int index)
	{
		master_unit_mystiqueRow result;
		if (this.Data.TryGetValue(index, out result)) {
			return result;
		}
		return null;
	}
}
/// <summary>
/// Proposal record. Columns 1, 2 and 4 to 6 are integers; type and the three character text fields
/// are stored as given.
/// </summary>
public class master_unit_proposalRow : BaseTableRow
{
	public int id;

	public int unit_id;

	/// <summary>
	/// Column 2, parsed as int, with a blank cell giving 0.
	/// </summary>
	public int fealty_point_threshold;

	public string type;

	public int facility_id;

	public int facility_add_level;

	public int quest_id;

	public string character_introduction;

	public string character_speak;

	public string character_speak_voice;

	public master_unit_proposalRow ()
	{
	}
}
public class master_unit_proposalList : BaseTableList
{
	public System.Collections.Generic.Dictionary<int, master_unit_proposalRow> Data = new System.Collections.Generic.Dictionary<int, master_unit_proposalRow>();

	public master_unit_proposalList ()
	{
	}

	/// <summary>
	/// Reads columns 0 to 9, so a record with fewer cells throws IndexOutOfRangeException mid-load.
	/// </summary>
	public override void SetRow (string source)
	{
		foreach (string[] array in CSVParser.Parse(source)) {
			master_unit_proposalRow master_unit_proposalRow = new master_unit_proposalRow();
			master_unit_proposalRow.id = ((array [0].Length <= 0) ? 0 : Convert.ToInt32(array [0]));
			master_unit_proposalRow.unit_id = ((array [1].Length <= 0) ? 0 : Convert.ToInt32(array [1]));
			master_unit_proposalRow.fealty_point_threshold = ((array [2].Length <= 0) ? 0 : Convert.ToInt32(array [2]));
			master_unit_proposalRow.type = array [3];
			master_unit_proposalRow.facility_id = ((array [4].Length <= 0) ? 0 : Convert.ToInt32(array [4]));
			master_unit_proposalRow.facility_add_level = ((array [5].Length <= 0) ? 0 : Convert.ToInt32(array [5]));
			master_unit_proposalRow.quest_id = ((array [6].Length <= 0) ? 0 : Convert.ToInt32(array [6]));
			master_unit_proposalRow.character_introduction = array [7];
			master_unit_proposalRow.character_speak = array [8];
			master_unit_proposalRow.character_speak_voice = array [9];
			this.Data [master_unit_proposalRow.id] = master_unit_proposalRow;
		}
	}

	/// <summary>
	/// Returns the proposal for index, or null, using ContainsKey followed by the indexer.
	/// </summary>
	public master_unit_proposalRow GetRow (int index)
	{
		if (Data.ContainsKey (index)) {
			return Data [index];
		}
		return null;
	}
}
/// <summary>
/// Holds an id, an integer type and three name strings. Like every row class here it has only an
/// empty constructor, so each field starts at 0 or null until something assigns it.
/// </summary>
public class master_unit_role_typeRow : BaseTableRow
{
	public int id;

	public int type;

	public string name_ja;

	public string name_en;

	public string name_ko;

	public master_unit_role_typeRow ()
	{
	}
}
