/*
 * Lists limited quests grouped by limited type, one tab per entry in
 * QuestDataProcess.LimitedQuestList up to the number of toggles. RefreshScreen lays out the tabs
 * and picks one. RefreshList then fills the recycle scroll view with that type's quests, scrolls
 * to the current quest, titles the popup with the type name and starts a countdown to the end
 * time. Rows call SelectQuest to open the quest screen, or onRefreshList to reload the list from
 * the server and rebuild the tabs on the same index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class UIPopup_QuestLimitedList : UIPopup 
{

	public UIRecycleScrollView questListScrollview;
	public UIToggle[] toggleMenu;
	public UILabel[] labelMenu;
	public UILabel labelRemainTime;

	public UILabel labelTitle;
	public UILabel labelDesc;
	
	string	selectedLimitedType = string.Empty;
	List<QuestBase> questList;

	System.DateTime endOfQuestTime = System.DateTime.MinValue;

	int selectedIndex = 0;

	private Coroutine remainCoroutine = null;

	int	currentTabIndex;


	void Awake()
	{

		for(int i = 0;i < toggleMenu.Length;i++)
			NGUIExtensions.SetEventOnClick(toggleMenu[i], EventMenu);


		GlobalUtils.SetUISound(gameObject);


	}

	public void Set(int tabIndex)
	{

		RefreshScreen(tabIndex);
		
		UIPanel panel = transform.GetComponent<UIPanel>();
		
		UIPanel scrollPanel = questListScrollview.GetComponent<UIPanel>();
		// Each call to Set moves the popup panel 50 steps lower and puts the list one step above
		// it.
		panel.depth -= 50;
		scrollPanel.depth = panel.depth + 1;


		
	}

	void RefreshScreen(int tabIndex)
	{
		selectedIndex = 0;
		selectedLimitedType = string.Empty;

		currentTabIndex = tabIndex;

		for(int i=0; i<toggleMenu.Length;i++)
		{
			toggleMenu[i].value = false;
			NGUIExtensions.SetActive(toggleMenu[i], false);
		}

		// Tabs follow dictionary order, each labeled with its first quest's limited_type_name. A
		// tabIndex beyond the shown tabs leaves selectedIndex at 0: two limited types and tabIndex
		// 4 give tabs 0 and 1 with tab 0 selected.
		int index = 0;
		foreach(KeyValuePair<string, List<QuestBase>> pair in GCFreeDictionaryIterator.GCFreeIterator<string, List<QuestBase>>(MonoSingleton<QuestDataProcess>.Instance.LimitedQuestList))
		{
			if(index >= toggleMenu.Length)
				break;
			
			NGUIExtensions.SetActive(toggleMenu[index], true);
			labelMenu[index].text = pair.Value[0].Base.limited_type_name;

			if(index == tabIndex)
			{
				selectedIndex = tabIndex;
				selectedLimitedType = pair.Value[0].Base.limited_type;
			}
			index++;
		}

		if(index > 0)
		{
			int menuIndex = selectedIndex;
			toggleMenu[menuIndex].value = true;
			RefreshList(menuIndex);

		}else{
			// With no limited types there is nothing to list, so the popup closes.
			ClosePopup();
		}
	}

	private void EventListUpdate(GameObject go, int index) {
		UIScr_LimitedQuestDetail limitedQuestEntity = go.GetComponent<UIScr_LimitedQuestDetail>();
		if(limitedQuestEntity != null) {
			limitedQuestEntity.Set(questList[index], SelectQuest , onRefreshList);
		}
	}


	void SelectQuest(int questid) {
		MonoSingleton<QuestDataProcess>.Instance.CurQuestIndex = questid;
		// The current screen goes onto the stack before the quest area screen is added.
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Push();
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Add(ScreenState.QuestAreaInfo, true);
		ClosePopup();
	}

	void onRefreshList(int value)
	{
		// Reloads limited quests behind a transparent loading overlay, then RefreshScreen rebuilds
		// on the remembered tab.
		TransparentLoading.Process (true, coRefreshList());
	}
	
	IEnumerator coRefreshList()
	{
		yield return MonoSingleton<APIRequest>.Instance.coQuestGetQuestList(GD.QuestType.toStr(QuestType.limited));
		RefreshScreen(currentTabIndex);
	}
	
	private void EventMenu(GameObject go) {
		for(int i = 0 ; i < toggleMenu.Length ; ++i) {
			if(toggleMenu[i].gameObject == go) {
				RefreshList(i);
				break;
			}
		 }
	}


	public override void OnExit()
	{
		if(questListScrollview != null)
		{
			questListScrollview.Destory();
		}
	}

	void RefreshList(int index)
	{
		int indexer = 0;
		foreach(KeyValuePair<string, List<QuestBase>> pair in GCFreeDictionaryIterator.GCFreeIterator<string, List<QuestBase>>(MonoSingleton<QuestDataProcess>.Instance.LimitedQuestList))
		{
			
			if(indexer >= toggleMenu.Length)
				break;

			
			// Takes the limited type key at position index; if no tab has that position, the
			// earlier selectedLimitedType stays.
			if(index == indexer)
			{
				selectedIndex = index;
				selectedLimitedType = pair.Value[0].Base.limited_type;
				break;
			}
			indexer++;
		}

		if(questListScrollview != null)
			questListScrollview.Destory();

		
		questList = MonoSingleton<QuestDataProcess>.Instance.LimitedQuestList[selectedLimitedType];
		// Sorts the list held by QuestDataProcess by quest id, highest first.
		questList.Sort((lhs, rhs) => rhs.Base.id.CompareTo(lhs.Base.id));
		questListScrollview.Init("UI/Prefab/Scr_LimitedQuestDetail",questList.Count , EventListUpdate);
		questListScrollview.InitPosition();

		if(questList.Count > 0)
		{
			int questIndex = 0;
			for(int i=0; i< questList.Count; i++)
			{
				// Locates the current quest's row; without a match the scroll target is row 0.
				if(questList[i].Base.id == MonoSingleton<QuestDataProcess>.Instance.CurQuestIndex)
				{
					questIndex = i;
				}
			}

			StartCoroutine(coDelayMoveScroll(questIndex));
		}
		
		// Stops the earlier countdown so only one coroutine writes labelRemainTime.
		if(remainCoroutine != null)
			StopCoroutine(remainCoroutine);
		

		string txt = string.Empty;
		if (questList.Count > 0) {
			endOfQuestTime = 	MonoSingleton<QuestDataProcess>.Instance.GetRemainTimeOfLimitedQuest(questList[0].Base, ref txt);

			// MaxValue or MinValue from GetRemainTimeOfLimitedQuest means there is no end time, so
			// no countdown runs and the label is blank.
			if(endOfQuestTime == System.DateTime.MaxValue || endOfQuestTime == System.DateTime.MinValue)
			{
				txt = string.Empty;
			}else{
				remainCoroutine = StartCoroutine(coRemainTime());
				txt = SB.Str(SystemString.Get("msg_remain"), txt);
			}
			// The title takes the type name of the first quest after sorting.
			labelTitle.text =  questList[0].Base.limited_type_name;


		}
		labelRemainTime.text = txt;


		

		if(MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend != null)
		{
			int quest_menu_id=0;
			int quest_menu_Index=0;
			int quest_menu_page=0;
			int quest_index=0;
			// Keeps the parsed menu id, stores the new tab index and sets the last two fields to
			// 0.
			MonoSingletonDontDestroyed<GD>.Instance.ParseQuestMenuString(ref quest_menu_id, ref quest_menu_Index, ref quest_menu_page, ref quest_index);
			MonoSingletonDontDestroyed<GD>.Instance.SetQuestMenuString(quest_menu_id, index, 0, 0);
		}

	}

	IEnumerator coDelayMoveScroll(int scrollIndex)
	{
		// Waits briefly after RefreshList has re-created the rows, then shifts the view by the
		// item index using the grid's cell height.
		yield return new WaitForSeconds(0.05f);

		Debug.Log(scrollIndex);

		questListScrollview.MoveByItem(scrollIndex, questListScrollview.grid.cellHeight);
		
	}

	IEnumerator coRemainTime() {
		float lastTime = Time.realtimeSinceStartup;
		// Measures the gap to the end once against server time; each tick subtracts the real
		// seconds since then, leaving span equal to the time still left.
		System.TimeSpan endSpan = endOfQuestTime - MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime;
		// Repeats every half second until RefreshList stops it through remainCoroutine or the
		// object is destroyed.
		while(true) {
			float elapsSecond = (float)endSpan.TotalSeconds - (Time.realtimeSinceStartup - lastTime);

			System.DateTime dt = MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime.AddSeconds(elapsSecond);
			System.TimeSpan span = dt - MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime;
			// Days fold into hours: 3723 seconds left is 1:02:03 and shows as 01:02:03. A zero
			// hour count prints as 0, and negative parts print in parentheses.
			int nHour = 24 * span.Days + span.Hours;
			labelRemainTime.text = SB.Str(SystemString.Get("msg_remain"), string.Format("{0:00;(#,#0);0}:{1:00;(#0);0}:{2:00;(#0);00}", nHour, span.Minutes, span.Seconds));
			
			yield return new WaitForSeconds(0.5f);
		}
}

}
