/*
 * Shows the reward for one mission. Set looks up the mission's reward row, fills a pooled
 * RewardIcon according to the reward's content type, writes the mission description and builds a
 * one-row scroll view whose row is filled from the stored mission id. If no reward row exists, the
 * popup closes instead. OnExit returns the pooled icon.
 */
using UnityEngine;

public class UIPopup_MissionReward : UIPopup
{
	public UIButton btnClose;
	public Transform tsmRewardIcon;
	private GameObject goRewardIcon;
	public UILabel labelContents;
	public UIRecycleScrollView scrollview;

	UIPanel MainPanel;
	
	PlayerMissionData m_cData;
	
	void Awake()
	{
		btnClose.SetEventOnClick(EventClose);
		
		GlobalUtils.SetUISound(gameObject);
		btnClose.SoundCancel();
	}
	
	public void Set(PlayerMissionData data)
	{
		m_cData = data;
		
		master_mission_rewardRow missionReward = TableManager.Instance.mission_rewardList.GetRow (data.mission_id);
		
		if(missionReward != null)
		{
			goRewardIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/RewardIcon", tsmRewardIcon);
			RewardIcon icon = goRewardIcon.GetComponent<RewardIcon>();
			// Only the item, unit and player_exp content types set the icon, and player exp is
			// shown with the item_000 icon. Other types leave the icon as the pool returned it.
			switch(GD.MissionContentsType.toEnum(missionReward.contents_type))
			{
			case MissionContentsType.item:
				icon.SetItem(missionReward.contents_id, missionReward.amount);
				break;
			case MissionContentsType.unit:
				icon.SetUnit(missionReward.contents_id, missionReward.amount);
				break;
			case MissionContentsType.player_exp:
				icon.SetETCItem("item_000", missionReward.amount);
				break;
			}
			
			labelContents.text = data.description;			
			// Destroys rows from an earlier Set before the single-row list is built.
			ReleaseItemScrollView();
			// The view has exactly one row; EventListUpdate ignores the index and uses
			// m_cData.mission_id.
			scrollview.Init("UI/Prefab/Scr_MissionReward", 1, EventListUpdate, true);
			scrollview.InitPosition();
			
			MainPanel = transform.GetComponent<UIPanel>();
			
			UIPanel panel = scrollview.GetComponent<UIPanel>();
			
			panel.depth = MainPanel.depth + 1;
		}
		else
		{
			ClosePopup();
		}
	}
	
	void EventClose(GameObject go)
	{
		ClosePopup();
	}
	
	void EventListUpdate(GameObject go, int index)
	{
		UIScr_MissionReward p = go.GetComponent<UIScr_MissionReward>();
		p.Set(m_cData.mission_id);
	}
	
	public override void OnExit ()
	{
		if(goRewardIcon != null)
		{
			// Returned under the same prefab key it was taken with, then cleared so a second
			// OnExit does nothing.
			MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/RewardIcon", goRewardIcon);
			goRewardIcon = null;
		}
	}
	
	private void ReleaseItemScrollView()
	{
		if( scrollview != null ) scrollview.Destory();
	}
}
