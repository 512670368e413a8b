/*
 * Reads grade records into master_gradeRow objects keyed by id and serves them through GetRow,
 * which gives null for ids that were not loaded.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Grade row; growth_factor is a float read with the invariant culture.
/// </summary>
public class master_gradeRow : BaseTableRow
{
	public int id;
	public int grade_number;
	public int sub_grade_number;
	public string sub_grade_color;
	public string name_en;
	public string name_ja;
	public float growth_factor;
	public int next_fragment_count;
	public int total_fragment_count;
}

public class master_gradeList : BaseTableList
{
    public Dictionary<int, master_gradeRow> Data = new Dictionary<int, master_gradeRow>();

    public master_gradeList(){
        
    }

    public override void SetRow(string source)
    {
        var lines = CSVParser.Parse(source);
        foreach(var data in lines)
        {
            // Nine columns are read in order. Text columns such as sub_grade_color and the two
            // names are copied unchanged, and blanks in int columns become 0. A growth_factor cell
            // of 1.25 becomes 1.25f whatever the device locale is.
            var row = new master_gradeRow
            {
                id = data[0].Length > 0 ? Convert.ToInt32(data[0]) : 0,
                grade_number = data[1].Length > 0 ? Convert.ToInt32(data[1]) : 0,
                sub_grade_number = data[2].Length > 0 ? Convert.ToInt32(data[2]) : 0,
                sub_grade_color = data[3],
                name_en = data[4],
                name_ja = data[5],
                growth_factor = data[6].Length > 0 ? Convert.ToSingle(data[6], System.Globalization.CultureInfo.InvariantCulture) : 0,
                next_fragment_count = data[7].Length > 0 ? Convert.ToInt32(data[7]) : 0,
                total_fragment_count = data[8].Length > 0 ? Convert.ToInt32(data[8]) : 0
            };
            // A later record with the same id overwrites the earlier one. SetRow never empties
            // Data, so loading a second source merges it into the first.
            Data[row.id] = row;
        }
    }

    public master_gradeRow GetRow(int index)
    {
        master_gradeRow row;
        return Data.TryGetValue(index, out row) ? row : null;
    }
}
