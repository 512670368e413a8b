/*
 * Shows one mission threshold as a selectable box whose look follows the mission status, and
 * reports the mission only when it is clicked while its status is 1.
 */
using UnityEngine;
using System;

public class UIScr_GachaBox : UIRecycleScrollItem
{
	public UIStateToggle	btnSelect;
	public UILabel			labelCount;

	public TweenRotation tween;

	PlayerMissionData Data;

	Action<PlayerMissionData> callback = null;

	void Awake()
	{
		btnSelect.SetEventOnClick(EventSelect);
		GlobalUtils.SetUISound(gameObject);
	}

	public void Set(PlayerMissionData data, Action<PlayerMissionData> cb)
	{
		Data = data;

		master_missionRow mission = Singleton<TableManager>.Instance.missionList.GetRow(data.mission_id);

		var color = "[FFAE00]";

		btnSelect.SetToggleState(0);
		tween.enabled = false;
		// Status 1 starts the tween, status 2 sets toggle state 1, and any other status drops the
		// colour prefix from the count text.
		switch(data.status)
		{
		case 1: tween.enabled = true; break;
		case 2: btnSelect.SetToggleState(1); break;
		default: color = string.Empty; break;
		}

		if(mission != null)
			labelCount.text = SB.Str(color, mission.threshold_number);

		callback = cb;
	}

	public override void OnReleaseUIResources()
	{
	}

	void EventSelect(GameObject go)
	{
		if(Data.status == 1 && callback != null)
			callback(Data);
	}
}
