/*
 * Builds an in-memory table of animation rows from CSV text, keyed by the integer id in the first
 * column. SetRow fills Data one parsed row at a time, and GetRow reads it back, returning null for
 * an id that was never loaded.
 */
using System.Collections.Generic;
using UnityEngine;

public class animationRow : BaseTableRow {
	public int    id;
	public string Battle_Idle;
	public string Walk;
	public string Run;
	public string Damage;
	public string Dead;
	public string Key_Motion;
	public string Union_Key;
	public string Union_Idle;
	public string Union_emo01;
}

public class animationList : BaseTableList {

	public Dictionary<int, animationRow> Data = new Dictionary<int, animationRow>();
	
	public override void SetRow (string source)
	{
		foreach(var columns in CSVParser.Parse(source)){
			// A blank id cell becomes 0 instead of throwing, while the nine name columns are
			// stored as the raw cell strings.
			animationRow item = new animationRow{id=columns[0].Length>0?System.Convert.ToInt32(columns[0]):0,Battle_Idle=columns[1],Walk=columns[2],Run=columns[3],Damage=columns[4],Dead=columns[5],Key_Motion=columns[6],Union_Key=columns[7],Union_Idle=columns[8],Union_emo01=columns[9],};
			// Indexer assignment means a repeated id overwrites the earlier row, so the last one
			// in the source wins.
			Data[item.id] = item;
		}
	}
	
	public animationRow GetRow(int index)
	{
		animationRow item = null;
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
