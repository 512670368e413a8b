/*
 * Maps a player level to a count read from two integer CSV columns, keyed by level, so GetRow
 * takes a level rather than a row position and returns null when that level was not loaded.
 */
using System.Collections.Generic;
using UnityEngine;

public class ap_recoveryRow : BaseTableRow {
	public int player_level;
	public int count;
}

public class ap_recoveryList : BaseTableList {

	public Dictionary<int, ap_recoveryRow> Data = new Dictionary<int, ap_recoveryRow>();
	
	public override void SetRow (string source)
	{
		foreach(var columns in CSVParser.Parse(source)){
			ap_recoveryRow item = new ap_recoveryRow{player_level=columns[0].Length>0?System.Convert.ToInt32(columns[0]):0,count=columns[1].Length>0?System.Convert.ToInt32(columns[1]):0,};
			// Blank level cells all map to key 0, and a later row with the same level replaces the
			// earlier one.
			Data[item.player_level] = item;
		}
	}
	
	public ap_recoveryRow GetRow(int index)
	{
		ap_recoveryRow item = null;
		if(Data.TryGetValue(index, out item))
		{
			return item;
		}
		else
		{
			return null;
		}
	}
	
}
