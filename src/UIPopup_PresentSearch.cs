/*
 * Defines the row data for toggle lists and a popup for choosing present search types. Set copies
 * the caller's selection, adds one row per SearchType in a fixed order and initializes the recycle
 * scroll view. cbItemUpdate fills each shown row and marks it selected when its type is in
 * m_listSelect, and cbItemSelect toggles the type on click. OK passes m_listSelect to the callback
 * and closes, Close only closes, and OnExit clears both lists and destroys the scroll view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One toggle row: m_nIndex holds the search type's byte value and m_strLabel its localized label.
/// </summary>
public class cToggleContentData
{
	public int m_nIndex;
	public string m_strLabel;
}

public class UIPopup_PresentSearch : UIPopup
{
	[SerializeField] private UILabel	m_labelTitle;
	[SerializeField] private UILabel	m_labelTip;
	[SerializeField] private UIButton	m_btnClose;
	[SerializeField] private UIButton	m_btnOk;			
	[SerializeField] private UILabel	m_labelOk;
	
	[SerializeField] private UIRecycleScrollView m_scrollView;
	Action<List<PresentScreen.SearchType>> m_Action;


	/// <summary>
	/// Rows in display order, one for each setItemData call in Set.
	/// </summary>
	List<cToggleContentData> m_listData = new List<cToggleContentData>();
	List<PresentScreen.SearchType> m_listSelect = new List<PresentScreen.SearchType>();
	void Awake()
	{
		m_btnClose.SetEventOnClick(EventClose);
		m_btnOk.SetEventOnClick(EventOk);
		GlobalUtils.SetUISound(gameObject);
		m_btnClose.SoundCancel();
	}
	/// <summary>
	/// Empty override; all setup happens in Set.
	/// </summary>
	public override void OnEnter()
	{

	}
	public override void OnExit ()
	{
		m_listSelect.Clear();
		m_listData.Clear();
		if(m_scrollView != null)
		{
			m_scrollView.Destory();
		}
	}

	public void Set(List<PresentScreen.SearchType> _listType, Action<List<PresentScreen.SearchType>> _Action)
	{
		m_Action = _Action;
		// Cleared before copying, so the selection matches _listType exactly.
		m_listSelect.Clear();
		m_listSelect.AddRange(_listType);

		m_labelTitle.text	= SystemString.Get("word_detail_search_select");
		m_labelTip.text		= SystemString.Get("msg_search_to_select_button");
		m_labelOk.text		= SystemString.Get("word_ok");

		setItemData(PresentScreen.SearchType.Fragment,	"word_soul_fragment");
		setItemData(PresentScreen.SearchType.Gold,		"word_gamecoin");
		setItemData(PresentScreen.SearchType.Cash,		"word_p_coin");
		setItemData(PresentScreen.SearchType.Elixir,	"word_elixir");
		setItemData(PresentScreen.SearchType.Coin,		"word_coin");
		setItemData(PresentScreen.SearchType.Box,		"word_box");
		setItemData(PresentScreen.SearchType.Exp,		"word_exp_book");
		setItemData(PresentScreen.SearchType.Ether,		"word_ether");
		setItemData(PresentScreen.SearchType.Fruit,		"word_fruit");
		setItemData(PresentScreen.SearchType.Scroll,	"word_scroll");
		setItemData(PresentScreen.SearchType.Equip,		"stat_equipment_value");

		m_scrollView.Init("UI/Prefab/Scr_ToggleContentItem", m_listData.Count, cbItemUpdate, true);
		m_scrollView.InitPosition();
		// The list panel is placed one depth above this popup.
		m_scrollView.panel.depth = m_depth + 1;
	}

	void setItemData( PresentScreen.SearchType _eType, string _str )
	{
		cToggleContentData data = new cToggleContentData();
		// The byte value of the enum is the row's identity; cbItemUpdate and cbItemSelect compare
		// against it.
		data.m_nIndex = (byte)_eType;
		data.m_strLabel = SystemString.Get(_str);
		m_listData.Add(data);
	}
	void cbItemUpdate(GameObject _go, int _nIndex)
	{
		UIScr_ToggleContentItem script = _go.GetComponent<UIScr_ToggleContentItem>();
		if (script != null)
		{
			// Called for each row the scroll view shows, with _nIndex as the position in
			// m_listData.
			script.Set(m_listData[_nIndex], _nIndex, cbItemSelect);
			script.setToggleGroup(0);
			for (int i = 0; i < m_listSelect.Count; ++i)
			{
				if ((byte)m_listSelect[i] == m_listData[_nIndex].m_nIndex)
				{
					script.setSelect(true);
				}
			}
		}
	}
	void cbItemSelect(int _nIndex)
	{
		// The int is read as a SearchType through its byte value. Example: with Gold and Box
		// selected, clicking Gold removes it and clicking Ether adds it.
		PresentScreen.SearchType eItemIndex = (PresentScreen.SearchType)(byte)_nIndex;
		PresentScreen.SearchType eRemoveItem = PresentScreen.SearchType.End;
		for (int i = 0; i < m_listSelect.Count; ++i)
		{
			if (m_listSelect[i] == eItemIndex) eRemoveItem = m_listSelect[i];
		}

		// No row is built for End, so it marks "not found".
		if (eItemIndex == eRemoveItem) m_listSelect.Remove(eItemIndex);
		else
		{
			m_listSelect.Add(eItemIndex);
		}
	}

	void EventClose(GameObject _go)
	{
		ClosePopup();
	}
	void EventOk(GameObject _go)
	{
		// Passes m_listSelect itself, not a copy.
		if (m_Action != null) m_Action(m_listSelect);
		ClosePopup();
	}
}
