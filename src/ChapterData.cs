/*
 * Loads chapters keyed by integer id, each with a title, summary and start_at text; GetRow returns
 * null for unknown ids.
 */
using System.Collections.Generic;
using UnityEngine;

public class chapterRow : BaseTableRow {
	public int    id;
	public string title;
	public string summary;
	public string start_at;
}

public class chapterList : BaseTableList {

	public Dictionary<int, chapterRow> Data = new Dictionary<int, chapterRow>();
	
	public override void SetRow (string source)
	{
		foreach(var columns in CSVParser.Parse(source)){
			// start_at stays a string; nothing here parses it as a date or time, so callers must
			// convert it themselves.
			chapterRow item = new chapterRow{id=columns[0].Length>0?System.Convert.ToInt32(columns[0]):0,title=columns[1],summary=columns[2],start_at=columns[3],};
			Data[item.id] = item;
		}
	}
	
	public chapterRow GetRow(int index)
	{
		chapterRow item = null;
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
