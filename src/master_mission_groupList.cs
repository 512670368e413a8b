/*
 * Loads mission group records into master_mission_groupRow objects keyed by id, and returns a
 * group by id, or null when it was not loaded.
 */
using System;
using System.Collections.Generic;

public class master_mission_groupRow : BaseTableRow
{
	public int id;
	public string name;
	public string scene_type;
	public string specified_master;
	public int master_content_id;
	public string comparison_operator;
    public string count_pattern;
}

public class master_mission_groupList : BaseTableList
{
    public Dictionary<int, master_mission_groupRow> Data = new Dictionary<int, master_mission_groupRow>();

    public master_mission_groupList(){
        
    }

    public override void SetRow(string source)
    {
        var lines = CSVParser.Parse(source);
        foreach(var data in lines)
        {
            // Only id and master_content_id are converted. The other five columns, including
            // comparison_operator and count_pattern, are kept as raw text.
            var row = new master_mission_groupRow
            {
                id = data[0].Length > 0 ? Convert.ToInt32(data[0]) : 0,
                name = data[1],
                scene_type = data[2],
                specified_master = data[3],
                master_content_id = data[4].Length > 0 ? Convert.ToInt32(data[4]) : 0,
                comparison_operator = data[5],
                count_pattern = data[6]
            };
            Data[row.id] = row;
        }
    }

    public master_mission_groupRow GetRow(int index)
    {
		// Because a missing group gives null, callers can test for unknown groups without catching
		// exceptions.
		if (Data.ContainsKey(index)) {
			return Data[index];
		}
		return null;
    }
}
