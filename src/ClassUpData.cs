/*
 * Loads class growth data from CSV: id, class name, level, four float growth bonuses and a
 * fragment count. Rows are keyed only by id, so two rows for the same class at different levels
 * need distinct ids for both to survive. GetRow returns null for an absent id.
 */
using System.Collections.Generic;
using UnityEngine;

public class class_upRow : BaseTableRow {
	public int   id;
	public string class_name;
	public int   class_level;
	public float growth_health_bonus;
	public float growth_strength_bonus;
	public float growth_intelligence_bonus;
	public float growth_agility_bonus;
	public int   unit_get_fragment_count;
}

public class class_upList : BaseTableList {

	public Dictionary<int, class_upRow> Data = new Dictionary<int, class_upRow>();
	
	public override void SetRow (string source)
	{
		foreach(var columns in CSVParser.Parse(source)){
			// float.Parse uses the invariant culture, so "1.5" reads the same in every locale.
			class_upRow item = new class_upRow{id=columns[0].Length>0?System.Convert.ToInt32(columns[0]):0,class_name=columns[1],class_level=columns[2].Length>0?System.Convert.ToInt32(columns[2]):0,growth_health_bonus=columns[3].Length>0?float.Parse(columns[3], System.Globalization.CultureInfo.InvariantCulture):0,growth_strength_bonus=columns[4].Length>0?float.Parse(columns[4], System.Globalization.CultureInfo.InvariantCulture):0,growth_intelligence_bonus=columns[5].Length>0?float.Parse(columns[5], System.Globalization.CultureInfo.InvariantCulture):0,growth_agility_bonus=columns[6].Length>0?float.Parse(columns[6], System.Globalization.CultureInfo.InvariantCulture):0,unit_get_fragment_count=columns[7].Length>0?System.Convert.ToInt32(columns[7]):0,};
			// Example: a row "3,Knight,2,1.5,,0.25,,40" yields id 3, level 2, health 1.5, strength
			// 0 from the blank cell, intelligence 0.25, agility 0 and 40 fragments; a later row
			// with id 3 replaces it.
			Data[item.id] = item;
		}
	}
	
	public class_upRow GetRow(int index)
	{
		if(Data.ContainsKey(index))
		{
			return Data[index];
		}
		else
		{
			return null;
		}
	}
	
}
