/*
 * Loads item records into master_itemRow objects under 64-bit ids and returns them by id, or null
 * when absent. This table is keyed by long, unlike the int keys of the other tables.
 */
using System;
using System.Collections.Generic;

public class master_itemRow : BaseTableRow
{
	/// <summary>
	/// The id is a long, so a value beyond the int range, such as 3000000000, parses through
	/// Convert.ToInt64 without overflow.
	/// </summary>
	public long id;
	public string name;
	public string category;
	public string effect_type;
	public string description;
	public int effect_value;
	public int expiration_minutes;
	public float platform_coin_rate;
	public int rarity;
}

public class master_itemList : BaseTableList
{
    public Dictionary<long, master_itemRow> Data = new Dictionary<long, master_itemRow>();

    public master_itemList(){
        
    }

    public override void SetRow(string source)
    {
        var lines = CSVParser.Parse(source);
        foreach(var data in lines)
        {
            // Nine columns are read by position. effect_value and expiration_minutes are whole
            // numbers, platform_coin_rate is a float read with the invariant culture, and blanks
            // give 0.
            var row = new master_itemRow
            {
                id = data[0].Length > 0 ? Convert.ToInt64(data[0]) : 0,
                name = data[1],
                category = data[2],
                effect_type = data[3],
                description = data[4],
                effect_value = data[5].Length > 0 ? Convert.ToInt32(data[5]) : 0,
                expiration_minutes = data[6].Length > 0 ? Convert.ToInt32(data[6]) : 0,
                platform_coin_rate = data[7].Length > 0 ? Convert.ToSingle(data[7], System.Globalization.CultureInfo.InvariantCulture) : 0,
                rarity = data[8].Length > 0 ? Convert.ToInt32(data[8]) : 0,
            };
            Data[row.id] = row;
        }
    }

    /// <summary>
    /// Takes a long. An int argument widens implicitly, so callers holding int ids can pass them
    /// directly.
    /// </summary>
    public master_itemRow GetRow(long index)
    {
        master_itemRow row;
        return Data.TryGetValue(index, out row) ? row : null;
    }
}
