/*
 * Loads reward detail rows keyed by their own id; each names a reward_group_id, an item id and an
 * amount. Finding every item of one group means scanning the values in Data, since GetRow only
 * looks up by id.
 */
using System.Collections.Generic;
using UnityEngine;

public class master_colosseo_ranking_reward_detailRow : BaseTableRow {
	public int id;
	public int reward_group_id;
	public int reward_item_id;
	public int reward_item_amount;
}

public class master_colosseo_ranking_reward_detailList : BaseTableList {

	public Dictionary<int, master_colosseo_ranking_reward_detailRow> Data = new Dictionary<int, master_colosseo_ranking_reward_detailRow>();
	
	public override void SetRow (string source)
	{
		foreach(var columns in CSVParser.Parse(source)){
			// All four columns are integers, and a blank cell becomes 0, so a blank amount reads
			// as 0.
			master_colosseo_ranking_reward_detailRow item = new master_colosseo_ranking_reward_detailRow{id=columns[0].Length>0?System.Convert.ToInt32(columns[0]):0,reward_group_id=columns[1].Length>0?System.Convert.ToInt32(columns[1]):0,reward_item_id=columns[2].Length>0?System.Convert.ToInt32(columns[2]):0,reward_item_amount=columns[3].Length>0?System.Convert.ToInt32(columns[3]):0,};
			Data[item.id] = item;
		}
	}
	
	public master_colosseo_ranking_reward_detailRow GetRow(int index)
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
