/*
 * Fills one quest row in a unit's quest detail list: the quest name, its necessary_elixir value,
 * today's remaining runs, up to five reward icons taken from wave drops, and stars from the clear
 * result. Set returns the pooled reward icons, stores the quest, refreshes the remaining count,
 * and then walks the quest's waves to collect rewards and distinct enemy role icons. Select calls
 * back with the quest id only while runs remain. The refresh button opens a purchase popup, and
 * confirming it sends a recovery request and then recomputes the count. EventListUpdate_RoleIcon
 * reads the collected role icons by index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIScr_UnitQuestDetail : UIRecycleScrollItem
{
	/// <summary>
	/// The arrays sized below and the reward cap use the literal 5, which matches this constant.
	/// </summary>
	private const int Max_Item_Count = 5;

	public UILabel labelQuestName;

	public UILabel labelAPNumber;

	public UILabel labelTodayRemainCount;

	public UILabel labelRemainCost;

	public UIButton btnSelect;

	public UIButton btnRefreshCount;

	public Transform[] tsmRewardIcon;

	private RewardIcon[] rewardIcon;

	private GameObject[] goRewardIcon;

	private Action<int> callback;

	private QuestBase Data;

	public UIStateToggle[] toggleStar;

	private List<KeyValuePair<int, int>> rewardList = new List<KeyValuePair<int, int>>();

	private List<string> roleIconList = new List<string>();

	private int RemainCount;

	private void Awake()
	{
		goRewardIcon = new GameObject[5];
		rewardIcon = new RewardIcon[5];
		NGUIExtensions.SetEventOnClick(btnSelect, EventSelect);
		NGUIExtensions.SetEventOnClick(btnRefreshCount, EventRefreshCount);
		GlobalUtils.SetUISound(base.gameObject);
	}

	public void Set(QuestBase data, Action<int> cb)
	{
		// Pooled reward icons from the previous quest go back before new ones are taken.
		OnReleaseUIResources();
		Data = data;
		labelQuestName.text = data.Base.name;
		labelAPNumber.text = SB.Str(data.Base.necessary_elixir);
		RefreshRemainCount();
		rewardList.Clear();
		roleIconList.Clear();
		List<master_waveRow> list = Singleton<TableManager>.Instance.waveDictionary[data.Base.id];
		for (int i = 0; i < list.Count; i++)
		{
			if (Singleton<TableManager>.Instance.itemDropDictionary.TryGetValue(list[i].id, out List<master_item_dropRow> value))
			{
				for (int j = 0; j < value.Count; j++)
				{
					// Rewards are collected wave by wave and then row by row, and every drop after
					// the fifth is skipped. Each entry stores the pair (item_id, equipment_id).
					if (rewardList.Count < 5)
					{
						rewardList.Add(new KeyValuePair<int, int>(value[j].item_id, value[j].equipment_id));
					}
				}
			}
			// Each wave's enemy group adds up to five role icons. Duplicates are skipped, so the
			// list keeps the order in which each icon first appears.
			master_enemy_groupRow row = Singleton<TableManager>.Instance.enemy_groupList.GetRow(list[i].enemy_groupe_id);
			if (row != null)
			{
				master_enemyRow enemyRow = Singleton<TableManager>.Instance.enemyList.GetRow(row.enemy_id_1);
				if (enemyRow != null && !roleIconList.Contains(enemyRow.role_icon))
				{
					roleIconList.Add(enemyRow.role_icon);
				}
				enemyRow = Singleton<TableManager>.Instance.enemyList.GetRow(row.enemy_id_2);
				if (enemyRow != null && !roleIconList.Contains(enemyRow.role_icon))
				{
					roleIconList.Add(enemyRow.role_icon);
				}
				enemyRow = Singleton<TableManager>.Instance.enemyList.GetRow(row.enemy_id_3);
				if (enemyRow != null && !roleIconList.Contains(enemyRow.role_icon))
				{
					roleIconList.Add(enemyRow.role_icon);
				}
				enemyRow = Singleton<TableManager>.Instance.enemyList.GetRow(row.enemy_id_4);
				if (enemyRow != null && !roleIconList.Contains(enemyRow.role_icon))
				{
					roleIconList.Add(enemyRow.role_icon);
				}
				enemyRow = Singleton<TableManager>.Instance.enemyList.GetRow(row.enemy_id_5);
				if (enemyRow != null && !roleIconList.Contains(enemyRow.role_icon))
				{
					roleIconList.Add(enemyRow.role_icon);
				}
			}
		}
		for (int k = 0; k < rewardList.Count; k++)
		{
			// Each collected reward takes one pooled icon under the matching tsmRewardIcon slot,
			// so that array needs at least as many entries as rewardList.
			goRewardIcon[k] = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/RewardIcon", tsmRewardIcon[k]);
			rewardIcon[k] = goRewardIcon[k].GetComponent<RewardIcon>();
			if (rewardIcon[k] != null)
			{
				// A nonzero item id takes precedence. Equipment is shown only when the item id is
				// 0. A pair with both values 0 still gets resized and has its count hidden.
				if (rewardList[k].Key != 0)
				{
					rewardIcon[k].SetItem(rewardList[k].Key, 1, Singleton<GlobalUtils>.Instance.cbTabItemDetail);
				}
				else if (rewardList[k].Value != 0)
				{
					rewardIcon[k].SetEquipment(rewardList[k].Value, 1, Singleton<GlobalUtils>.Instance.cbTabEquipmentDetail);
				}
				rewardIcon[k].SetSize(0.65f);
				rewardIcon[k].SetDisableItemCount();
			}
		}
		// All stars are reset first and then the first clear_result stars are lit. Example: a
		// clear_result of 2 lights stars 0 and 1.
		for (int l = 0; l < toggleStar.Length; l++)
		{
			toggleStar[l].SetToggleState(0);
		}
		for (int m = 0; m < Data.PlayerQuest.clear_result; m++)
		{
			toggleStar[m].SetToggleState(1);
		}
		callback = cb;
	}

	private void RefreshRemainCount()
	{
		bool arg = true;
		// Remaining runs = max - total + recovery, with a floor of 0. Example: 3 - 4 + 2 = 1,
		// while 3 - 5 + 0 = -2 becomes 0.
		RemainCount = Data.PlayerQuest.max_daily_limit_count - Data.PlayerQuest.total_count + Data.PlayerQuest.recovery_count;
		if (RemainCount < 0)
		{
			RemainCount = 0;
		}
		int num = (Data.PlayerQuest != null) ? Data.PlayerQuest.needPfCoin : 0;
		labelRemainCost.text = SB.Str(num);
		labelTodayRemainCount.text = SB.FormatStr(SystemString.Get("label_today_remain_count"), RemainCount);
		// The recovery button shows only when the player quest reports canRecovery as true.
		btnRefreshCount.SetActive(Data.PlayerQuest.canRecovery == arg);
	}

	public override void OnReleaseUIResources()
	{
		for (int i = 0; i < goRewardIcon.Length; i++)
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/RewardIcon", goRewardIcon[i]);
			rewardIcon[i] = null;
			goRewardIcon[i] = null;
		}
	}

	private void EventSelect(GameObject go)
	{
		// With 0 runs left, a message box opens and the callback is not called.
		if (RemainCount > 0)
		{
			if (callback != null)
			{
				callback(Data.Base.id);
			}
		}
		else
		{
			MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("msg_notenough_queststart"));
		}
	}

	private void EventRefreshCount(GameObject go)
	{
		UIPopup_PvPBuyRefreshCount uIPopup_PvPBuyRefreshCount = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_PvPBuyRefreshCount>(PopupType.PvPBuyRefreshCount);
		if (uIPopup_PvPBuyRefreshCount != null)
		{
			uIPopup_PvPBuyRefreshCount.Set(UIPopup_PvPBuyRefreshCount.Type.Quest, delegate(int x)
			{
				// OK buys a recovery and refreshes the count once the request finishes;
				// Buy opens the VIP shop on its platform coin tab.
				if (x == (int)UIPopup_PvPBuyRefreshCount.ResultStatus.OK)
				{
					IEnumerator recoveryRoutine = MonoSingleton<APIRequest>.Instance.coQuestRecoveryLimitCount(Data.Base.id, delegate
					{
						RefreshRemainCount();
					});
					TransparentLoading.Process(blockInput: true, recoveryRoutine);
				}
				else if (x == (int)UIPopup_PvPBuyRefreshCount.ResultStatus.Buy)
				{
					MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend = VipShopMenu.platform_coin;
					MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.VipShop);
				}
			}, Data.PlayerQuest.needPfCoin);
		}
	}

	/// <summary>
	/// The index refers to a position in roleIconList as built by the latest Set.
	/// </summary>
	private void EventListUpdate_RoleIcon(GameObject go, int index)
	{
		RoleIcon component = go.GetComponent<RoleIcon>();
		if (component != null)
		{
			component.Set(roleIconList[index]);
		}
	}
}
