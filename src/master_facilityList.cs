/*
 * Maps facility CSV records onto master_facilityRow and keeps them in a dictionary keyed by id.
 * The row has nineteen columns that mix ids, counts, free text and float rates. SetRow adds or
 * replaces entries without clearing the old ones, and GetRow returns the stored row or null.
 */
using System;
using System.Collections.Generic;

public class master_facilityRow : BaseTableRow
{
	public int id;
	public string name;
	public string effect_type;
	public int unlock_contents_level;
	public string unlock_contents_name;
	public string resource_name;
	public int time_to_live;
	public string target_product;
	public int target_item_id;
	public int product_store_amount;
	/// <summary>
	/// Float parsed with the invariant culture's decimal point.
	/// </summary>
	public float producted_amount_per_minute;
	public string max_up_param;
	public int max_up_value;
	public string buff_status_type;
	public string buff_status_scope;
    /// <summary>
    /// Like buff_status_value, growth_value is filled from a float column parsed with the invariant
    /// culture, so the source must use a point as its decimal mark.
    /// </summary>
    public float buff_status_value;
    public float growth_value;
    public string description;
    public string img_icon;
}

public class master_facilityList : BaseTableList
{
    public Dictionary<int, master_facilityRow> Data = new Dictionary<int, master_facilityRow>();

    public master_facilityList(){
        
    }

    public override void SetRow(string source)
    {
        var lines = CSVParser.Parse(source);
        foreach(var data in lines)
        {
            // Columns 0 to 18 are read by position, so each record must hold at least nineteen
            // fields. String columns such as target_product and max_up_param are kept raw. Integer
            // columns go through Convert.ToInt32, which throws on text that is not a whole number.
            var row = new master_facilityRow
            {
                id = data[0].Length > 0 ? Convert.ToInt32(data[0]) : 0,
                name = data[1],
                effect_type = data[2],
                unlock_contents_level = data[3].Length > 0 ? Convert.ToInt32(data[3]) : 0,
                unlock_contents_name = data[4],
                resource_name = data[5],
                time_to_live = data[6].Length > 0 ? Convert.ToInt32(data[6]) : 0,
                target_product = data[7],
                target_item_id = data[8].Length > 0 ? Convert.ToInt32(data[8]) : 0,
                product_store_amount = data[9].Length > 0 ? Convert.ToInt32(data[9]) : 0,
                producted_amount_per_minute = data[10].Length > 0 ? Convert.ToSingle(data[10], System.Globalization.CultureInfo.InvariantCulture) : 0,
                max_up_param = data[11],
                max_up_value = data[12].Length > 0 ? Convert.ToInt32(data[12]) : 0,
                buff_status_type = data[13],
                buff_status_scope = data[14],
                buff_status_value = data[15].Length > 0 ? Convert.ToSingle(data[15], System.Globalization.CultureInfo.InvariantCulture) : 0,
                growth_value = data[16].Length > 0 ? Convert.ToSingle(data[16], System.Globalization.CultureInfo.InvariantCulture) : 0,
                description = data[17],
                img_icon = data[18]
            };
            // A later record with the same id replaces the earlier facility, and a blank id puts
            // the row under key 0.
            Data[row.id] = row;
        }
    }

    public master_facilityRow GetRow(int index)
    {
        master_facilityRow row;
        return Data.TryGetValue(index, out row) ? row : null;
    }
}
