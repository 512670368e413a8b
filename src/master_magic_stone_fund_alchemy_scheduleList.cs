/*
 * Holds alchemy schedule rows keyed by id, each an id with open and close date text. GetRow
 * returns a row, or null when the id is absent.
 */
using System;
using System.Collections.Generic;

public class master_magic_stone_fund_alchemy_scheduleRow : BaseTableRow
{
	public int id;
	public string open_date;
	public string close_date;
}

public class master_magic_stone_fund_alchemy_scheduleList : BaseTableList
{
    public Dictionary<int, master_magic_stone_fund_alchemy_scheduleRow> Data = new Dictionary<int, master_magic_stone_fund_alchemy_scheduleRow>();

    public master_magic_stone_fund_alchemy_scheduleList(){
        
    }

    public override void SetRow(string source)
    {
        var lines = CSVParser.Parse(source);
        foreach(var data in lines)
        {
            // The dates are copied as raw strings, and only the id column is converted. A blank id
            // becomes 0.
            var row = new master_magic_stone_fund_alchemy_scheduleRow
            {
                id = data[0].Length > 0 ? Convert.ToInt32(data[0]) : 0,
                open_date = data[1],
                close_date = data[2]
            };
            Data[row.id] = row;
        }
    }

    public master_magic_stone_fund_alchemy_scheduleRow GetRow(int index)
    {
		// An absent id gives null rather than a KeyNotFoundException.
		if (Data.ContainsKey(index)) {
			return Data[index];
		}
		return null;
    }
}
