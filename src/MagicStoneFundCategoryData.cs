/*
 * Loads category rows keyed by id with started_at and finished_at kept as raw strings; nothing
 * here parses or compares them, so any period check is left to callers.
 */
using System.Collections.Generic;
using UnityEngine;

public class magic_stone_fund_categoryRow : BaseTableRow {
	public int    id;
	public string started_at;
	public string finished_at;
}

public class magic_stone_fund_categoryList : BaseTableList {

	public Dictionary<int, magic_stone_fund_categoryRow> Data = new Dictionary<int, magic_stone_fund_categoryRow>();
	
	public override void SetRow (string source)
	{
		foreach(var columns in CSVParser.Parse(source)){
			// Blank start or finish cells stay as zero-length strings rather than null.
			magic_stone_fund_categoryRow item = new magic_stone_fund_categoryRow{id=columns[0].Length>0?System.Convert.ToInt32(columns[0]):0,started_at=columns[1],finished_at=columns[2],};
			Data[item.id] = item;
		}
	}
	
	public magic_stone_fund_categoryRow GetRow(int index)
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
