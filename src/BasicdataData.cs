/*
 * Loads rows of id, name, type and value from CSV, with value kept as text whatever type holds;
 * GetRow looks rows up by id and yields null when missing.
 */
using System.Collections.Generic;
using UnityEngine;

public class basicdataRow : BaseTableRow {
	public int    id;
	public string name;
	public string type;
	public string value;
}

public class basicdataList : BaseTableList {

	public Dictionary<int, basicdataRow> Data = new Dictionary<int, basicdataRow>();
	
	public override void SetRow (string source)
	{
		foreach(var columns in CSVParser.Parse(source)){
			// Only id is converted; a non-numeric id makes Convert.ToInt32 throw a FormatException
			// and stops the load, with earlier rows already in Data.
			basicdataRow item = new basicdataRow{id=columns[0].Length>0?System.Convert.ToInt32(columns[0]):0,name=columns[1],type=columns[2],value=columns[3],};
			Data[item.id] = item;
		}
	}
	
	public basicdataRow GetRow(int index)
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
