/*
 * Loads chat room rows keyed by id, with room_type and is_default read as integers and name and
 * caption kept as text. GetRow returns null for an id that was not loaded.
 */
using System.Collections.Generic;
using UnityEngine;

public class master_chat_roomRow : BaseTableRow {
	public int    id;
	public int    room_type;
	public int    is_default;
	public string name;
	public string caption;
}

public class master_chat_roomList : BaseTableList {

	public Dictionary<int, master_chat_roomRow> Data = new Dictionary<int, master_chat_roomRow>();
	
	public override void SetRow (string source)
	{
		foreach(var columns in CSVParser.Parse(source)){
			// is_default is stored as an int, not a bool, so a blank cell yields 0 and any nonzero
			// value passes through unchanged.
			master_chat_roomRow item = new master_chat_roomRow{id=columns[0].Length>0?System.Convert.ToInt32(columns[0]):0,room_type=columns[1].Length>0?System.Convert.ToInt32(columns[1]):0,is_default=columns[2].Length>0?System.Convert.ToInt32(columns[2]):0,name=columns[3],caption=columns[4],};
			Data[item.id] = item;
		}
	}
	
	public master_chat_roomRow GetRow(int index)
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
