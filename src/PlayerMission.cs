/*
 * Serializable mission data. PlayerMission pairs one PlayerMissionData with its MissionReward
 * list. PlayerMissionData combines definition fields with mission_id, progress and status.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class PlayerMission
{
	public PlayerMissionData mission;
	public List<MissionReward> rewards;
}


[System.Serializable]
public class PlayerMissionData
{
	public int id;
	public string period_type = string.Empty;
	public int mission_group_id;
	/// <summary>
	/// threshold_number sits beside progress, and no comparison between them happens in this class.
	/// </summary>
	public int threshold_number;
	public string scene_type = string.Empty;
	public string description = string.Empty;
	public int parent_mission_id;
	public int order_num;

    public int mission_id;
	public int progress;
	public int status;
}


[System.Serializable]
public class MissionReward
{
	public string contents_type = string.Empty;
	public int contents_id;
	public int amount;
	public int order_num;
}
