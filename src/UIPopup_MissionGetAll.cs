/*
 * Shows a scrollable list of rewards just received. Set turns a GachaResult and a comma-separated
 * mission id string into name/amount text pairs. It then starts a coroutine that re-requests the
 * player's item lists for unit-fragment categories, plus the equipment list when equipment was
 * received, and sizes the recycle scroll view to the number of pairs. The scroll view calls
 * EventListUpdate for each row it shows, and that method reads the shared textList by index, so
 * the list must be complete before Init runs. OnExit destroys the scroll view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPopup_MissionGetAll : UIPopup
{
	public UIButton btnClose;
	public UIButton btnOK;
	public UILabel labelTitle;
	public UILabel labelCaption;
	
	public UIRecycleScrollView scrollview;
	
	UIPanel MainPanel;
	
	GachaResult Data;
	/// <summary>
	/// Display rows in order: units, items, equipment, then at most one summed player-exp row. Key
	/// is the name and Value is the "×count" text.
	/// </summary>
	List<KeyValuePair<string, string>> textList = new List<KeyValuePair<string, string>>();

	// Use this for initialization
	void Start()
	{
		btnClose.SetEventOnClick(EventClose);
		btnOK.SetEventOnClick(EventOK);
		
		GlobalUtils.SetUISound(gameObject);
		btnClose.SoundCancel();
	}
	
	public void Set(GachaResult list, string mission_ids)
	{
		Data = list;
		textList.Clear();
		
		labelTitle.text = SystemString.Get("word_get_item");
		labelCaption.text = SystemString.Get("msg_get_item");
		
		// Distinct categories of received unit-fragment items; coRequestDataList requests each one
		// once.
		List<string> itemList = new List<string>();
		
		// True once any received equipment id resolves to a table row, which makes
		// coRequestDataList also request the equipment list.
		bool equipment = false;
		
		for(int i=0;i<list.unit.Count;i++)
		{
			master_unitRow unit = TableManager.Instance.unitList.GetRow(list.unit[i].unit_id);
			if(unit != null)
			{
				// Each unit entry is shown as "×1", and entries whose id has no table row are
				// skipped; the equipment loop below does the same.
				textList.Add(new KeyValuePair<string, string>(unit.name_ja, "×" + 1));
			}
		}
		
		for(int i=0;i<list.item.Count;i++)
		{
			master_itemRow item = TableManager.Instance.itemList.GetRow(list.item[i].item_id);
			if(item != null)
			{
				textList.Add(new KeyValuePair<string, string>(item.name, "×" + list.item[i].count));
				
				if(isAllowRequestItemType(item))
				{
					if(itemList.Contains(item.category) == false)
						itemList.Add(item.category);
				}
			}
		}
		
		for(int i=0;i<list.equipment.Count;i++)
		{
			master_equipmentRow equipment_table = TableManager.Instance.equipmentList.GetRow(list.equipment[i].equipment_id);
			if(equipment_table != null)
			{
				textList.Add(new KeyValuePair<string, string>(equipment_table.name, "×" + 1));
				equipment = true;
			}
		}
		
		if(mission_ids.Length > 0)
		{
			int playerExp = 0;
			// Example: "3,7," splits into "3", "7" and "", and the empty part is skipped. If
			// mission 3 grants 50 player exp and mission 7 grants 20, one "×70" row is added.
			// Other reward types of these missions are not listed.
			string[] missions = mission_ids.Split(',');
			for(int i=0;i<missions.Length;i++)
			{
				if(missions[i].Length == 0) continue;
				
				List<master_mission_rewardRow> missionDatas = null;
				
				if(TableManager.Instance.mission_rewardDictionary.TryGetValue(Convert.ToInt32(missions[i]), out missionDatas))
				{
					for(int j=0;j<missionDatas.Count;j++)
					{
						if(GD.MissionContentsType.toEnum(missionDatas[j].contents_type) == MissionContentsType.player_exp)
						{
							playerExp += missionDatas[j].amount;
						}
					}
				}
			}
			
			if(playerExp > 0)
			{
				textList.Add(new KeyValuePair<string, string>(TableManager.Instance.skillstringList.GetRow("player_exp").str_jp, "×" + playerExp));
			}
		}
		
		// Requests run in sequence: one item-list request per fragment category, then the
		// equipment list last.
		TransparentLoading.Process(true, coRequestDataList(itemList, equipment));
		
		// textList must be filled before this call, because its Count fixes how many rows the view
		// has.
		scrollview.Init("UI/Prefab/Scr_MissionGetAll", textList.Count, EventListUpdate, true);
		scrollview.InitPosition();
		
		MainPanel = transform.GetComponent<UIPanel>();
		
		UIPanel panel = scrollview.GetComponent<UIPanel>();
		
		// The scroll view's panel sits one depth above the popup's panel, so its rows draw over
		// the popup.
		panel.depth = MainPanel.depth + 1;
	}
	
	/// <summary>
	/// Returns true only for items whose effect type is unit_fragment; only those categories go
	/// into itemList.
	/// </summary>
	private bool isAllowRequestItemType(master_itemRow item)
	{
		Item_EffectType _effectType = GD.ItemEffectType.toEnum(item.effect_type);
		
		if(_effectType == Item_EffectType.unit_fragment)
		{
			return true;
		}		
		return false;
	}
	
	IEnumerator coRequestDataList(List<string> itemList, bool equipment)
	{
		
		for(int i=0;i<itemList.Count;i++)
		{
			yield return MonoSingleton<APIRequest>.Instance.coPlayerGetItemList(itemList[i], string.Empty);
		}
		
		if(equipment) 
		{
			yield return MonoSingleton<APIRequest>.Instance.coPlayerGetEquipmentList();
		}
	}
	
	void EventClose(GameObject go)
	{
		ClosePopup();
	}
	
	void EventOK(GameObject go)
	{
		ClosePopup();
	}
	
	public override void OnExit ()
	{
		if(scrollview != null)
		{
			scrollview.Destory();
		}
	}
	
	void EventListUpdate(GameObject go, int index)
	{
		UIScr_MissionGetAll getall = go.GetComponent<UIScr_MissionGetAll>();
		if(getall != null)
		{
			// The last argument is true for even indexes (0, 2, 4) and false for odd ones.
			getall.Set(textList[index].Key, textList[index].Value, (index % 2 == 0));
		}
	}
}
