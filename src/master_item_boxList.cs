/*
 * Builds master_item_boxRow entries from CSV records and stores them by row id. Each entry links a
 * box item id to a contained item id, with a ratio and a level range.
 */
using System;
using System.Collections.Generic;

public class master_item_boxRow : BaseTableRow
{
	public int id;
	public int box_item_id;
	public int item_id;
	public int ratio;
	public int min_level;
	public int max_level;
}

public class master_item_boxList : BaseTableList
{
    public Dictionary<int, master_item_boxRow> Data = new Dictionary<int, master_item_boxRow>();

    public master_item_boxList(){
        
    }

    public override void SetRow(string source)
    {
        var lines = CSVParser.Parse(source);
        foreach(var data in lines)
        {
            // All six columns are integers, and a blank min_level or max_level cell becomes 0.
            var row = new master_item_boxRow
            {
                id = data[0].Length > 0 ? Convert.ToInt32(data[0]) : 0,
                box_item_id = data[1].Length > 0 ? Convert.ToInt32(data[1]) : 0,
                item_id = data[2].Length > 0 ? Convert.ToInt32(data[2]) : 0,
                ratio = data[3].Length > 0 ? Convert.ToInt32(data[3]) : 0,
                min_level = data[4].Length > 0 ? Convert.ToInt32(data[4]) : 0,
                max_level = data[5].Length > 0 ? Convert.ToInt32(data[5]) : 0
            };
            Data[row.id] = row;
        }
    }

    public master_item_boxRow GetRow(int index)
    {
        // A missing id returns null. Keys are row ids, so the rows of one box_item_id have to be
        // gathered from Data.Values.
        if (Data.ContainsKey(index)) {
			return Data[index];
		}
		return null;
    }
}
