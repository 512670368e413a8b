using System;
using System.Collections.Generic;

/// <summary>Which of the three dark-matter flasks are already opened.</summary>
[Serializable]
public class OpenRewardData
{
	public bool pot_1;
	public bool pot_2;
	public bool pot_3;
}

/// <summary>The mining camp: the player's mining facilities and, per facility, the price to release it.</summary>
[Serializable]
public class MiningCampTopData
{
	[Serializable]
	public class Info
	{
		public int facility_id;
		public int remaining;
	}

	public List<PlayerFacility> facility;
	public List<Info> info;
}

/// <summary>The super alchemy of the magic stone fund.</summary>
[Serializable]
public class MSFundAlchemyTop
{
	public string started_at = string.Empty;
	public string finished_at = string.Empty;
	public bool is_shortage;
	public int rest_make_count;
	public int require_coin_count;
	public int lower_count;
	public int upper_lower_count;
	public int shortage_coin_count;
}

/// <summary>The level bonus of the magic stone fund; magic_stone_fund_level_bonus is 1 once bought.</summary>
[Serializable]
public class MSFundLevelBounsTop
{
	public int level_bonus_open_cost;
	public int level_bonus_open_vip;
	public int magic_stone_fund_level_bonus;
	public int player_vip;
	public List<PlayerMissionData> missionList;
}
