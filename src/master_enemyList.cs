/*
 * Defines the enemy row shape and a table that turns each parsed CSV record into a master_enemyRow
 * stored under its id column. A lookup for an id that was never loaded returns null.
 */
using System;
using System.Collections.Generic;

public class master_enemyRow : BaseTableRow
{
	public int id;
	public int unit_id;
	public int is_boss;
	/// <summary>
	/// Parsed with Convert.ToSingle and the invariant culture, so the decimal mark is a point.
	/// </summary>
	public float model_magnification;
	public int level;
	public int grade;
	public string role_icon;
}

public class master_enemyList : BaseTableList
{
    public Dictionary<int, master_enemyRow> Data = new Dictionary<int, master_enemyRow>();

    public master_enemyList(){
        
    }

    public override void SetRow(string source)
    {
        var lines = CSVParser.Parse(source);
        foreach(var data in lines)
        {
            // Columns are read by position from 0 to 6, so each record needs at least seven
            // fields. Empty numeric fields become 0, and a non-numeric field makes Convert throw.
            // For example, the fields 3,12,1,1.5,20,2 and an icon name give id 3, unit_id 12,
            // is_boss 1, model_magnification 1.5f, level 20 and grade 2.
            var row = new master_enemyRow
            {
                id = data[0].Length > 0 ? Convert.ToInt32(data[0]) : 0,
                unit_id = data[1].Length > 0 ? Convert.ToInt32(data[1]) : 0,
                is_boss = data[2].Length > 0 ? Convert.ToInt32(data[2]) : 0,
                model_magnification = data[3].Length > 0 ? Convert.ToSingle(data[3], System.Globalization.CultureInfo.InvariantCulture) : 0,
                level = data[4].Length > 0 ? Convert.ToInt32(data[4]) : 0,
                grade = data[5].Length > 0 ? Convert.ToInt32(data[5]) : 0,
                role_icon = data[6]
            };
            // When an id repeats, the last record read is the one kept.
            Data[row.id] = row;
        }
    }

    public master_enemyRow GetRow(int index)
    {
		if (Data.ContainsKey(index)) {
			return Data[index];
		}
		return null;
    }
}
