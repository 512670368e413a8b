/*
 * Turns CSV text into in-memory master tables, with one row class and one list class per table.
 * Each list's SetRow walks the records that CSVParser.Parse yields, maps cells to row fields by
 * fixed column position, and stores each row in its public Data dictionary under a key column,
 * usually id. Empty numeric cells become zero, and a later record with the same key replaces an
 * earlier one. GetRow then looks a row up by that key and returns null when none matches, so
 * SetRow must run before any lookup and callers must check for null.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Maps role type ids to a type code and names; the name columns come in ja, en, ko order.
/// </summary>
public class master_unit_role_typeList : BaseTableList {
	/// <summary>
	/// SetRow adds to this dictionary without clearing it, so loading twice merges both sources,
	/// and the later one wins on shared ids.
	/// </summary>
	public Dictionary< int, master_unit_role_typeRow > Data = new Dictionary< int, master_unit_role_typeRow >();
	public master_unit_role_typeList() {}
	public override void SetRow( string source ) {
		// Each record needs at least five cells, s[0] to s[4]; a shorter one throws
		// IndexOutOfRangeException and stops loading midway, keeping the rows already stored.
		foreach (string[] s in CSVParser.Parse(source)){
			// Empty numeric cells become 0, while non-empty ones go through Convert.ToInt32, so
			// "7" gives 7 and "x" throws FormatException.
			master_unit_role_typeRow row = new master_unit_role_typeRow () {
					id = s[0].Length > 0 ? Convert.ToInt32 (s[0]) : 0,  
					type = s[1].Length > 0 ? Convert.ToInt32 (s[1]) : 0,  
					name_ja = s[2],  
					name_en = s[3],  
					name_ko = s[4],  
			};
			// The indexer overwrites instead of throwing on a repeated key: two records with id 3
			// leave only the second, and every record with an empty id lands on key 0.
			Data[row.id] = row;
		}
	}
	/// <summary>
	/// An unknown id gives null rather than an exception, found with a single TryGetValue lookup.
	/// </summary>
	public master_unit_role_typeRow GetRow(int index) {
		master_unit_role_typeRow value;
		if(Data.TryGetValue(index, out value)) {
			return value;
		}
		else {
			return null;
		}
	}
}
/// <summary>
/// Row for the unit resource table, which is the only table here keyed by a 64-bit id.
/// </summary>
public class master_unit_rscRow : BaseTableRow {
	public long id;
	public string resource;
	public int animation_index;
	public float size_width;
	public float size_height;
	public string name_ja;
	public string name_ko;
	public string name_en;
	public master_unit_rscRow() {}
}

public class master_unit_rscList : BaseTableList {
	/// <summary>
	/// Long keys let ids above 2147483647 load, since Convert.ToInt64 accepts them where
	/// Convert.ToInt32 would throw OverflowException.
	/// </summary>
	public Dictionary< long, master_unit_rscRow > Data = new Dictionary< long, master_unit_rscRow >();
	public master_unit_rscList() {}
	/// <summary>
	/// Names are read in the order ja, ko, en, which differs from the role type table where English
	/// comes before Korean. The float columns parse with the invariant culture, so "1.5" reads the
	/// same in every locale.
	/// </summary>
	public override void SetRow( string source ) {
		// Each record needs eight cells, s[0] to s[7].
		foreach (string[] s in CSVParser.Parse(source)){
			// An empty width or height cell yields 0.0f instead of an error.
			master_unit_rscRow row = new master_unit_rscRow () {
					id = s[0].Length > 0 ? Convert.ToInt64 (s[0]) : 0,  
					resource = s[1],  
					animation_index = s[2].Length > 0 ? Convert.ToInt32 (s[2]) : 0,  
					size_width = s[3].Length > 0 ? Convert.ToSingle (s[3], System.Globalization.CultureInfo.InvariantCulture) : 0.0f,  
					size_height = s[4].Length > 0 ? Convert.ToSingle (s[4], System.Globalization.CultureInfo.InvariantCulture) : 0.0f,  
					name_ja = s[5],  
					name_ko = s[6],  
					name_en = s[7],  
			};
			// The last record with a given id is the one kept.
			Data[row.id] = row;
		}
	}
	/// <summary>
	/// An int id widens to long implicitly, so callers can pass one directly; a miss returns null.
	/// </summary>
	public master_unit_rscRow GetRow(long index) {
		master_unit_rscRow value;
		if(Data.TryGetValue(index, out value)) {
			return value;
		}
		else {
			return null;
		}
	}
}
/// <summary>
/// Links tags to units through rows with their own id, so several rows may share a unit_id or a
/// tag_id.
/// </summary>
public class master_unit_tagRow : BaseTableRow {
	public int id;
	public int tag_id;
	public int unit_id;
	public master_unit_tagRow() {}
}

public class master_unit_tagList : BaseTableList {
	public Dictionary< int, master_unit_tagRow > Data = new Dictionary< int, master_unit_tagRow >();
	public master_unit_tagList() {}
	public override void SetRow( string source ) {
		foreach (string[] s in CSVParser.Parse(source)){
			master_unit_tagRow row = new master_unit_tagRow () {
					id = s[0].Length > 0 ? Convert.ToInt32 (s[0]) : 0,  
					tag_id = s[1].Length > 0 ? Convert.ToInt32 (s[1]) : 0,  
					unit_id = s[2].Length > 0 ? Convert.ToInt32 (s[2]) : 0,  
			};
			// Keyed by the row id, not by unit_id or tag_id, so finding a unit's tags means
			// scanning Data.Values.
			Data[row.id] = row;
		}
	}
	public master_unit_tagRow GetRow(int index) {
		master_unit_tagRow value;
		if(Data.TryGetValue(index, out value)) {
			return value;
		}
		else {
			return null;
		}
	}
}
public class master_vipRow : BaseTableRow {
	public int id;
	public int total_pf_coin_1;
	public string banner_img;
	public master_vipRow() {}
}

public class master_vipList : BaseTableList {
	public Dictionary< int, master_vipRow > Data = new Dictionary< int, master_vipRow >();
	public master_vipList() {}
	public override void SetRow( string source ) {
		// Three cells per record; banner_img is copied as text without any check.
		foreach (string[] s in CSVParser.Parse(source)){
			master_vipRow row = new master_vipRow () {
					id = s[0].Length > 0 ? Convert.ToInt32 (s[0]) : 0,  
					total_pf_coin_1 = s[1].Length > 0 ? Convert.ToInt32 (s[1]) : 0,  
					banner_img = s[2],  
			};
			// A repeated id keeps only the later row.
			Data[row.id] = row;
		}
	}
	public master_vipRow GetRow(int index) {
		master_vipRow value;
		if(Data.TryGetValue(index, out value)) {
			return value;
		}
		else {
			return null;
		}
	}
}
/// <summary>
/// vip_id and vip_privilege_group_id are plain ints, and nothing here checks them against the rows
/// of other tables.
/// </summary>
public class master_vip_privilegeRow : BaseTableRow {
	public int id;
	public int vip_id;
	public int vip_privilege_group_id;
	public int privilege_times;
	public int release_mission_id;
	public string description;
	public master_vip_privilegeRow() {}
}

public class master_vip_privilegeList : BaseTableList {
	public Dictionary< int, master_vip_privilegeRow > Data = new Dictionary< int, master_vip_privilegeRow >();
	public master_vip_privilegeList() {}
	public override void SetRow( string source ) {
		// Each record needs six cells; an empty release_mission_id or privilege_times cell reads
		// as 0.
		foreach (string[] s in CSVParser.Parse(source)){
			master_vip_privilegeRow row = new master_vip_privilegeRow () {
					id = s[0].Length > 0 ? Convert.ToInt32 (s[0]) : 0,  
					vip_id = s[1].Length > 0 ? Convert.ToInt32 (s[1]) : 0,  
					vip_privilege_group_id = s[2].Length > 0 ? Convert.ToInt32 (s[2]) : 0,  
					privilege_times = s[3].Length > 0 ? Convert.ToInt32 (s[3]) : 0,  
					release_mission_id = s[4].Length > 0 ? Convert.ToInt32 (s[4]) : 0,  
					description = s[5],  
			};
			Data[row.id] = row;
		}
	}
	public master_vip_privilegeRow GetRow(int index) {
		master_vip_privilegeRow value;
		if(Data.TryGetValue(index, out value)) {
			return value;
		}
		else {
			return null;
		}
	}
}
public class master_waveRow : BaseTableRow {
	public int id;
	public int quest_id;
	public int wave_number;
	public int enemy_groupe_id;
	public string scene_name;
	public master_waveRow() {}
}

public class master_waveList : BaseTableList {
	public Dictionary< int, master_waveRow > Data = new Dictionary< int, master_waveRow >();
	public master_waveList() {}
	public override void SetRow( string source ) {
		// Each record needs five cells; wave_number is stored as given, with no check of ordering
		// or of quest_id.
		foreach (string[] s in CSVParser.Parse(source)){
			master_waveRow row = new master_waveRow () {
					id = s[0].Length > 0 ? Convert.ToInt32 (s[0]) : 0,  
					quest_id = s[1].Length > 0 ? Convert.ToInt32 (s[1]) : 0,  
					wave_number = s[2].Length > 0 ? Convert.ToInt32 (s[2]) : 0,  
					enemy_groupe_id = s[3].Length > 0 ? Convert.ToInt32 (s[3]) : 0,  
					scene_name = s[4],  
			};
			// Keyed by id, so waves are not grouped by quest; a quest's waves are found by
			// filtering Data.Values on quest_id.
			Data[row.id] = row;
		}
	}
	public master_waveRow GetRow(int index) {
		// Gives the same null-on-miss result as the TryGetValue form, but looks the key up twice,
		// once in ContainsKey and once in the indexer.
		if (Data.ContainsKey (index)) {
			return Data [index];
		} else {
			return null;
		}
	}
}
public class mypage_bannerRow : BaseTableRow {
	public int id;
	public string img;
	public string scene;
	public string URL;
	public string started_at;
	public string finished_at;
	public mypage_bannerRow() {}
}

public class mypage_bannerList : BaseTableList {
	public Dictionary< int, mypage_bannerRow > Data = new Dictionary< int, mypage_bannerRow >();
	public mypage_bannerList() {}
	public override void SetRow( string source ) {
		// started_at and finished_at stay unparsed strings, so no date format is enforced when
		// loading.
		foreach (string[] s in CSVParser.Parse(source)){
			mypage_bannerRow row = new mypage_bannerRow () {
					id = s[0].Length > 0 ? Convert.ToInt32 (s[0]) : 0,  
					img = s[1],  
					scene = s[2],  
					URL = s[3],  
					started_at = s[4],  
					finished_at = s[5],  
			};
			// A repeated id keeps only the later banner.
			Data[row.id] = row;
		}
	}
	public mypage_bannerRow GetRow(int index) {
		mypage_bannerRow value;
		if(Data.TryGetValue(index, out value)) {
			return value;
		}
		else {
			return null;
		}
	}
}
public class naviRow : BaseTableRow {
	public int id;
	public int order;
	public string text;
	public string scene;
	public string next;
	public string once;
	public string type;
	public int num;
	public string started_at;
	public string finished_at;
	public naviRow() {}
}

public class naviList : BaseTableList {
	public Dictionary< int, naviRow > Data = new Dictionary< int, naviRow >();
	public naviList() {}
	public override void SetRow( string source ) {
		// Each record needs ten cells; only id, order and num become ints, and once, type and both
		// date columns stay strings.
		foreach (string[] s in CSVParser.Parse(source)){
			naviRow row = new naviRow () {
					id = s[0].Length > 0 ? Convert.ToInt32 (s[0]) : 0,  
					order = s[1].Length > 0 ? Convert.ToInt32 (s[1]) : 0,  
					text = s[2],  
					scene = s[3],  
					next = s[4],  
					once = s[5],  
					type = s[6],  
					num = s[7].Length > 0 ? Convert.ToInt32 (s[7]) : 0,  
					started_at = s[8],  
					finished_at = s[9],  
			};
			// Keyed by id, not order; Dictionary enumeration order is not guaranteed, so
			// sequencing by order needs an explicit sort.
			Data[row.id] = row;
		}
	}
	public naviRow GetRow(int index) {
		// A missing id returns null.
		if (Data.ContainsKey (index)) {
			return Data [index];
		} else {
			return null;
		}
	}
}
public class player_nameRow : BaseTableRow {
	/// <summary>
	/// The key field is spelled ID in capitals here, unlike the other rows.
	/// </summary>
	public int ID;
	public string player_name_01;
	public string player_name_02;
	public player_nameRow() {}
}

public class player_nameList : BaseTableList {
	public Dictionary< int, player_nameRow > Data = new Dictionary< int, player_nameRow >();
	public player_nameList() {}
	public override void SetRow( string source ) {
		foreach (string[] s in CSVParser.Parse(source)){
			player_nameRow row = new player_nameRow () {
					ID = s[0].Length > 0 ? Convert.ToInt32 (s[0]) : 0,  
					player_name_01 = s[1],  
					player_name_02 = s[2],  
			};
			// Keyed by ID; an empty ID cell makes key 0.
			Data[row.ID] = row;
		}
	}
	public player_nameRow GetRow(int index) {
		if (Data.ContainsKey (index)) {
			return Data [index];
		} else {
			return null;
		}
	}
}
public class server_errorRow : BaseTableRow {
	public int id;
	public int error_code;
	public string text;
	public string user_action;
	public string error_location;
	public server_errorRow() {}
}

public class server_errorList : BaseTableList {
	public Dictionary< int, server_errorRow > Data = new Dictionary< int, server_errorRow >();
	public server_errorList() {}
	/// <summary>
	/// Each record needs five cells; user_action and error_location are kept as text.
	/// </summary>
	public override void SetRow( string source ) {
		foreach (string[] s in CSVParser.Parse(source)){
			server_errorRow row = new server_errorRow () {
					id = s[0].Length > 0 ? Convert.ToInt32 (s[0]) : 0,  
					error_code = s[1].Length > 0 ? Convert.ToInt32 (s[1]) : 0,  
					text = s[2],  
					user_action = s[3],  
					error_location = s[4],  
			};
			// Keyed by error_code instead of id, so two records with the same code keep only the
			// later one even when their ids differ.
			Data[row.error_code] = row;
		}
	}
	/// <summary>
	/// The argument is an error code, not a row id; an unlisted code returns null, which the caller
	/// must handle.
	/// </summary>
	public server_errorRow GetRow(int index) {
		server_errorRow value;
		if(Data.TryGetValue(index, out value)) {
			return value;
		}
		else {
			return null;
		}
	}
}
public class skill_effectRow : BaseTableRow {
	public int id;
	public int skill_id;
	public string name_ja;
	public string type;
	public int rate;
	public int group_index;
	public int count_min;
	public int count_max;
	public string scope;
	public string dead_status;
	public string sort;
	public string order_by;
	public string attribute;
	public string icon;
	public float effect_time;
	public float lvup_rate;
	public float lvup_effect_time;
	public skill_effectRow() {}
}

public class skill_effectList : BaseTableList {
	public Dictionary< int, skill_effectRow > Data = new Dictionary< int, skill_effectRow >();
	public skill_effectList() {}
	public override void SetRow( string source ) {
		// Each record needs seventeen cells, s[0] to s[16]; the three trailing float columns use
		// the invariant culture, so "0.5" gives 0.5f whatever the device's decimal separator.
		foreach (string[] s in CSVParser.Parse(source)){
			// rate, group_index, count_min and count_max parse as ints, so a decimal such as "1.5"
			// in any of them throws FormatException.
			skill_effectRow row = new skill_effectRow () {
					id = s[0].Length > 0 ? Convert.ToInt32 (s[0]) : 0,  
					skill_id = s[1].Length > 0 ? Convert.ToInt32 (s[1]) : 0,  
					name_ja = s[2],  
					type = s[3],  
					rate = s[4].Length > 0 ? Convert.ToInt32 (s[4]) : 0,  
					group_index = s[5].Length > 0 ? Convert.ToInt32 (s[5]) : 0,  
					count_min = s[6].Length > 0 ? Convert.ToInt32 (s[6]) : 0,  
					count_max = s[7].Length > 0 ? Convert.ToInt32 (s[7]) : 0,  
					scope = s[8],  
					dead_status = s[9],  
					sort = s[10],  
					order_by = s[11],  
					attribute = s[12],  
					icon = s[13],  
					effect_time = s[14].Length > 0 ? Convert.ToSingle (s[14], System.Globalization.CultureInfo.InvariantCulture) : 0.0f,  
					lvup_rate = s[15].Length > 0 ? Convert.ToSingle (s[15], System.Globalization.CultureInfo.InvariantCulture) : 0.0f,  
					lvup_effect_time = s[16].Length > 0 ? Convert.ToSingle (s[16], System.Globalization.CultureInfo.InvariantCulture) : 0.0f,  
			};
			// Keyed by effect id; several rows may share a skill_id, so gathering one skill's
			// effects means scanning Data.Values.
			Data[row.id] = row;
		}
	}
	public skill_effectRow GetRow(int index) {
		skill_effectRow value;
		if(Data.TryGetValue(index, out value)) {
			return value;
		}
		else {
			return null;
		}
	}
}
public class skillstringRow : BaseTableRow {
	public string id;
	public string str_jp;
	public skillstringRow() {}
}

public class skillstringList : BaseTableList {
	/// <summary>
	/// Keys are the raw id text, compared ordinally and case-sensitively by the default string
	/// comparer, so "Abc" and "abc" are separate entries.
	/// </summary>
	public Dictionary< string, skillstringRow > Data = new Dictionary< string, skillstringRow >();
	public skillstringList() {}
	public override void SetRow( string source ) {
		foreach (string[] s in CSVParser.Parse(source)){
			skillstringRow row = new skillstringRow () {
					id = s[0],  
					str_jp = s[1],  
			};
			// A repeated id replaces the earlier text.
			Data[row.id] = row;
		}
	}
	/// <summary>
	/// A null argument throws ArgumentNullException from the dictionary instead of returning null.
	/// </summary>
	public skillstringRow GetRow(string index) {
		skillstringRow value;
		if(Data.TryGetValue(index, out value)) {
			return value;
		}
		else {
			return null;
		}
	}
}
public class soundRow : BaseTableRow {
	public string id;
	public int type;
	public int loop;
	public string filename;
	public soundRow() {}
}

public class soundList : BaseTableList {
	public Dictionary< string, soundRow > Data = new Dictionary< string, soundRow >();
	public soundList() {}
	public override void SetRow( string source ) {
		// Each record needs four cells; type and loop read empty cells as 0.
		foreach (string[] s in CSVParser.Parse(source)){
			soundRow row = new soundRow () {
					id = s[0],  
					type = s[1].Length > 0 ? Convert.ToInt32 (s[1]) : 0,  
					loop = s[2].Length > 0 ? Convert.ToInt32 (s[2]) : 0,  
					filename = s[3],  
			};
			Data[row.id] = row;
		}
	}
	public soundRow GetRow(string index) {
		// A missing id returns null; a null id throws ArgumentNullException from ContainsKey.
		if (Data.ContainsKey (index)) {
			return Data [index];
		} else {
			return null;
		}
	}
}
public class systemstringRow : BaseTableRow {
	public string id;
	public string str_ja;
	public string str_kr;
	public string str_en;
	public systemstringRow() {}
}

public class systemstringList : BaseTableList {
	public Dictionary< string, systemstringRow > Data = new Dictionary< string, systemstringRow >();
	public systemstringList() {}
	public override void SetRow( string source ) {
		// str_ja, str_kr and str_en come from columns 1, 2 and 3, in that order.
		foreach (string[] s in CSVParser.Parse(source)){
			systemstringRow row = new systemstringRow () {
					id = s[0],  
					str_ja = s[1],  
					str_kr = s[2],  
					str_en = s[3],  
			};
			// Keyed by the exact id text, so a repeated id keeps only the later row.
			Data[row.id] = row;
		}
	}
	public systemstringRow GetRow(string index) {
		if (Data.ContainsKey (index)) {
			return Data [index];
		} else {
			return null;
		}
	}
}
/// <summary>
/// Each phase names another through next_phase_id; passing that value to GetRow returns null when
/// no row has it, such as 0 from an empty cell when no row has id 0.
/// </summary>
public class tutorial_phaseRow : BaseTableRow {
	public int id;
	public int type;
	public int next_phase_id;
	public tutorial_phaseRow() {}
}

public class tutorial_phaseList : BaseTableList {
	public Dictionary< int, tutorial_phaseRow > Data = new Dictionary< int, tutorial_phaseRow >();
	public tutorial_phaseList() {}
	public override void SetRow( string source ) {
		foreach (string[] s in CSVParser.Parse(source)){
			tutorial_phaseRow row = new tutorial_phaseRow () {
					id = s[0].Length > 0 ? Convert.ToInt32 (s[0]) : 0,  
					type = s[1].Length > 0 ? Convert.ToInt32 (s[1]) : 0,  
					next_phase_id = s[2].Length > 0 ? Convert.ToInt32 (s[2]) : 0,  
			};
			Data[row.id] = row;
		}
	}
	public tutorial_phaseRow GetRow(int index) {
		if (Data.ContainsKey (index)) {
			return Data [index];
		} else {
			return null;
		}
	}
}
public class unit_grade_growthRow : BaseTableRow {
	public int id;
	public int unit_id;
	public int grade_number;
	public string type;
	public float growth_rate;
	public float minimum_growth_rate;
	public unit_grade_growthRow() {}
}

public class unit_grade_growthList : BaseTableList {
	public Dictionary< int, unit_grade_growthRow > Data = new Dictionary< int, unit_grade_growthRow >();
	public unit_grade_growthList() {}
	public override void SetRow( string source ) {
		// Each record needs six cells; growth_rate and minimum_growth_rate use the invariant
		// culture, while unit_id and grade_number are plain ints.
		foreach (string[] s in CSVParser.Parse(source)){
			unit_grade_growthRow row = new unit_grade_growthRow () {
					id = s[0].Length > 0 ? Convert.ToInt32 (s[0]) : 0,  
					unit_id = s[1].Length > 0 ? Convert.ToInt32 (s[1]) : 0,  
					grade_number = s[2].Length > 0 ? Convert.ToInt32 (s[2]) : 0,  
					type = s[3],  
					growth_rate = s[4].Length > 0 ? Convert.ToSingle (s[4], System.Globalization.CultureInfo.InvariantCulture) : 0.0f,  
					minimum_growth_rate = s[5].Length > 0 ? Convert.ToSingle (s[5], System.Globalization.CultureInfo.InvariantCulture) : 0.0f,  
			};
			// Keyed by id, so rows for one unit and grade are found by filtering Data.Values on
			// unit_id and grade_number.
			Data[row.id] = row;
		}
	}
	public unit_grade_growthRow GetRow(int index) {
		if (Data.ContainsKey (index)) {
			return Data [index];
		} else {
			return null;
		}
	}
}
public class unit_iconRow : BaseTableRow {
	public int id;
	public string atlas_name;
	public string icon_name;
	public unit_iconRow() {}
}

public class unit_iconList : BaseTableList {
	public Dictionary< int, unit_iconRow > Data = new Dictionary< int, unit_iconRow >();
	public unit_iconList() {}
	public override void SetRow( string source ) {
		// Each record needs three cells; atlas_name and icon_name are copied as text.
		foreach (string[] s in CSVParser.Parse(source)){
			unit_iconRow row = new unit_iconRow () {
					id = s[0].Length > 0 ? Convert.ToInt32 (s[0]) : 0,  
					atlas_name = s[1],  
					icon_name = s[2],  
			};
			Data[row.id] = row;
		}
	}
	public unit_iconRow GetRow(int index) {
		if (Data.ContainsKey (index)) {
			return Data [index];
		} else {
			return null;
		}
	}
}
public class unit_variation_rscRow : BaseTableRow {
	public int id;
	public int enemy_id;
	public int unit_id;
	public string material;
	public string texture;
	public unit_variation_rscRow() {}
}

public class unit_variation_rscList : BaseTableList {
	public Dictionary< int, unit_variation_rscRow > Data = new Dictionary< int, unit_variation_rscRow >();
	public unit_variation_rscList() {}
	public override void SetRow( string source ) {
		// Each record needs five cells; enemy_id and unit_id each read as 0 when their cell is
		// empty.
		foreach (string[] s in CSVParser.Parse(source)){
			unit_variation_rscRow row = new unit_variation_rscRow () {
					id = s[0].Length > 0 ? Convert.ToInt32 (s[0]) : 0,  
					enemy_id = s[1].Length > 0 ? Convert.ToInt32 (s[1]) : 0,  
					unit_id = s[2].Length > 0 ? Convert.ToInt32 (s[2]) : 0,  
					material = s[3],  
					texture = s[4],  
			};
			Data[row.id] = row;
		}
	}
	public unit_variation_rscRow GetRow(int index) {
		if (Data.ContainsKey (index)) {
			return Data [index];
		} else {
			return null;
		}
	}
}
public class unit_voiceRow : BaseTableRow {
	public int id;
	public string name_ja;
	public string voice_title;
	public string voice_key;
	public string voice_join;
	public string voice_battle_start_001;
	public string voice_battle_start_002;
	public string voice_battle_start_003;
	public string voice_attack_001;
	public string voice_attack_002;
	public string voice_attack_003;
	public string voice_damege_001;
	public string voice_damege_002;
	public string voice_damege_003;
	public string voice_ra100;
	public string voice_down;
	public string voice_win_001;
	public string voice_win_002;
	public string voice_powerup_001;
	public string voice_powerup_002;
	public string voice_powerup_003;
	public string voice_gradeup;
	public unit_voiceRow() {}
}

public class unit_voiceList : BaseTableList {
	public Dictionary< int, unit_voiceRow > Data = new Dictionary< int, unit_voiceRow >();
	public unit_voiceList() {}
	public override void SetRow( string source ) {
		// Each record needs twenty-two cells, s[0] to s[21]; only id is numeric, and every other
		// cell is copied as text.
		foreach (string[] s in CSVParser.Parse(source)){
			unit_voiceRow row = new unit_voiceRow () {
					id = s[0].Length > 0 ? Convert.ToInt32 (s[0]) : 0,  
					name_ja = s[1],  
					voice_title = s[2],  
					voice_key = s[3],  
					voice_join = s[4],  
					voice_battle_start_001 = s[5],  
					voice_battle_start_002 = s[6],  
					voice_battle_start_003 = s[7],  
					voice_attack_001 = s[8],  
					voice_attack_002 = s[9],  
					voice_attack_003 = s[10],  
					voice_damege_001 = s[11],  
					voice_damege_002 = s[12],  
					voice_damege_003 = s[13],  
					voice_ra100 = s[14],  
					voice_down = s[15],  
					voice_win_001 = s[16],  
					voice_win_002 = s[17],  
					voice_powerup_001 = s[18],  
					voice_powerup_002 = s[19],  
					voice_powerup_003 = s[20],  
					voice_gradeup = s[21],  
			};
			// A repeated id keeps only the later row of voice keys.
			Data[row.id] = row;
		}
	}
	public unit_voiceRow GetRow(int index) {
		unit_voiceRow value;
		if(Data.TryGetValue(index, out value)) {
			return value;
		}
		else {
			return null;
		}
	}
}
public class vip_privilege_groupRow : BaseTableRow {
	public int id;
	public string name;
	public vip_privilege_groupRow() {}
}

public class vip_privilege_groupList : BaseTableList {
	public Dictionary< int, vip_privilege_groupRow > Data = new Dictionary< int, vip_privilege_groupRow >();
	public vip_privilege_groupList() {}
	public override void SetRow( string source ) {
		// Each record needs two cells, id and name.
		foreach (string[] s in CSVParser.Parse(source)){
			vip_privilege_groupRow row = new vip_privilege_groupRow () {
					id = s[0].Length > 0 ? Convert.ToInt32 (s[0]) : 0,  
					name = s[1],  
			};
			Data[row.id] = row;
		}
	}
	public vip_privilege_groupRow GetRow(int index) {
		// A missing id returns null, the same as every other lookup here.
		if (Data.ContainsKey (index)) {
			return Data [index];
		} else {
			return null;
		}
	}
}
