/*
 * Grants one privilege group to one VIP level, with a number of times, the mission that releases
 * it and a description text. The class only stores these values; it neither computes remaining
 * uses nor checks mission state.
 */
using System;
using UnityEngine;

[Serializable]
public class master_vip_privilegeData
{
	/// ID
    [SerializeField]
    private int id;
	/// VIP ID
    [SerializeField]
    private int vip_id;
	/// VIP特権ID
    [SerializeField]
    private int vip_privilege_group_id;
	/// 特権回数
    [SerializeField]
    private int privilege_times;
	/// その特権効果が解放されているミッション
    [SerializeField]
    private int release_mission_id;
	/// 説明
    [SerializeField]
    private string description;

	/// <summary>ID</summary>
	public int Id
	{
		get { return id; }
		set { id = value; }
	}
	/// <summary>VIP ID</summary>
	public int VipId
	{
		get { return vip_id; }
		set { vip_id = value; }
	}
	/// <summary>VIP特権ID</summary>
	public int VipPrivilegeGroupId
	{
		get { return vip_privilege_group_id; }
		set { vip_privilege_group_id = value; }
	}
	/// <summary>特権回数</summary>
	public int PrivilegeTimes
	{
		// A plain int count. Nothing here decrements it or tracks how many times the privilege has
		// been used.
		get { return privilege_times; }
		set { privilege_times = value; }
	}
	/// <summary>その特権効果が解放されているミッション</summary>
	public int ReleaseMissionId
	{
		get { return release_mission_id; }
		set { release_mission_id = value; }
	}
	/// <summary>説明</summary>
	public string Description
	{
		get { return description; }
		set { description = value; }
	}
}
