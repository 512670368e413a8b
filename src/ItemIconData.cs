/*
 * Maps an item id to atlas and icon names from three CSV columns; GetRow returns null for ids that
 * were not loaded.
 */
using System.Collections.Generic;
using UnityEngine;

public class item_iconRow : BaseTableRow {
	public int    id;
	public string atlas_name;
	public string icon_name;
}

public class item_iconList : BaseTableList {

	public Dictionary<int, item_iconRow> Data = new Dictionary<int, item_iconRow>();
	
	public override void SetRow (string source)
	{
		foreach(var columns in CSVParser.Parse(source)){
			// Only column 0 is converted; a non-numeric id throws and aborts the rest of the
			// source.
			item_iconRow item = new item_iconRow{id=columns[0].Length>0?System.Convert.ToInt32(columns[0]):0,atlas_name=columns[1],icon_name=columns[2],};
			Data[item.id] = item;
		}
	}
	
	public item_iconRow GetRow(int index)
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
