/*
 * Loads content entries from thirteen CSV columns keyed by id: eleven integers covering grouping,
 * required user level, facility, unit, quest and elapsed days, a help post, and scene id and type,
 * then scene name and unlock text. SetRow adds to the existing Data without clearing it, so
 * calling it again with another source merges the tables, with matching ids replaced. GetRow
 * returns null when the id is missing.
 */
using System.Collections.Generic;
using UnityEngine;

public class master_contentRow : BaseTableRow
{
	public int id;
	public int group_id;
	public int group_option;
	public int required_user_level;
	public int required_facility_id;
	public int required_unit_id;
	public int required_quest_id;
	public int required_elapsed_days;
	public int help_post_id;
	public int scene_id;
	public int scene_type;
	public string scene_name;
	public string content_unlock_desc;
}

public class master_contentList : BaseTableList
{

	public Dictionary<int, master_contentRow> Data = new Dictionary<int, master_contentRow> ();
	
	public override void SetRow (string source)
	{
		foreach (var columns in CSVParser.Parse(source)) {
			// A blank required_* cell reads as 0, the same as an explicit 0 in the sheet, so
			// callers cannot tell "no requirement given" from a zero requirement.
			master_contentRow item  = new master_contentRow { 
				id						= columns [0].Length > 0 ? System.Convert.ToInt32 (columns [0]) : 0,
				group_id				= columns [1].Length > 0 ? System.Convert.ToInt32 (columns [1]) : 0,
				group_option			= columns [2].Length > 0 ? System.Convert.ToInt32 (columns [2]) : 0,
				required_user_level		= columns [3].Length > 0 ? System.Convert.ToInt32 (columns [3]) : 0,
				required_facility_id	= columns [4].Length > 0 ? System.Convert.ToInt32 (columns [4]) : 0,
				required_unit_id		= columns [5].Length > 0 ? System.Convert.ToInt32 (columns [5]) : 0,
				required_quest_id		= columns [6].Length > 0 ? System.Convert.ToInt32 (columns [6]) : 0,
				required_elapsed_days	= columns [7].Length > 0 ? System.Convert.ToInt32 (columns [7]) : 0,
				help_post_id			= columns [8].Length > 0 ? System.Convert.ToInt32 (columns [8]) : 0,
				scene_id				= columns [9].Length > 0 ? System.Convert.ToInt32 (columns [9]) : 0,
				scene_type				= columns [10].Length > 0 ? System.Convert.ToInt32 (columns [10]) : 0,
				scene_name				= columns [11],
				content_unlock_desc		= columns [12],
			};
			// Example: a row with id 12 loaded twice keeps the second row's values.
			Data [item.id] = item;
		}
	}

	public master_contentRow GetRow (int index)
	{
		master_contentRow item = null;
		if (Data.TryGetValue (index, out item)) {
			return item;
		} else {
			return null;
		}
	}
	
}
