/*
 * Shows one quest card with a daily play limit: name, elixir cost, plays left, a cost-style
 * toggle, up to five pooled reward icons and one star per clear. Set takes the rewards from the
 * drop tables of the quest's waves and also collects the unique role icons of the enemies in those
 * waves. Awake has to run before Set, because it allocates the icon arrays that Set and
 * OnReleaseUIResources index. The select button passes the quest id to the caller only while plays
 * remain or the quest is unlimited. The refresh button opens a purchase popup whose request ends
 * by calling callbackRefresh.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIScr_LimitedQuestDetail : UIRecycleScrollItem 
{
	/// <summary>
	/// Caps the reward icons and sizes both pooled arrays; tsmRewardIcon needs at least this many
	/// transforms, one per filled slot.
	/// </summary>
	const int Max_Item_Count = 5;

	public UILabel labelQuestName;
	public UILabel labelAPNumber;
	public UILabel labelAPText;
	public UILabel labelTodayRemainCount;
	public UILabel labelRemainCost;
	public UIButton btnSelect;
	public UIButton btnRefreshCount;

	public Transform[] tsmRewardIcon;
	RewardIcon[] rewardIcon;
	GameObject[] goRewardIcon;
	public UIStateToggle[] toggleStar;
	public UIStateToggle toggleCost;

	System.Action<int> callback;
	System.Action<int> callbackRefresh;

	/// <summary>
	/// Kept for the button handlers, which read the quest id and its limit fields after Set
	/// returns.
	/// </summary>
	QuestBase Data;
	int RemainCount;

	/// <summary>
	/// Key is an item id and Value an equipment id, and the nonzero one decides how the icon is
	/// drawn.
	/// </summary>
	List<KeyValuePair<int, int>> rewardList = new List<KeyValuePair<int, int>>();
	List<string> roleIconList = new List<string>();

	void Awake()
	{
		goRewardIcon = new GameObject[Max_Item_Count];
		rewardIcon = new RewardIcon[Max_Item_Count];
		labelAPText.text = SystemString.Get(LC.Id.label_need_material_elixir);

		btnSelect.SetEventOnClick(EventSelect);
		btnRefreshCount.SetEventOnClick(EventRefreshCount);
		GlobalUtils.SetUISound( gameObject );
	}

	public void Set(QuestBase data, System.Action<int> cb, System.Action<int> cbRefresh)
	{
		// Returns the icons from the previous binding to the pool before this recycled row is
		// filled again.
		OnReleaseUIResources();
		Data = data;
		labelQuestName.text = data.Base.name;
		labelAPNumber.text = SB.Str(data.Base.necessary_elixir);

		// A limit of zero or below means no daily cap, so the count label is blanked and the
		// refresh button hidden.
		if (Data.PlayerQuest.max_daily_limit_count > 0)
		{
			// Remaining plays are the limit minus plays used plus recoveries bought, floored at 0;
			// for example, limit 3, used 5 and recovered 1 give -1, which becomes 0.
			RemainCount = data.PlayerQuest.max_daily_limit_count - data.PlayerQuest.total_count + data.PlayerQuest.recovery_count;
			if (RemainCount < 0)
				RemainCount = 0;
			
			labelTodayRemainCount.text = SB.FormatStr(SystemString.Get(LC.Id.label_today_remain_count), RemainCount);
			btnRefreshCount.SetActive(data.PlayerQuest.canRecovery == true);

			labelRemainCost.text = SB.Str(data.PlayerQuest.needPfCoin);
		}
		else
		{
			labelTodayRemainCount.text = string.Empty;
			btnRefreshCount.SetActive(false);
		}

		// State 0 is used for quests of the limited type and state 1 for every other type.
		if(QuestType.limited == GD.QuestType.toEnum(Data.Base.type))
		{
			toggleCost.SetToggleState(0);
		}
		else
		{
			toggleCost.SetToggleState(1);
		}

		Debug.Log(data.Base.id);

		// アイテム
		rewardList.Clear();
		List<master_waveRow> waveList = null;
		if(Singleton<TableManager>.Instance.waveDictionary.TryGetValue(data.Base.id, out waveList))
		{
			roleIconList.Clear();

			for(int i=0; i<waveList.Count; i++)
			{
				List<master_item_dropRow> item_dropList = null;
				Singleton<TableManager>.Instance.itemDropDictionary.TryGetValue(waveList[i].id, out item_dropList);
				if (item_dropList != null)
				{
					for(int j=0; j<item_dropList.Count; j++)
					{
						// Drops are taken in wave order and only the first five are kept. The wave
						// loop keeps going so that role icons from later waves are still
						// collected.
						if(rewardList.Count < Max_Item_Count)
							rewardList.Add(new KeyValuePair<int, int>(item_dropList[j].item_id, item_dropList[j].equipment_id));
					}
				}

				master_enemy_groupRow enemyGroupData = Singleton<TableManager>.Instance.enemy_groupList.GetRow(waveList[i].enemy_groupe_id);

				if(enemyGroupData != null)
				{
					// 敵のロールアイコン
					master_enemyRow enemyData = Singleton<TableManager>.Instance.enemyList.GetRow(enemyGroupData.enemy_id_1);
					// Each of the five enemy slots adds its role icon once; the Contains check
					// keeps the list free of duplicates.
					if(enemyData != null && roleIconList.Contains(enemyData.role_icon) == false)
						roleIconList.Add(enemyData.role_icon);

					enemyData = Singleton<TableManager>.Instance.enemyList.GetRow(enemyGroupData.enemy_id_2);
					if(enemyData != null && roleIconList.Contains(enemyData.role_icon) == false)
						roleIconList.Add(enemyData.role_icon);

					enemyData = Singleton<TableManager>.Instance.enemyList.GetRow(enemyGroupData.enemy_id_3);
					if(enemyData != null && roleIconList.Contains(enemyData.role_icon) == false)
						roleIconList.Add(enemyData.role_icon);

					enemyData = Singleton<TableManager>.Instance.enemyList.GetRow(enemyGroupData.enemy_id_4);
					if(enemyData != null && roleIconList.Contains(enemyData.role_icon) == false)
						roleIconList.Add(enemyData.role_icon);

					enemyData = Singleton<TableManager>.Instance.enemyList.GetRow(enemyGroupData.enemy_id_5);
					if(enemyData != null && roleIconList.Contains(enemyData.role_icon) == false)
						roleIconList.Add(enemyData.role_icon);
				}
			}
		}

		for (int i=0; i<rewardList.Count; i++)
		{
			// 報酬アイコンセット
			goRewardIcon[i] = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/RewardIcon", tsmRewardIcon[i]);
			rewardIcon[i] = goRewardIcon[i].GetComponent<RewardIcon>();
			
			if(rewardIcon[i] != null)
			{
				// The item id takes precedence over the equipment id. If both are zero, the icon
				// is neither set to an item nor to equipment, but it is still resized.
				if(rewardList[i].Key != 0)
					rewardIcon[i].SetItem(rewardList[i].Key, 1, Singleton<GlobalUtils>.Instance.cbTabItemDetail);
				else
				if(rewardList[i].Value != 0)
					rewardIcon[i].SetEquipment(rewardList[i].Value, 1, Singleton<GlobalUtils>.Instance.cbTabEquipmentDetail);

				rewardIcon[i].SetSize(0.65f);
				rewardIcon[i].SetDisableItemCount();
			}
		}

		// All stars are cleared first, then the first clear_result stars are lit; for example, a
		// result of 2 lights stars 0 and 1. The result must not exceed toggleStar.Length.
		for (int i=0; i<toggleStar.Length; i++) {
			toggleStar [i].SetToggleState (0);
		}

		for (int i=0; i<Data.PlayerQuest.clear_result; i++) {
			toggleStar [i].SetToggleState (1);
		}

		callback = cb;
		callbackRefresh = cbRefresh;
	}

	public override void OnReleaseUIResources()
	{
		// 報酬ダイアの開放
		for (int i = 0; i < goRewardIcon.Length; i++)
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/RewardIcon", goRewardIcon[i], false);
			rewardIcon[i] = null;
			goRewardIcon[i] = null;
		}
	}

	void EventSelect(GameObject go)
	{
		// A limit of exactly 0 counts as unlimited here; otherwise the message box explains that
		// no plays remain.
		if (RemainCount > 0 || Data.PlayerQuest.max_daily_limit_count == 0)
		{
			if (callback != null)
				callback(Data.Base.id);
		}
		else
		{
			MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get(LC.Id.msg_notenough_queststart));
		}
	}

	void EventListUpdate_RoleIcon(GameObject go, int index)
	{
		// Fills a role icon entry with the role-icon string at the same list index.
		RoleIcon roleIcon = go.GetComponent<RoleIcon>();
		if(roleIcon != null)
		{
			roleIcon.Set(roleIconList[index]);
		}
	}
		
	void EventRefreshCount(GameObject go)
	{
		UIPopup_PvPBuyRefreshCount popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_PvPBuyRefreshCount>(PopupType.PvPBuyRefreshCount,true);

		if (popup != null)
		{
			// The popup reports OK to buy a recovery with platform coin, which refreshes the card
			// through callbackRefresh once the request completes. It reports Buy to go to the VIP
			// shop coin page.
			popup.Set(UIPopup_PvPBuyRefreshCount.Type.Quest, (x) => {
				if(x == (int)UIPopup_PvPBuyRefreshCount.ResultStatus.OK)
				{

					// The recovery request runs under the transparent loading overlay, and the
					// card is refreshed with the quest id only from the request's completion
					// callback.
					TransparentLoading.Process(true,
					MonoSingleton<APIRequest>.Instance.coQuestRecoveryLimitCount(Data.Base.id, (xRecovery) =>
						{
							callbackRefresh(Data.Base.id);
						}));
				}
				else if(x == (int)UIPopup_PvPBuyRefreshCount.ResultStatus.Buy)
				{
					// The target page is stored before the screen switch so that the VIP shop can
					// read which page to open.
					MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend = VipShopMenu.platform_coin;
					MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.VipShop);
				}
			}, Data.PlayerQuest.needPfCoin );
		}
	}

	void RefreshRemainCount()
	{
		// Uses the same formula and floor as Set, but here the refresh button appears only when no
		// plays remain, not when canRecovery is set.
		RemainCount = Data.PlayerQuest.max_daily_limit_count - Data.PlayerQuest.total_count + Data.PlayerQuest.recovery_count;
		if (RemainCount < 0)
			RemainCount = 0;
		labelTodayRemainCount.text = SB.FormatStr(SystemString.Get(LC.Id.label_today_remain_count), RemainCount);

		btnRefreshCount.SetActive(RemainCount == 0);
	}
}
