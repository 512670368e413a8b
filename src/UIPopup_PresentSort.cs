/*
 * Popup that lets the player pick one sort order from a fixed list, chosen by menu, and hands the
 * choice to a callback when OK is pressed. Set fills m_listData through setSortData and then sizes
 * a recycled scroll view to it. cbItemUpdate binds each visible row and selects the row whose
 * position equals m_nSortType. cbItemToggle records the toggled index, and EventOk passes that
 * index to the callback. Because the row position is compared with the sort value, each enum value
 * has to equal its position in the list it is added to.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPopup_PresentSort : UIPopup
{
	#region INSPECTOR
	[SerializeField] UILabel	m_labelTitle;
	[SerializeField] UILabel	m_labelTip;
	[SerializeField] UIButton	m_btnClose;

	[SerializeField] UIButton	m_btnOk;
	[SerializeField] UILabel	m_labelOk;
    
    [SerializeField] UIRecycleScrollView	m_scrollView;
#endregion	// INSPECTOR

	/// <summary>
	/// Holds the current choice. Set seeds it, each toggle overwrites it, and EventOk reports it.
	/// </summary>
	int							m_nSortType;
	System.Action<int>			m_Action;

	/// <summary>
	/// Rows in display order. Set only appends to this list, and it is emptied in OnExit, so
	/// calling Set twice without an exit in between would double the rows.
	/// </summary>
	List<cToggleContentData>	m_listData = new List<cToggleContentData>();

	void Awake()
	{
		NGUIExtensions.SetEventOnClick(m_btnClose, EventClose);
		NGUIExtensions.SetEventOnClick(m_btnOk, EventOk);
        GlobalUtils.SetUISound(this.gameObject);

        //AndroidCancel 
        NGUIExtensions.SoundCancel(m_btnClose);
	}

	public override void OnEnter() {}

	/// <summary>
	/// Clears the rows and destroys the scroll view so that the next Set starts from nothing.
	/// </summary>
	public override void OnExit()
	{
		m_listData.Clear();
		if( m_scrollView != null )
			m_scrollView.Destory();
	}

	/// <summary>
	/// The callback is kept and only called from EventOk, so closing with the close button drops
	/// any change the player made.
	/// </summary>
	public void Set(SortMenu _eMenu, int _nCurSortType, System.Action<int> _Action)
	{
		m_Action = _Action;
        m_nSortType = _nCurSortType;

		m_labelTitle.text	= SystemString.Get("word_sort_method");
		m_labelTip.text		= SystemString.Get("msg_sort_tip");
		m_labelOk.text		= SystemString.Get("word_ok");

        // A menu value with no case here adds no rows, and the scroll view then opens with zero
        // items.
        switch (_eMenu)
        {
            // 보관함 선물수령
            case SortMenu.PresentScreen:
                {
					setSortData((int)eSortPresent.DateDesc, "word_send_date", "word_descending");
					setSortData((int)eSortPresent.DateAsc, "word_send_date", "word_ascending");
					setSortData((int)eSortPresent.RareDesc, "word_rare_grade", "word_descending");
					setSortData((int)eSortPresent.RareAsc, "word_rare_grade", "word_ascending");
					setSortData((int)eSortPresent.DisappearDesc, "word_limit_date", "word_descending");
					setSortData((int)eSortPresent.DisappearAsc, "word_limit_date", "word_ascending");
                }
                break;
            // 선물수령
            case SortMenu.ItemScreen:
                {
					// Basic has no direction, so the empty second key makes setSortData build a
					// one-part label.
					setSortData((int)eSortAcquire.Basic, "word_basic", string.Empty);
					setSortData((int)eSortAcquire.DateDesc, "word_recv_date", "word_descending");
					setSortData((int)eSortAcquire.DateAsc, "word_recv_date", "word_ascending");
                }
                break;
            // 장비보관함
            case SortMenu.Equipment:
                {
					setSortData((int)eSortEquip.Basic, "word_basic", string.Empty);
					setSortData((int)eSortEquip.Equipment, "word_equipment", string.Empty);
					setSortData((int)eSortEquip.ProficiencyDesc, "word_proficiency", "word_descending");
					setSortData((int)eSortEquip.ProficiencyAsc, "word_proficiency", "word_ascending");
					setSortData((int)eSortEquip.DateDesc, "word_recv_date", "word_descending");
					setSortData((int)eSortEquip.DateAsc, "word_recv_date", "word_ascending");
                }
                break;
        }

		// This must come after the switch, because the item count is read from the filled list.
		m_scrollView.Init("UI/Prefab/Scr_ToggleContentItem", m_listData.Count, cbItemUpdate, true);
		m_scrollView.InitPosition(false);
		// Places the scroll panel one depth above the popup so its rows draw over the popup body.
		m_scrollView.panel.depth = m_depth+1;
	}


	/// <summary>
	/// Builds one row from the sort value and one or two string keys. For example, the keys
	/// word_send_date and word_descending give the two localized words joined with nothing between
	/// them.
	/// </summary>
	void setSortData(int _nType, string _strName, string _strAsc)
	{
		cToggleContentData	cData	= new cToggleContentData();

		cData.m_nIndex	= _nType;

		string	strLeftAlign = string.Empty;
		string	strSortType;
		if( !string.IsNullOrEmpty(_strAsc) )
			strSortType = string.Format("{0}{1}{2}", SystemString.Get(_strName), strLeftAlign, SystemString.Get(_strAsc));
		else
			strSortType = string.Format("{0}{1}", SystemString.Get(_strName), strLeftAlign);

		cData.m_strLabel	= strSortType;

		m_listData.Add(cData);
	}

	void cbItemUpdate(GameObject _go, int _nIndex)
	{
		UIScr_ToggleContentItem	cItem	= _go.GetComponent<UIScr_ToggleContentItem>();
		if( cItem != null )
		{
			cItem.Set(m_listData[_nIndex], _nIndex, cbItemToggle);
			// Every row shares toggle group 2, so turning one row on turns the others off.
			cItem.setToggleGroup(2);

			// Recycled rows are reused for other indexes, so selection is set both ways each time
			// a row is bound, never only turned on.
			if( _nIndex == m_nSortType )
				cItem.setSelect(true);
			else
				cItem.setSelect(false);
		}
	}

	void cbItemToggle(int _nIndex)
	{
		m_nSortType = _nIndex;
	}

	void EventClose(GameObject _go)
	{
		ClosePopup();
	}

	/// <summary>
	/// Closes even when no callback was given.
	/// </summary>
	void EventOk(GameObject _go)
	{
		if( m_Action != null )
			m_Action(m_nSortType);

		ClosePopup();
	}
}
