/*
 * Builds master_equipmentRow objects from parsed CSV records and stores them by id, so GetRow can
 * return one row, or null when it is absent.
 */
using System;
using System.Collections.Generic;

public class master_equipmentRow : BaseTableRow
{
	public int id;
	public string name;
	public int rarity;
	public string effect_type_en;
	public string effect_type_ja;
	public float effect_value_max;
	public float effect_value_min;
	public int proficiency;
}

public class master_equipmentList : BaseTableList
{
    public Dictionary<int, master_equipmentRow> Data = new Dictionary<int, master_equipmentRow>();

    public master_equipmentList(){
        
    }

    public override void SetRow(string source)
    {
        var lines = CSVParser.Parse(source);
        foreach(var data in lines)
        {
            // Eight columns are read by position. The name and both effect_type strings are copied
            // as they are. The two effect values use the invariant culture, so 0.25 reads as a
            // quarter under any locale. Blank numeric cells fall back to 0.
            var row = new master_equipmentRow
            {
                id = data[0].Length > 0 ? Convert.ToInt32(data[0]) : 0,
                name = data[1],
                rarity = data[2].Length > 0 ? Convert.ToInt32(data[2]) : 0,
                effect_type_en = data[3],
                effect_type_ja = data[4],
                effect_value_max = data[5].Length > 0 ? Convert.ToSingle(data[5], System.Globalization.CultureInfo.InvariantCulture) : 0,
                effect_value_min = data[6].Length > 0 ? Convert.ToSingle(data[6], System.Globalization.CultureInfo.InvariantCulture) : 0,
                proficiency = data[7].Length > 0 ? Convert.ToInt32(data[7]) : 0
            };
            Data[row.id] = row;
        }
    }

    public master_equipmentRow GetRow(int index)
    {
		// Returns null instead of throwing when the id was never loaded, so callers must check the
		// result.
		if (Data.ContainsKey(index)) {
			return Data[index];
		}
		return null;
    }
}
