/*
 * Loads reward groups keyed by id, each with an upper_limit_rank and a lower_limit_rank. Nothing
 * here checks that the two bounds are ordered or that groups do not overlap, and GetRow takes a
 * group id, not a rank.
 */
using System.Collections.Generic;
using UnityEngine;

public class master_colosseo_ranking_reward_groupRow : BaseTableRow {
	public int id;
	public int upper_limit_rank;
	public int lower_limit_rank;
}

public class master_colosseo_ranking_reward_groupList : BaseTableList {

	public Dictionary<int, master_colosseo_ranking_reward_groupRow> Data = new Dictionary<int, master_colosseo_ranking_reward_groupRow>();
	
	public override void SetRow (string source)
	{
		foreach(var columns in CSVParser.Parse(source)){
			// Blank bounds become 0, which a caller comparing ranks sees as an ordinary value.
			master_colosseo_ranking_reward_groupRow item = new master_colosseo_ranking_reward_groupRow{id=columns[0].Length>0?System.Convert.ToInt32(columns[0]):0,upper_limit_rank=columns[1].Length>0?System.Convert.ToInt32(columns[1]):0,lower_limit_rank=columns[2].Length>0?System.Convert.ToInt32(columns[2]):0,};
			Data[item.id] = item;
		}
	}
	
	public master_colosseo_ranking_reward_groupRow GetRow(int index)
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
