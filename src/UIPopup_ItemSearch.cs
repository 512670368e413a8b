/*
 * Lets the player pick any number of item search categories from a fixed toggle list and returns
 * the picks to a callback. Set copies the current selection into m_listSelect and builds one
 * toggle row per category. cbItemUpdate lights rows already chosen, and cbItemSelect toggles a
 * category in or out. OK passes m_listSelect to the callback and closes, while the close button
 * closes without calling it.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class UIPopup_ItemSearch : UIPopup
{
    [SerializeField]
    private UILabel m_labelTitle;
    [SerializeField]
    private UILabel m_labelTip;

    [SerializeField]
    private UIButton m_btnClose;
    [SerializeField]
    private UIButton m_btnOk;
    [SerializeField]
    private UILabel m_labelOk;

    [SerializeField]
    private UIRecycleScrollView m_scrollView;

    /// <summary>
    /// Set only appends here; OnExit empties the list before the next use.
    /// </summary>
    List<cToggleContentData>    m_listData = new List<cToggleContentData>();
    List<ItemListScreen.SearchType> m_listSelect = new List<ItemListScreen.SearchType>();

    System.Action<List<ItemListScreen.SearchType>> m_Action;

    private void Awake()
    {
        m_btnClose.SetEventOnClick(EventClose);
        m_btnOk.SetEventOnClick(EventOk);

        GlobalUtils.SetUISound(gameObject);
        m_btnClose.SoundCancel();
    }

    public override void OnEnter()
    {
    }

    public override void OnExit()
    {
        m_listSelect.Clear();
        m_listData.Clear();
        if (m_scrollView != null)
            m_scrollView.Destory();
    }

    public void Set(List<ItemListScreen.SearchType> _listType, List<ItemListScreen.SearchType> _listFilterType, System.Action<List<ItemListScreen.SearchType>> _Action)
    {
        m_Action = _Action;
        m_listSelect.Clear();
        m_listSelect.AddRange(_listType);

        m_labelTitle.text = SystemString.Get("word_detail_search_select");
        m_labelTip.text = SystemString.Get("msg_search_to_select_button");
        m_labelOk.text = SystemString.Get("word_ok");
        
        // cbItemUpdate compares each selected type's byte value with the row position, not with
        // m_nIndex. So a row is lit only when its place in this call order equals a selected
        // type's value.
        setItemData(ItemListScreen.SearchType.Fragment, "word_soul_fragment");
        setItemData(ItemListScreen.SearchType.Box, "word_box");
        setItemData(ItemListScreen.SearchType.Exp, "word_exp_book");
        setItemData(ItemListScreen.SearchType.Ether, "word_ether");
        setItemData(ItemListScreen.SearchType.Fruit, "word_fruit");
        setItemData(ItemListScreen.SearchType.Scroll, "word_scroll");
        setItemData(ItemListScreen.SearchType.ActionPoint, "word_ap");

        m_scrollView.Init("UI/Prefab/Scr_ToggleContentItem", m_listData.Count, cbItemUpdate, true);
        m_scrollView.InitPosition(false);
        m_scrollView.panel.depth = m_depth + 1;
    }

    private void setItemData(ItemListScreen.SearchType _eType,string _str)
    {
        cToggleContentData data = new cToggleContentData();
        data.m_nIndex = (byte)_eType;
        data.m_strLabel = SystemString.Get(_str);
        m_listData.Add(data);
    }

    /// <summary>
    /// 取得アイテム内容を表示／更新
    /// </summary>
    /// <param name="_go"></param>
    /// <param name="_nIndex"></param>
    private void cbItemUpdate(GameObject _go, int _nIndex)
    {
        var scrIcon = _go.GetComponent<UIScr_ToggleContentItem>();
        if (scrIcon != null)
        {
            scrIcon.Set(m_listData[_nIndex], _nIndex, cbItemSelect);
            scrIcon.setToggleGroup(0);
            for (int i = 0; i < m_listSelect.Count; i++)
            {
                if((byte)m_listSelect[i] == _nIndex)
                    scrIcon.setSelect(true);
            }
        }
    }

    private void cbItemSelect(int _nIndex)
    {
        ItemListScreen.SearchType ItemType = (ItemListScreen.SearchType)_nIndex;
        // End stands for "not found". If the tapped type is already selected it is removed,
        // otherwise it is added; for example, {Box} becomes {} on Box and {Box, Exp} on Exp.
        ItemListScreen.SearchType select = ItemListScreen.SearchType.End;
        for(int i=0;i<m_listSelect.Count;i++)
        {
            if (m_listSelect[i] == ItemType)
                select = m_listSelect[i];
        }
        if (ItemType == select)
            m_listSelect.Remove(ItemType);
        else
            m_listSelect.Add(ItemType);
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    /// <param name="_go"></param>
    private void EventClose(GameObject _go)
    {
        ClosePopup();
    }

    private void EventOk(GameObject _go)
    {
        // The callback gets this popup's own list rather than a copy, and OnExit later clears that
        // same list.
        m_Action?.Invoke(m_listSelect); 
        ClosePopup();
    }
}
