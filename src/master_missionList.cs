/*
 * Turns mission CSV records into master_missionRow objects stored by id and looks them up by id,
 * with null for misses. Each row carries group, threshold, parent and publication fields.
 */
using System;
using System.Collections.Generic;

public class master_missionRow : BaseTableRow
{
	public int id;
	public string period_type;
	public int mission_group_id;
	public int specified_id;
	public int threshold_number;
	public int parent_mission_id;
	public string release_type;
	/// <summary>
	/// started_at, finished_at and closed_at hold the column text unchanged, and this class never
	/// parses them.
	/// </summary>
	public string started_at;
	public string finished_at;
	public string closed_at;
	public int is_published;
	public int order_num;
	public string description;
}

public class master_missionList : BaseTableList
{
    public Dictionary<int, master_missionRow> Data = new Dictionary<int, master_missionRow>();

    public master_missionList(){
        
    }

    public override void SetRow(string source)
    {
        var lines = CSVParser.Parse(source);
        foreach(var data in lines)
        {
            // Thirteen columns are read in a fixed order. Blank int cells such as
            // parent_mission_id or is_published become 0, so after loading a blank cell and an
            // explicit 0 look the same.
            var row = new master_missionRow
            {
                id = data[0].Length > 0 ? Convert.ToInt32(data[0]) : 0,
                period_type = data[1],
                mission_group_id = data[2].Length > 0 ? Convert.ToInt32(data[2]) : 0,
                specified_id = data[3].Length > 0 ? Convert.ToInt32(data[3]) : 0,
                threshold_number = data[4].Length > 0 ? Convert.ToInt32(data[4]) : 0,
                parent_mission_id = data[5].Length > 0 ? Convert.ToInt32(data[5]) : 0,
                release_type = data[6],
                started_at = data[7],
                finished_at = data[8],
                closed_at = data[9],
                is_published = data[10].Length > 0 ? Convert.ToInt32(data[10]) : 0,
                order_num = data[11].Length > 0 ? Convert.ToInt32(data[11]) : 0,
                description = data[12],
            };
            // Missions from every group share one dictionary, so the last record with a given id
            // wins.
            Data[row.id] = row;
        }
    }

    public master_missionRow GetRow(int index)
    {
        if (Data.ContainsKey(index)) {
			return Data[index];
		}
		return null;
    }
}
