/*
 * Builds master_mission_rewardRow objects from CSV records and stores them by reward id. Each
 * names a mission id, a contents type and id, an amount, a unit grade id and an order number.
 */
using System;
using System.Collections.Generic;

public class master_mission_rewardRow : BaseTableRow
{
	public int id;
	public int mission_id;
	public string contents_type;
	public int contents_id;
	public int amount;
	public int unit_grade_id;
	public int order_num;
}

public class master_mission_rewardList : BaseTableList
{
    public Dictionary<int, master_mission_rewardRow> Data = new Dictionary<int, master_mission_rewardRow>();

    public master_mission_rewardList(){
        
    }

    public override void SetRow(string source)
    {
        var lines = CSVParser.Parse(source);
        foreach(var data in lines)
        {
            // Seven columns are read. contents_type is the only text column, and blank numeric
            // cells such as unit_grade_id become 0.
            var row = new master_mission_rewardRow
            {
                id = data[0].Length > 0 ? Convert.ToInt32(data[0]) : 0,
                mission_id = data[1].Length > 0 ? Convert.ToInt32(data[1]) : 0,
                contents_type = data[2],
                contents_id = data[3].Length > 0 ? Convert.ToInt32(data[3]) : 0,
                amount = data[4].Length > 0 ? Convert.ToInt32(data[4]) : 0,
                unit_grade_id = data[5].Length > 0 ? Convert.ToInt32(data[5]) : 0,
                order_num = data[6].Length > 0 ? Convert.ToInt32(data[6]) : 0
            };
            // Rows are keyed by reward id, so the rewards of one mission are found by filtering
            // Data.Values on mission_id.
            Data[row.id] = row;
        }
    }

    public master_mission_rewardRow GetRow(int index)
    {
		if (Data.ContainsKey(index)) {
			return Data[index];
		}
		return null;
    }
}
