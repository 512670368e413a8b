/*
 * Maps an equipment id to an atlas name and icon name, both stored as given in the CSV; GetRow
 * returns null for an unknown id.
 */
using System.Collections.Generic;
using UnityEngine;

public class equipment_iconRow : BaseTableRow {
	public int    id;
	public string atlas_name;
	public string icon_name;
}

public class equipment_iconList : BaseTableList {

	public Dictionary<int, equipment_iconRow> Data = new Dictionary<int, equipment_iconRow>();
	
	public override void SetRow (string source)
	{
		foreach(var columns in CSVParser.Parse(source)){
			equipment_iconRow item = new equipment_iconRow{id=columns[0].Length>0?System.Convert.ToInt32(columns[0]):0,atlas_name=columns[1],icon_name=columns[2],};
			// Repeated ids overwrite, so only the last icon row for an id is kept.
			Data[item.id] = item;
		}
	}
	
	public equipment_iconRow GetRow(int index)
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
