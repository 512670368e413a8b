/*
 * Lists one unit's quests in a recycled scroll view. Set must run first, since rows are filled by
 * index from the list it keeps. Choosing a row stores the quest id and opens the quest area info
 * screen.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The quests of one unit. Choosing a quest opens its area info screen.
/// </summary>
public class UIPopup_QuestUnitList : UIPopup
{
	public UIRecycleScrollView scrollview;
	public UILabel labelUnitName;

	List<QuestBase> questList;

	void Awake()
	{
		GlobalUtils.SetUISound(gameObject);
	}

	public void Set(List<QuestBase> list)
	{
		questList = list;

		labelUnitName.text = string.Empty;
		if (questList.Count > 0)
		{
			// Only the first quest's unit is looked up; an empty list or an unknown unit id leaves
			// the name blank.
			master_unitRow unit = Singleton<TableManager>.Instance.unitList.GetRow(questList[0].Base.unit_id);
			if (unit != null)
				labelUnitName.text = SB.Str(unit.name_ja);
		}

		scrollview.Init(UIResPath.ScrUnitQuestDetail, questList.Count, EventListUpdate, true);
		scrollview.InitPosition();

		UIPanel panel = transform.GetComponent<UIPanel>();
		UIPanel scrollPanel = scrollview.GetComponent<UIPanel>();
		// Puts the scroll panel one depth above the popup's panel so that its rows draw over the
		// popup.
		scrollPanel.depth = panel.depth + 1;
	}

	private void EventListUpdate(GameObject go, int index)
	{
		UIScr_UnitQuestDetail item = go.GetComponent<UIScr_UnitQuestDetail>();
		if (item != null)
			item.Set(questList[index], SelectQuest);
	}

	void SelectQuest(int questid)
	{
		MonoSingleton<QuestDataProcess>.Instance.CurQuestIndex = questid;
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Push();
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Add(ScreenState.QuestAreaInfo, true);
		ClosePopup();
	}

	public override void OnExit()
	{
		if (scrollview != null)
			scrollview.Destory();
	}
}
