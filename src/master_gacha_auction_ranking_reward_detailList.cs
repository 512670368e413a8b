/*
 * Loads ranking reward detail records into rows keyed by their own id. Each row ties a gacha id
 * and a reward item id and amount to an upper and a lower rank limit.
 */
using System;
using System.Collections.Generic;

public class master_gacha_auction_ranking_reward_detailRow : BaseTableRow
{
	public int id;
	public int gacha_id;
	public int reward_item_id;
	public int reward_item_amount;
	public int upper_limit_rank;
	public int lower_limit_rank;
}

public class master_gacha_auction_ranking_reward_detailList : BaseTableList
{
    public Dictionary<int, master_gacha_auction_ranking_reward_detailRow> Data = new Dictionary<int, master_gacha_auction_ranking_reward_detailRow>();

    public master_gacha_auction_ranking_reward_detailList(){
        
    }

    public override void SetRow(string source)
    {
        var lines = CSVParser.Parse(source);
        foreach(var data in lines)
        {
            // All six columns are integers, and a blank one reads as 0. For example,
            // 4,9,300,50,1,10 gives gacha_id 9, reward_item_id 300, reward_item_amount 50,
            // upper_limit_rank 1 and lower_limit_rank 10.
            var row = new master_gacha_auction_ranking_reward_detailRow
            {
                id = data[0].Length > 0 ? Convert.ToInt32(data[0]) : 0,
                gacha_id = data[1].Length > 0 ? Convert.ToInt32(data[1]) : 0,
                reward_item_id = data[2].Length > 0 ? Convert.ToInt32(data[2]) : 0,
                reward_item_amount = data[3].Length > 0 ? Convert.ToInt32(data[3]) : 0,
                upper_limit_rank = data[4].Length > 0 ? Convert.ToInt32(data[4]) : 0,
                lower_limit_rank = data[5].Length > 0 ? Convert.ToInt32(data[5]) : 0
            };
            // Rows are keyed by row id, not by gacha_id, so finding every reward of one gacha
            // means scanning Data.Values.
            Data[row.id] = row;
        }
    }

    public master_gacha_auction_ranking_reward_detailRow GetRow(int index)
    {
        master_gacha_auction_ranking_reward_detailRow row;
        return Data.TryGetValue(index, out row) ? row : null;
    }
}
