/*
 * Turns gacha CSV records into master_gachaRow objects keyed by id, and looks them up with
 * TryGetValue, which gives null for unknown ids. The seventeen columns are read in a fixed order,
 * so the CSV column order and the initializer below must change together.
 */
using System;
using System.Collections.Generic;

public class master_gachaRow : BaseTableRow
{
	public int id;
	public string title;
	public string gacha_type;
	public int order_number;
	public int limit_count;
	public int is_continuous_only;
	public int daily_free_count;
	public int free_waiting_time;
	public int use_amount;
	public int use_item_id;
	public string gacha_continuous_reward_type;
	public int gacha_continuous_reward_id;
	public int gacha_continuous_reward_amount;
	public int continuous_discount_rate;
	public string sales_point_text;
	/// <summary>
	/// started_at and finished_at keep the raw column text. Nothing here parses them as dates, so
	/// an empty cell gives an empty string.
	/// </summary>
	public string started_at;
	public string finished_at;
}

public class master_gachaList : BaseTableList
{
    public Dictionary<int, master_gachaRow> Data = new Dictionary<int, master_gachaRow>();

    public master_gachaList(){
        
    }

    public override void SetRow(string source)
    {
        var lines = CSVParser.Parse(source);
        foreach(var data in lines)
        {
            // Blank numeric cells become 0, so a gacha with no limit_count or daily_free_count
            // entry reads as 0 rather than as missing. A cell such as 10.0 in an int column makes
            // Convert.ToInt32 throw.
            var row = new master_gachaRow
            {
                id = data[0].Length > 0 ? Convert.ToInt32(data[0]) : 0,
                title = data[1],
                gacha_type = data[2],
                order_number = data[3].Length > 0 ? Convert.ToInt32(data[3]) : 0,
                limit_count = data[4].Length > 0 ? Convert.ToInt32(data[4]) : 0,
                is_continuous_only = data[5].Length > 0 ? Convert.ToInt32(data[5]) : 0,
                daily_free_count = data[6].Length > 0 ? Convert.ToInt32(data[6]) : 0,
                free_waiting_time = data[7].Length > 0 ? Convert.ToInt32(data[7]) : 0,
                use_amount = data[8].Length > 0 ? Convert.ToInt32(data[8]) : 0,
                use_item_id = data[9].Length > 0 ? Convert.ToInt32(data[9]) : 0,
                gacha_continuous_reward_type = data[10],
                gacha_continuous_reward_id = data[11].Length > 0 ? Convert.ToInt32(data[11]) : 0,
                gacha_continuous_reward_amount = data[12].Length > 0 ? Convert.ToInt32(data[12]) : 0,
                continuous_discount_rate = data[13].Length > 0 ? Convert.ToInt32(data[13]) : 0,
                sales_point_text = data[14],
                started_at = data[15],
                finished_at = data[16]
            };
            // When ids repeat, the last record read is kept.
            Data[row.id] = row;
        }
    }

    public master_gachaRow GetRow(int index)
    {
        master_gachaRow row;
        return Data.TryGetValue(index, out row) ? row : null;
    }
}
