using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Unit quests, one row per unit that has them. Choosing a unit opens its quest list
/// (UIPopup_QuestUnitList) and stores the unit in the quest menu string.
/// </summary>
public class UIPopup_QuestUnitTop : UIPopup
{
	public UIRecycleScrollView scrollview;
	public UILabel labelTitle;

	List<List<QuestBase>> unitQuestList = new List<List<QuestBase>>();

	void Awake()
	{
		GlobalUtils.SetUISound(gameObject);
	}

	/// <summary>
	/// unit_id, when not 0, is the unit whose row is scrolled to.
	/// </summary>
	public void Set(int unit_id)
	{
		labelTitle.text = SystemString.Get("word_quest_type_unit");

		unitQuestList.Clear();
		int scrollIndex = 0;
		foreach (List<QuestBase> questList in MonoSingleton<QuestDataProcess>.Instance.UnitQuestList.Values)
		{
			if (questList.Count == 0)
				continue;
			if (questList[0].Base.unit_id == unit_id)
				scrollIndex = unitQuestList.Count;
			unitQuestList.Add(questList);
		}

		scrollview.Init(UIResPath.ScrUnitQuest, unitQuestList.Count, EventListUpdate, true);
		scrollview.InitPosition();
		if (scrollIndex > 0)
			scrollview.MoveByItem(scrollIndex, scrollview.grid.cellHeight);

		UIPanel panel = transform.GetComponent<UIPanel>();
		UIPanel scrollPanel = scrollview.GetComponent<UIPanel>();
		scrollPanel.depth = panel.depth + 1;
	}

	private void EventListUpdate(GameObject go, int index)
	{
		UIScr_UnitQuest item = go.GetComponent<UIScr_UnitQuest>();
		if (item != null)
			item.Set(unitQuestList[index], SelectUnit);
	}

	void SelectUnit(List<QuestBase> questList)
	{
		MonoSingletonDontDestroyed<GD>.Instance.SetQuestMenuString(1, questList[0].Base.unit_id, 0);

		UIPopup_QuestUnitList popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_QuestUnitList>(PopupType.QuestUnitList);
		if (popup != null)
			popup.Set(questList);
	}

	public override void OnExit()
	{
		if (scrollview != null)
			scrollview.Destory();
	}
}
