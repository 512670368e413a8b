/*
 * Serializable ranking data: a player's rank and best record, reward tiers bounded by upper and
 * lower with item rewards, and a ranking paired with best-record reward ids.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class Ranking {
    public int playerRank;
    public int bestRecord;
}

[Serializable]
public class RankingReward {
	public int upper;
	public int lower;
	/// <summary>
	/// Each detail pairs an item id with an amount.
	/// </summary>
	public List<RankingRewardDetail> rewards;
}
[Serializable]
public class RankingRewardDetail {
	public int item_id;
	public int amount;
}

[Serializable]
public class RankingRewardList {
	public Ranking ranking;
	public List<int> bestRecordRewards;
}
