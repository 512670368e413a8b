/*
 * Shows one mission reward looked up by id, with a pooled icon, a name from the item or unit table
 * and a "×amount" count. Each Set returns the previous icon before taking a new one, and OnDisable
 * returns it when the row is hidden.
 */
using UnityEngine;

public class UIScr_MissionReward : UIRecycleScrollItem
{
		public Transform tsmRewardIcon;
		GameObject		 goRewardIcon;
		RewardIcon		 rewardIcon;	
		public UILabel   labelName;
		public UILabel   labelCount;


		

		void OnDisable()
		{
				OnReleaseUIResources();
		}

		public void Set(int _nMissionId)
		{

				OnReleaseUIResources();

				// The id passed in is used directly as the key into the mission reward table.
				master_mission_rewardRow rewardData = Singleton<TableManager>.Instance.mission_rewardList.GetRow(_nMissionId);

				goRewardIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/RewardIcon", tsmRewardIcon);
				rewardIcon = goRewardIcon.GetComponent<RewardIcon>();
				
				MissionContentsType type = GD.MissionContentsType.toEnum(rewardData.contents_type);

				// The icon is drawn by contents_type, as UIPopup_MissionDetail draws it.
				switch(type)
				{
				case MissionContentsType.item:
											rewardIcon.SetItem(rewardData.contents_id, rewardData.amount);
											master_itemRow itemRow = Singleton<TableManager>.Instance.itemList.GetRow(rewardData.contents_id);

											if(itemRow != null)
											{
													labelName.text	= SB.Str(itemRow.name);
											}
											break;
				case MissionContentsType.unit:
											rewardIcon.SetUnit(rewardData.contents_id, rewardData.amount);
											master_unitRow unitRow = Singleton<TableManager>.Instance.unitList.GetRow(rewardData.contents_id);

											if(unitRow != null)
											{
													labelName.text	= SB.Str(unitRow.name_ja);
											}
											break;
				case MissionContentsType.player_exp:
											rewardIcon.SetETCItem("item_000", rewardData.amount);
											// Exp rewards and unknown types leave the name blank,
											// and an unknown type leaves the pooled icon
											// unconfigured.
											labelName.text	= string.Empty;
											break;
				default:
											labelName.text	= string.Empty;
											break;
				}

				// For example, an amount of 5 shows as "×5".
				labelCount.text = SB.Str("×", rewardData.amount);
		}

		public override void OnReleaseUIResources()
		{
				// The null check makes repeated releases harmless, for example OnDisable after a
				// release already done in Set.
				if(goRewardIcon != null)
				{
						MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/RewardIcon", goRewardIcon, false);
						goRewardIcon = null;
						rewardIcon = null;
				}
		}
}
