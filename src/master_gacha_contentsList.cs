/*
 * Parses gacha content records into master_gacha_contentsRow objects stored by id. Each row holds
 * a gacha id, unit, item and equipment ids, a drop ratio and amounts.
 */
using System;
using System.Collections.Generic;

public class master_gacha_contentsRow : BaseTableRow
{
	public int id;
	public int gacha_id;
	public int unit_id;
	public int item_id;
	public int equipment_id;
	public int drop_ratio;
	public int drop_unit_grade_id;
	public int drop_item_amount;
    /// <summary>
    /// This is the only float column. It is read with the invariant culture, and a blank cell
    /// leaves it at 0.
    /// </summary>
    public float specified_effect_value;
}

public class master_gacha_contentsList : BaseTableList
{
    public Dictionary<int, master_gacha_contentsRow> Data = new Dictionary<int, master_gacha_contentsRow>();

    public master_gacha_contentsList(){
        
    }

    public override void SetRow(string source)
    {
        var lines = CSVParser.Parse(source);
        foreach(var data in lines)
        {
            // Nine columns are read by position. Blank unit_id, item_id or equipment_id cells
            // become 0, so a row that names only an item reads as 0 for the other two ids.
            var row = new master_gacha_contentsRow
            {
                id = data[0].Length > 0 ? Convert.ToInt32(data[0]) : 0,
                gacha_id = data[1].Length > 0 ? Convert.ToInt32(data[1]) : 0,
                unit_id = data[2].Length > 0 ? Convert.ToInt32(data[2]) : 0,
                item_id = data[3].Length > 0 ? Convert.ToInt32(data[3]) : 0,
                equipment_id = data[4].Length > 0 ? Convert.ToInt32(data[4]) : 0,
                drop_ratio = data[5].Length > 0 ? Convert.ToInt32(data[5]) : 0,
                drop_unit_grade_id = data[6].Length > 0 ? Convert.ToInt32(data[6]) : 0,
                drop_item_amount = data[7].Length > 0 ? Convert.ToInt32(data[7]) : 0,
                specified_effect_value = data[8].Length > 0 ? Convert.ToSingle(data[8], System.Globalization.CultureInfo.InvariantCulture) : 0
            };
            // The key is the content id, so the rows of one gacha are spread across many keys, and
            // a repeated id replaces the earlier entry.
            Data[row.id] = row;
        }
    }

    public master_gacha_contentsRow GetRow(int index)
    {
        master_gacha_contentsRow row;
        return Data.TryGetValue(index, out row) ? row : null;
    }
}
