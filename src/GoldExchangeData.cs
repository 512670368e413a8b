/*
 * Maps a player level to an exchange count and a gold amount, all three columns parsed as integers
 * and keyed by level.
 */
using System.Collections.Generic;
using UnityEngine;

public class gold_exchangeRow : BaseTableRow {
	public int player_level;
	public int count;
	public int gold;
}

public class gold_exchangeList : BaseTableList {

	public Dictionary<int, gold_exchangeRow> Data = new Dictionary<int, gold_exchangeRow>();
	
	public override void SetRow (string source)
	{
		foreach(var columns in CSVParser.Parse(source)){
			gold_exchangeRow item = new gold_exchangeRow{player_level=columns[0].Length>0?System.Convert.ToInt32(columns[0]):0,count=columns[1].Length>0?System.Convert.ToInt32(columns[1]):0,gold=columns[2].Length>0?System.Convert.ToInt32(columns[2]):0,};
			// Example: rows "10,3,500" and "10,4,800" both key on level 10, so Data[10] ends with
			// count 4 and gold 800.
			Data[item.player_level] = item;
		}
	}
	
	public gold_exchangeRow GetRow(int index)
	{
		gold_exchangeRow item = null;
		// Null is returned when the level has no row; no nearest-level fallback is attempted.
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
