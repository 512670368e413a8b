/*
 * Lets the player choose which mission categories to filter by. Set copies the caller's current
 * selection, builds one toggle row per SearchType in a fixed order and hands the row count to the
 * recycle scroll view. Clicking a row flips that type in m_listSelect through cbItemSelect. OK
 * passes the list to the callback and then closes, while Close closes without calling it.
 * Disabling the popup clears both lists and destroys the scroll view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPopup_MissionList : UIPopup
{
	public UIButton btnClose;
	public UIButton btnOK;

	public GameObject goContents;
	
	public UIRecycleScrollView scrollview;

	Action<List<MissionScreen.SearchType>> m_Action;
	/// <summary>
	/// Working selection; Set copies the caller's entries into it rather than keeping the caller's
	/// list.
	/// </summary>
	List<MissionScreen.SearchType> m_listSelect = new List<MissionScreen.SearchType>();

	List<cToggleContentData> m_listData = new List<cToggleContentData>();

	void OnDisable()
	{
		setRelease();
	}
	
	void Awake()
	{
		btnClose.SetEventOnClick(EventClose);
		btnOK.SetEventOnClick(EventOK);

		GlobalUtils.SetUISound(gameObject);
		btnClose.SoundCancel();
	}

	void setRelease()
	{
		m_listData.Clear();
		m_listSelect.Clear();

		if( scrollview != null ) scrollview.Destory();
	}
	void setItemData( MissionScreen.SearchType _eType, string _str )
	{
		cToggleContentData data = new cToggleContentData();
		// The byte value of the enum is the row's identity; cbUpdateItem and cbItemSelect compare
		// against it.
		data.m_nIndex = (byte)_eType;
		data.m_strLabel = SystemString.Get(_str);
		m_listData.Add(data);
	}
	public void Set(List<MissionScreen.SearchType> _listData, Action<List<MissionScreen.SearchType>> _Action)
	{
		// Clears rows and selections from an earlier Set, so a second call does not double them.
		setRelease();

		m_listSelect.AddRange(_listData);
		m_Action = _Action;
		setItemData(MissionScreen.SearchType.Story, "word_mission_story");
		setItemData(MissionScreen.SearchType.Limit, "word_mission_limit");
		setItemData(MissionScreen.SearchType.Unit, "word_mission_unit");
		setItemData(MissionScreen.SearchType.Colosseo, "word_mission_colosseo");
		setItemData(MissionScreen.SearchType.Union, "word_mission_union");
		setItemData(MissionScreen.SearchType.UnionRaid, "word_mission_union_raid");
		setItemData(MissionScreen.SearchType.Player, "word_mission_player");

		scrollview.Init("UI/Prefab/Scr_MissionFindItem", m_listData.Count, cbUpdateItem, true);
		scrollview.InitPosition();
		// m_depth is this popup's depth, and the list panel is placed one above it.
		scrollview.panel.depth = m_depth + 1;
	}

	void cbUpdateItem(GameObject _go, int _nIndex )
	{
		UIScr_MissionFindItem script = _go.GetComponent<UIScr_MissionFindItem>();
		if( script != null )
		{
			script.Set(m_listData[_nIndex], cbItemSelect);
			script.setToggleGroup(0);
			// Marks the row selected if its type is among the current selections.
			for( int i = 0; i < m_listSelect.Count; ++i )
			{
				if( (byte)m_listSelect[i] == m_listData[_nIndex].m_nIndex ) script.setSelect(true);
			}
		}
	}
	void cbItemSelect(int _nIndex)
	{
		// Toggles the type. Example: with Story and Unit selected, clicking Unit removes it and
		// clicking Limit adds it. End serves as the not-found marker because no row is built for
		// it.
		MissionScreen.SearchType eItemIndex = (MissionScreen.SearchType)(byte)_nIndex;
		MissionScreen.SearchType eRemoveItem = MissionScreen.SearchType.End;
		for( int i = 0; i < m_listSelect.Count; ++i )
		{
			if( m_listSelect[i] == eItemIndex ) eRemoveItem = m_listSelect[i];
		}

		if( eItemIndex == eRemoveItem ) m_listSelect.Remove(eItemIndex);
		else
		{
			m_listSelect.Add(eItemIndex);
		}
	}
	void EventClose(GameObject go)
	{
		ClosePopup();
	}
	
	void EventOK(GameObject go)
	{
		// Passes m_listSelect itself, not a copy.
		if( m_Action != null ) m_Action(m_listSelect);
		ClosePopup();
	}
}
