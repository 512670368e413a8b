using System;
using System.Collections.Generic;

/// <summary>A ranking row; player_type 0 is a real player.</summary>
[Serializable]
public class RankData
{
	public int rank;
	public int player_id;
	public string name = string.Empty;
	public int level;
	public int player_type;
	public int recommend_unit_id;
	public int total_power;
}

/// <summary>A ranking reply: the rows around the player and the top rows.</summary>
[Serializable]
public class RankGetListData
{
	public List<RankData> self;
	public List<RankData> top;
}

/// <summary>What a gacha ranking reward gave.</summary>
[Serializable]
public class GachaRankingRewardList
{
	public List<GachaItem> item;
	public List<GachaUnit> unit;
}
