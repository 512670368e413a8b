/*
 * Converts item drop records into master_item_dropRow objects keyed by id. Each row ties a wave id
 * to an item or equipment id, a drop rate, a count range and two crown rates.
 */
using System;
using System.Collections.Generic;

public class master_item_dropRow : BaseTableRow
{
	public int id;
	public int wave_id;
	public int item_id;
	public int equipment_id;
	public int drop_rate;
	public string treasure_box_type;
	public int min_count;
	public int max_count;
	/// <summary>
	/// gold_crown_rate and silver_crown_rate are floats read with the invariant culture, while
	/// drop_rate is an integer.
	/// </summary>
	public float gold_crown_rate;
	public float silver_crown_rate;
}

public class master_item_dropList : BaseTableList
{
    public Dictionary<int, master_item_dropRow> Data = new Dictionary<int, master_item_dropRow>();

    public master_item_dropList(){
        
    }

    public override void SetRow(string source)
    {
        var lines = CSVParser.Parse(source);
        foreach(var data in lines)
        {
            // Ten columns are read by position, and treasure_box_type stays as text. For example,
            // the fields 8,2,40,,30,,1,3,0.5 and an empty tenth cell give equipment_id 0,
            // min_count 1, max_count 3, gold_crown_rate 0.5f and silver_crown_rate 0.
            var row = new master_item_dropRow
            {
                id = data[0].Length > 0 ? Convert.ToInt32(data[0]) : 0,
                wave_id = data[1].Length > 0 ? Convert.ToInt32(data[1]) : 0,
                item_id = data[2].Length > 0 ? Convert.ToInt32(data[2]) : 0,
                equipment_id = data[3].Length > 0 ? Convert.ToInt32(data[3]) : 0,
                drop_rate = data[4].Length > 0 ? Convert.ToInt32(data[4]) : 0,
                treasure_box_type = data[5],
                min_count = data[6].Length > 0 ? Convert.ToInt32(data[6]) : 0,
                max_count = data[7].Length > 0 ? Convert.ToInt32(data[7]) : 0,
                gold_crown_rate = data[8].Length > 0 ? Convert.ToSingle(data[8], System.Globalization.CultureInfo.InvariantCulture) : 0,
                silver_crown_rate = data[9].Length > 0 ? Convert.ToSingle(data[9], System.Globalization.CultureInfo.InvariantCulture) : 0,
            };
            // When an id repeats, the last record is kept.
            Data[row.id] = row;
        }
    }

    public master_item_dropRow GetRow(int index)
    {
        master_item_dropRow row;
        return Data.TryGetValue(index, out row) ? row : null;
    }
}
