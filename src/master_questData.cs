/*
 * Holds one quest record in private Unity-serialized fields, each reached through a get/set
 * property that copies the value in or out with no checks. Besides ints for requirements and
 * rewards, it keeps many values as raw strings: the type fields, seven per-weekday holding
 * statuses, start and end times, a summary and four script fields. None of these strings are
 * parsed or validated here.
 */
using UnityEngine;

[System.Serializable]
public class master_questData {

		[SerializeField]
		private int id;


		/// <summary>
		/// Type and limited type are free strings rather than enums. This class accepts any text,
		/// so a misspelled value is caught, if at all, only where other code compares it.
		/// </summary>
		[SerializeField]
		private string type;


		/// <summary>
		/// Unity's serializer matches stored data to field names. Renaming a snake_case field such
		/// as this one stops existing serialized data from reaching it, while the PascalCase
		/// property can be renamed without that effect.
		/// </summary>
		[SerializeField]
		private string name;


		[SerializeField]
		private string limited_type;


		[SerializeField]
		private int daily_limit_count;


		[SerializeField]
		private int necessary_elixir;


		[SerializeField]
		private int required_player_level;


		/// <summary>
		/// Refers to another quest by its id as a plain int. Nothing here checks that such a quest
		/// exists, and a new instance starts at 0.
		/// </summary>
		[SerializeField]
		private int required_quest_id;


		[SerializeField]
		private int chapter_id;


		[SerializeField]
		private int area_no;


		[SerializeField]
		private int player_exp;


		[SerializeField]
		private int unit_exp;


		[SerializeField]
		private int game_coin;


		[SerializeField]
		private int equipment_exp;


		[SerializeField]
		private int unit_id;


		/// <summary>
		/// There is one string per weekday, Sunday through Saturday in field order. They are seven
		/// separate fields, so reading the status for a given day means choosing the matching
		/// property.
		/// </summary>
		[SerializeField]
		private string holding_status_sunday;


		[SerializeField]
		private string holding_status_monday;


		[SerializeField]
		private string holding_status_tuesday;


		[SerializeField]
		private string holding_status_wednesday;


		[SerializeField]
		private string holding_status_thursday;


		[SerializeField]
		private string holding_status_friday;


		[SerializeField]
		private string holding_status_saturday;


		/// <summary>
		/// Start and end times are stored as unparsed strings, so any comparison with the current
		/// time requires the reader to parse them first.
		/// </summary>
		[SerializeField]
		private string start_at;


		[SerializeField]
		private string end_at;


		[SerializeField]
		private int limit_time;


		[SerializeField]
		private int deck_type;


		/// <summary>
		/// The script fields and the summary are copied in and out unchanged. A null or empty value
		/// is not replaced with a default here.
		/// </summary>
		[SerializeField]
		private string script_start;


		[SerializeField]
		private string script_end;


		[SerializeField]
		private string summary;


		[SerializeField]
		private string script_battle_before;


		[SerializeField]
		private string script_battle_after;


		[SerializeField]
		private string limited_type_name;


		public int Id { get { return id; } set { id = value; } }

		public string Type { get { return type; } set { type = value; } }

		public string Name { get { return name; } set { name = value; } }

		public string LimitedType { get { return limited_type; } set { limited_type = value; } }

		public int DailyLimitCount { get { return daily_limit_count; } set { daily_limit_count = value; } }

		public int NecessaryElixir { get { return necessary_elixir; } set { necessary_elixir = value; } }

		public int RequiredPlayerLevel { get { return required_player_level; } set { required_player_level = value; } }

		public int RequiredQuestId { get { return required_quest_id; } set { required_quest_id = value; } }

		public int ChapterId { get { return chapter_id; } set { chapter_id = value; } }

		public int AreaNo { get { return area_no; } set { area_no = value; } }

		public int PlayerExp { get { return player_exp; } set { player_exp = value; } }

		public int UnitExp { get { return unit_exp; } set { unit_exp = value; } }

		public int GameCoin { get { return game_coin; } set { game_coin = value; } }

		public int EquipmentExp { get { return equipment_exp; } set { equipment_exp = value; } }

		public int UnitId { get { return unit_id; } set { unit_id = value; } }

		public string HoldingStatusSunday { get { return holding_status_sunday; } set { holding_status_sunday = value; } }

		public string HoldingStatusMonday { get { return holding_status_monday; } set { holding_status_monday = value; } }

		public string HoldingStatusTuesday { get { return holding_status_tuesday; } set { holding_status_tuesday = value; } }

		public string HoldingStatusWednesday { get { return holding_status_wednesday; } set { holding_status_wednesday = value; } }

		public string HoldingStatusThursday { get { return holding_status_thursday; } set { holding_status_thursday = value; } }

		public string HoldingStatusFriday { get { return holding_status_friday; } set { holding_status_friday = value; } }

		public string HoldingStatusSaturday { get { return holding_status_saturday; } set { holding_status_saturday = value; } }

		public string StartAt { get { return start_at; } set { start_at = value; } }

		public string EndAt { get { return end_at; } set { end_at = value; } }

		public int LimitTime { get { return limit_time; } set { limit_time = value; } }

		public int DeckType { get { return deck_type; } set { deck_type = value; } }

		public string ScriptStart { get { return script_start; } set { script_start = value; } }

		public string ScriptEnd { get { return script_end; } set { script_end = value; } }

		public string Summary { get { return summary; } set { summary = value; } }

		public string ScriptBattleBefore { get { return script_battle_before; } set { script_battle_before = value; } }

		public string ScriptBattleAfter { get { return script_battle_after; } set { script_battle_after = value; } }

		public string LimitedTypeName { get { return limited_type_name; } set { limited_type_name = value; } }

}
