/*
 * Loads continent rows keyed by id, pairing a castle name and object and scene names with three
 * integer fields: facility_count, next_rankup_step and add_island. GetRow returns null when the id
 * was never loaded.
 */
using System.Collections.Generic;
using UnityEngine;

public class continentRow : BaseTableRow {
	public int    id;
	public string castle_name;
	public int    facility_count;
	public int    next_rankup_step;
	public int    add_island;
	public string object_name;
	public string scene_name;
}

public class continentList : BaseTableList {

	public Dictionary<int, continentRow> Data = new Dictionary<int, continentRow>();
	
	public override void SetRow (string source)
	{
		foreach(var columns in CSVParser.Parse(source)){
			// Blank integer cells read as 0, so a missing next_rankup_step cannot be told apart
			// from an explicit 0.
			continentRow item = new continentRow{id=columns[0].Length>0?System.Convert.ToInt32(columns[0]):0,castle_name=columns[1],facility_count=columns[2].Length>0?System.Convert.ToInt32(columns[2]):0,next_rankup_step=columns[3].Length>0?System.Convert.ToInt32(columns[3]):0,add_island=columns[4].Length>0?System.Convert.ToInt32(columns[4]):0,object_name=columns[5],scene_name=columns[6],};
			Data[item.id] = item;
		}
	}
	
	public continentRow GetRow(int index)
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
