/*
 * Fills one VIP privilege row in one of two layouts. Group id 0 uses the first layout, which shows
 * the VIP level and the description. Any other group uses the second layout, where the text comes
 * from the group's name template. The icon toggle state is always set to the group id.
 */
using System;
using UnityEngine;

public class UIScr_VipBanner : UIRecycleScrollItem
{
	public GameObject[] m_goType;

	public UILabel m_labelVip;

	public UILabel m_labelDesc;

	public UIStateToggle m_toggleIco;

	public UILabel labelDesc;

	private void Awake()
	{
	}

	public void ReleaseItem()
	{
	}

	public void Set(master_vip_privilegeRow data)
	{
		if (data.vip_privilege_group_id == 0)
		{
			m_goType[0].SetActive(value: true);
			m_goType[1].SetActive(value: false);
			m_labelVip.text = SB.Str("VIP ", data.vip_id);
			m_labelDesc.text = data.description;
		}
		else
		{
			m_goType[0].SetActive(value: false);
			m_goType[1].SetActive(value: true);
			vip_privilege_groupRow row = Singleton<TableManager>.Instance.vip_privilege_groupList.GetRow(data.vip_privilege_group_id);
			// Priority order: privilege_times replaces every "P" in the group name with the count,
			// so 3 turns each "P" into "3". Otherwise release_mission_id replaces every "M" with
			// the mission's description, or with the mission id when the row is missing. Otherwise
			// the plain description is shown.
			if (data.privilege_times != 0)
			{
				string text = row.name.Replace("P", SB.Str(data.privilege_times));
				labelDesc.text = text;
			}
			else if (data.release_mission_id != 0)
			{
				master_missionRow row2 = Singleton<TableManager>.Instance.missionList.GetRow(data.release_mission_id);
				string text2 = row.name;
				text2 = ((row2 == null) ? row.name.Replace("M", SB.Str(data.release_mission_id)) : row.name.Replace("M", row2.description));
				labelDesc.text = text2;
			}
			else
			{
				labelDesc.text = data.description;
			}
		}
		// The icon state equals the group id, so the plain layout always uses state 0.
		m_toggleIco.SetToggleState(data.vip_privilege_group_id);
	}

	public override void OnReleaseUIResources()
	{
	}

	private void OnTextureLoadFinish(string url)
	{
	}
}
