/*
 * Loads facility variation rows keyed by their own id, each pointing at a facility_id with
 * material and texture names. Several rows can share one facility_id, but GetRow finds them only
 * by id, not by facility.
 */
using System.Collections.Generic;
using UnityEngine;

public class facility_variation_rscRow : BaseTableRow {
	public int    id;
	public int    facility_id;
	public string material;
	public string texture;
}

public class facility_variation_rscList : BaseTableList {

	public Dictionary<int, facility_variation_rscRow> Data = new Dictionary<int, facility_variation_rscRow>();
	
	public override void SetRow (string source)
	{
		foreach(var columns in CSVParser.Parse(source)){
			facility_variation_rscRow item = new facility_variation_rscRow{id=columns[0].Length>0?System.Convert.ToInt32(columns[0]):0,facility_id=columns[1].Length>0?System.Convert.ToInt32(columns[1]):0,material=columns[2],texture=columns[3],};
			// A blank id becomes key 0, and later duplicates replace earlier ones.
			Data[item.id] = item;
		}
	}
	
	public facility_variation_rscRow GetRow(int index)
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
