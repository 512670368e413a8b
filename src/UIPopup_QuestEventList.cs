/*
 * Lists event quests grouped by event type, one tab per entry in QuestDataProcess.EventQuestList
 * up to the number of toggles. RefreshScreen lays out the tabs and picks one. RefreshList then
 * fills the recycle scroll view with that type's quests, scrolls to the current quest and starts a
 * countdown to the event's end. Rows call SelectQuest to open the quest screen, or onRefreshList
 * to reload the list from the server and rebuild the tabs on the same index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class UIPopup_QuestEventList : UIPopup 
{

	public UIRecycleScrollView questListScrollview;
	public UIToggle[] toggleMenu;
	public UILabel[] labelMenu;
	public UILabel labelRemainTime;

	public UILabel labelTitle;
	public UILabel labelDesc;

	
	string	selectedEventType = string.Empty;

	List<QuestBase> questList;

	DateTime endOfQuestTime = DateTime.MinValue;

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
		// Each call to Set lowers the popup panel by 50 and keeps the list one step above it.
		panel.depth -= 50;
		scrollPanel.depth = panel.depth + 1;


		
	}

	void RefreshScreen(int tabIndex)
	{
		selectedIndex = 0;
		selectedEventType = string.Empty;

		currentTabIndex = tabIndex;

		for(int i=0; i<toggleMenu.Length;i++)
		{
			toggleMenu[i].value = false;
			NGUIExtensions.SetActive(toggleMenu[i], false);
		}

		// Tabs follow dictionary order, each labeled with its first quest's limited_type_name. If
		// tabIndex is past the shown tabs, selectedIndex stays 0: with three event types and
		// tabIndex 5, tabs 0 to 2 show and tab 0 is selected.
		int index = 0;
		foreach(KeyValuePair<string, List<QuestBase>> pair in GCFreeDictionaryIterator.GCFreeIterator<string, List<QuestBase>>(MonoSingleton<QuestDataProcess>.Instance.EventQuestList))
		{
			if(index >= toggleMenu.Length)
				break;

			NGUIExtensions.SetActive(toggleMenu[index], true);
			labelMenu[index].text = pair.Value[0].Base.limited_type_name;
			
			if(index == tabIndex)
			{
				selectedIndex = tabIndex;
				selectedEventType = pair.Value[0].Base.limited_type;
			}
			index++;
		}

		if(index > 0)
		{
			int menuIndex = selectedIndex;
			toggleMenu[menuIndex].value = true;
			RefreshList(menuIndex);

		}else{
			// With no event types there is nothing to show, so the popup closes.
			ClosePopup();
		}
	}

	private void EventListUpdate(GameObject go, int index) {
		UIScr_LimitedQuestDetail limitedQuestEntity = go.GetComponent<UIScr_LimitedQuestDetail>();
		if(limitedQuestEntity != null) {
			limitedQuestEntity.Set(questList[index], SelectQuest, onRefreshList);
		}
	}


	void onRefreshList(int value)
	{
		// Reloads event quests behind a transparent loading overlay, then RefreshScreen runs on
		// the remembered tab index.
		TransparentLoading.Process (true, coRefreshList());
	}

	IEnumerator coRefreshList()
	{
		yield return MonoSingleton<APIRequest>.Instance.coQuestGetQuestList(GD.QuestType.toStr(QuestType.event_quest));
		RefreshScreen(currentTabIndex);
	}


	void SelectQuest(int questid) {
		MonoSingleton<QuestDataProcess>.Instance.CurQuestIndex = questid;
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Push();
		// The current screen is pushed before the quest area screen is added on top.
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Add(ScreenState.QuestAreaInfo, true);
		ClosePopup();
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

	IEnumerator coDelayMoveScroll(int scrollIndex)
	{
		// Runs a short wait after RefreshList has re-created the rows, then shifts the view by the
		// item index using the grid's cell height.
		yield return new WaitForSeconds(0.05f);

		Debug.Log(scrollIndex);

		questListScrollview.MoveByItem(scrollIndex, questListScrollview.grid.cellHeight);
    
	}

	void RefreshList(int index)
	{


		int indexer = 0;
		foreach(KeyValuePair<string, List<QuestBase>> pair in GCFreeDictionaryIterator.GCFreeIterator<string, List<QuestBase>>(MonoSingleton<QuestDataProcess>.Instance.EventQuestList))
		{

			if(indexer >= toggleMenu.Length)
				break;


			// Picks the event type key at position index; if no tab has that position, the
			// previous selectedEventType is kept.
			if(index == indexer)
			{
				selectedIndex = index;
				selectedEventType = pair.Value[0].Base.limited_type;
				break;
			}
			indexer++;
		}

		if(questListScrollview != null)
			questListScrollview.Destory();



		questList = MonoSingleton<QuestDataProcess>.Instance.EventQuestList[selectedEventType];
		// Sorts the list stored in QuestDataProcess by quest id, highest first.
		questList.Sort((lhs, rhs) => rhs.Base.id.CompareTo(lhs.Base.id));

		questListScrollview.Init("UI/Prefab/Scr_LimitedQuestDetail",questList.Count , EventListUpdate);
		questListScrollview.InitPosition();


		if(questList.Count > 0)
		{

			int questIndex = 0;
			for(int i=0; i< questList.Count; i++)
			{
				// Finds the row of the current quest; with no match the view scrolls to row 0.
				if(questList[i].Base.id == MonoSingleton<QuestDataProcess>.Instance.CurQuestIndex)
				{
					questIndex = i;
				}
			}
			
			StartCoroutine(coDelayMoveScroll(questIndex));

		}


		// Only one countdown may write labelRemainTime, so the previous one is stopped before a
		// new one can start.
		if(remainCoroutine != null)
			StopCoroutine(remainCoroutine);
		
		
		string txt = string.Empty;
		if(questList.Count > 0)
		{
			endOfQuestTime = MonoSingleton<QuestDataProcess>.Instance.GetRemainTimeOfEventQuest(questList[0].Base, ref txt);
			// MaxValue or MinValue from GetRemainTimeOfEventQuest means there is no end time to
			// count down to, so the label stays empty.
			if(endOfQuestTime == System.DateTime.MaxValue || endOfQuestTime == System.DateTime.MinValue)
			{
				txt = string.Empty;
			}else{
				remainCoroutine = StartCoroutine(coRemainTime());
				txt = SB.Str(SystemString.Get("msg_remain"), txt);
			}

			labelTitle.text = SystemString.Get("word_event_quest");
			labelDesc.text = string.Empty;

		}
		labelRemainTime.text = txt;

		if(MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend != null)
		{
			int quest_menu_id=0;
			int quest_menu_Index=0;
			int quest_menu_page=0;
			int quest_index=0;
			// Keeps the parsed menu id, stores the new tab index and resets the last two fields to
			// 0.
			MonoSingletonDontDestroyed<GD>.Instance.ParseQuestMenuString(ref quest_menu_id, ref quest_menu_Index, ref quest_menu_page, ref quest_index);
			MonoSingletonDontDestroyed<GD>.Instance.SetQuestMenuString(quest_menu_id, index, 0, 0);
		}

	}

	IEnumerator coRemainTime() {
		float lastTime = Time.realtimeSinceStartup;
		// The gap to the end is measured once against server time; each tick subtracts the real
		// seconds elapsed since then, so span holds the time still left.
		TimeSpan endSpan = endOfQuestTime - MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime;
		// Loops until RefreshList stops it through remainCoroutine or the object is destroyed.
		while(true) {
			float elapsSecond = (float)endSpan.TotalSeconds - (Time.realtimeSinceStartup - lastTime);
			DateTime dt = MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime.AddSeconds(elapsSecond);
			TimeSpan span = dt - MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime;
			// Days fold into hours: 90061 seconds left is 1 day 1:01:01 and shows as 25:01:01. A
			// zero hour count prints as 0, and negative parts print in parentheses.
			int nHour = 24 * span.Days + span.Hours;
			labelRemainTime.text = SB.Str(SystemString.Get("msg_remain"), string.Format("{0:00;(#,#0);0}:{1:00;(#0);0}:{2:00;(#0);00}", nHour, span.Minutes, span.Seconds));

			yield return new WaitForSeconds(0.5f);
		}
	}

}
