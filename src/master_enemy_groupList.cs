/*
 * Reads enemy group records into rows that each hold five enemy id slots, keyed by the group id,
 * and returns a group by id or null.
 */
using System;
using System.Collections.Generic;

public class master_enemy_groupRow : BaseTableRow
{
	public int id;
	public int enemy_id_1;
	public int enemy_id_2;
	public int enemy_id_3;
	public int enemy_id_4;
	public int enemy_id_5;
}

public class master_enemy_groupList : BaseTableList
{
    public Dictionary<int, master_enemy_groupRow> Data = new Dictionary<int, master_enemy_groupRow>();

    public master_enemy_groupList(){
        
    }

    public override void SetRow(string source)
    {
        var lines = CSVParser.Parse(source);
        foreach(var data in lines)
        {
            // Six columns are read by position. A blank slot becomes 0, so the record 7,101,102,,,
            // gives enemy_id_1 101, enemy_id_2 102 and 0 in the other three slots.
            var row = new master_enemy_groupRow
            {
                id = data[0].Length > 0 ? Convert.ToInt32(data[0]) : 0,
                enemy_id_1 = data[1].Length > 0 ? Convert.ToInt32(data[1]) : 0,
                enemy_id_2 = data[2].Length > 0 ? Convert.ToInt32(data[2]) : 0,
                enemy_id_3 = data[3].Length > 0 ? Convert.ToInt32(data[3]) : 0,
                enemy_id_4 = data[4].Length > 0 ? Convert.ToInt32(data[4]) : 0,
                enemy_id_5 = data[5].Length > 0 ? Convert.ToInt32(data[5]) : 0
            };
            // A repeated group id overwrites the earlier row, so the last record is kept.
            Data[row.id] = row;
        }
    }

    public master_enemy_groupRow GetRow(int index)
    {
		if (Data.ContainsKey(index)) {
			return Data[index];
		}
		return null;
    }
}
