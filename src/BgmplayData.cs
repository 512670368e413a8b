/*
 * String-keyed table pairing an id with a sound name, both taken straight from the CSV cells
 * without conversion.
 */
using System.Collections.Generic;
using UnityEngine;

public class bgmplayRow : BaseTableRow {
	public string id;
	public string sound;
}

public class bgmplayList : BaseTableList {

	public Dictionary<string, bgmplayRow> Data = new Dictionary<string, bgmplayRow>();
	
	public override void SetRow (string source)
	{
		foreach(var columns in CSVParser.Parse(source)){
			bgmplayRow item = new bgmplayRow{id=columns[0],sound=columns[1],};
			// Keys are compared exactly, so "a" and "a " become distinct entries.
			Data[item.id] = item;
		}
	}
	
	public bgmplayRow GetRow(string index)
	{
		// ContainsKey throws ArgumentNullException for a null index, so callers must pass a
		// non-null string.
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
