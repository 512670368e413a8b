/*
 * Loads records parsed by CSVParser into a dictionary of master_content_groupRow keyed by the
 * first column, and returns rows by that key. SetRow has to run before GetRow can find anything.
 */
using System;
using System.Collections.Generic;

public class master_content_groupList : BaseTableList
{
    public Dictionary<int, master_content_groupRow> Data = new Dictionary<int, master_content_groupRow>();

    public master_content_groupList(){
        
    }

    public override void SetRow(string source)
    {
        var lines = CSVParser.Parse(source);
        foreach(var data in lines)
        {
            var row = new master_content_groupRow
            {
                id = data[0].Length > 0 ? Convert.ToInt32(data[0]) : 0,
                name = data[1],
                type = data[2].Length > 0 ? Convert.ToInt32(data[2]) : 0
            };
            // When an id appears again, the later record replaces the earlier row. A record with
            // an empty id column is stored under key 0.
            Data[row.id] = row;
        }
    }

    public master_content_groupRow GetRow(int index)
    {
        master_content_groupRow row;
        return Data.TryGetValue(index, out row) ? row : null;
    }
}
