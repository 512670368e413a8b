/*
 * Reads mining fund records into master_magic_stone_fund_miningRow objects, but stores them by
 * facility_id rather than by their own id. GetRow therefore expects a facility id.
 */
using System;
using System.Collections.Generic;

public class master_magic_stone_fund_miningRow : BaseTableRow
{
	public int id;
	public int facility_id;
	public int daily_reward_item_id;
	public int daily_reward_item_amount;
	public int required_pfcoin_amount;
	public int active_days;
}

public class master_magic_stone_fund_miningList : BaseTableList
{
    public Dictionary<int, master_magic_stone_fund_miningRow> Data = new Dictionary<int, master_magic_stone_fund_miningRow>();

    public master_magic_stone_fund_miningList(){
        
    }

    public override void SetRow(string source)
    {
        var lines = CSVParser.Parse(source);
        foreach(var data in lines)
        {
            // All six columns are integers, and blanks read as 0. The row's id is still parsed and
            // kept on the object, even though it is not the key.
            var row = new master_magic_stone_fund_miningRow
            {
                id = data[0].Length > 0 ? Convert.ToInt32(data[0]) : 0,
                facility_id = data[1].Length > 0 ? Convert.ToInt32(data[1]) : 0,
                daily_reward_item_id = data[2].Length > 0 ? Convert.ToInt32(data[2]) : 0,
                daily_reward_item_amount = data[3].Length > 0 ? Convert.ToInt32(data[3]) : 0,
                required_pfcoin_amount = data[4].Length > 0 ? Convert.ToInt32(data[4]) : 0,
                active_days = data[5].Length > 0 ? Convert.ToInt32(data[5]) : 0
            };
            // Two records for the same facility overwrite each other, and a record with a blank
            // facility_id goes under key 0. For the record 2,15,300,100,980,30, GetRow(15) returns
            // it, while GetRow(2) finds it only if some record has facility_id 2.
            Data[row.facility_id] = row;
        }
    }

    public master_magic_stone_fund_miningRow GetRow(int index)
    {
        master_magic_stone_fund_miningRow row;
        return Data.TryGetValue(index, out row) ? row : null;
    }
}
