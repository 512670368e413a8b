/*
 * Popup for choosing which equipment stats to search by. Set copies the caller's selection, adds
 * one toggle row per stat type in a fixed order, and builds the scroll view from those rows. Each
 * toggle flips that type in the working selection, and OK hands the selection list to the callback
 * before closing. OnExit clears both lists and destroys the scroll view, so each opening starts
 * from an empty row list.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPopup_EquipSearch : UIPopup
{
    #region EDITOR
    [SerializeField] private UILabel m_labelTitle;
    [SerializeField] private UILabel m_labelTip;
    [SerializeField] private UIButton m_btnClose;
    [SerializeField] private UIButton m_btnOk;
    [SerializeField] private UILabel m_labelOk;
    [SerializeField] private UIRecycleScrollView m_scrollView;
    #endregion EDITOR

    private System.Action<List<EquipmentScreen.SearchType>> m_Action;
    private List<cToggleContentData> m_listData = new List<cToggleContentData>();
    /// <summary>
    /// Working selection, which starts as a copy of the caller's list.
    /// </summary>
    private List<EquipmentScreen.SearchType> m_listSelect = new List<EquipmentScreen.SearchType>();

    #region Common Popup Functions
    void Awake()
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

        if (m_scrollView != null) { m_scrollView.Destory(); }
    }
    #endregion

    public void Set(List<EquipmentScreen.SearchType> _listType, System.Action<List<EquipmentScreen.SearchType>> _Action)
    {
        m_Action = _Action;
        m_listSelect.Clear();
        m_listSelect.AddRange(_listType);

        m_labelTitle.text   = SystemString.Get("word_detail_search_select");
        m_labelTip.text     = SystemString.Get("msg_search_to_select_button");
        m_labelOk.text      = SystemString.Get("word_ok");

        setItemData(EquipmentScreen.SearchType.health,                      "word_health"                       );
        setItemData(EquipmentScreen.SearchType.strength,                    "word_strength"                     );
        setItemData(EquipmentScreen.SearchType.intelligence,                "word_intelligence"                 );
        setItemData(EquipmentScreen.SearchType.agility,                     "word_agility"                      );
        setItemData(EquipmentScreen.SearchType.critical_hit_rate,           "word_critical_hit_rate"            );
        setItemData(EquipmentScreen.SearchType.critical_damage_rate,        "word_critical_damage_rate"         );
        setItemData(EquipmentScreen.SearchType.critical_hit_reduction_rate, "word_critical_hit_reduction_rate"  );
        setItemData(EquipmentScreen.SearchType.critical_damage_reduction_rate, "word_critical_damage_reduction_rate" );
        setItemData(EquipmentScreen.SearchType.hit,                         "word_hit_rate"                     );
        setItemData(EquipmentScreen.SearchType.evade,                       "word_evade_rate"                   );

        // The row count is taken after the ten rows are added, so it is ten when the list started
        // empty.
        m_scrollView.Init( "UI/Prefab/Scr_ToggleContentItem", m_listData.Count, cbItemUpdate, true);
        m_scrollView.InitPosition(false);
        // The scroll panel is placed one depth above this popup so its rows draw in front.
        m_scrollView.panel.depth = (this.m_depth + 1);
    }

    private void setItemData( EquipmentScreen.SearchType _eType, string _str )
    {
        cToggleContentData data = new cToggleContentData();
        // Each row stores the enum's byte value as its index, along with the label from the
        // localized key.
        data.m_nIndex = (byte)_eType;
        data.m_strLabel = SystemString.Get(_str);
        m_listData.Add(data);
    }

    private void cbItemUpdate(GameObject _go, int _nIndex)
    {
        UIScr_ToggleContentItem item = _go.GetComponent<UIScr_ToggleContentItem>();
        if (item != null)
        {
            item.Set(m_listData[_nIndex], _nIndex, cbItemSelect);
            // Each row is put in toggle group 0 before its checked state is restored.
            item.setToggleGroup(0);

            // A row is checked when its position equals the byte value of a selected type; for
            // example, row 2 is checked if the type with value 2 is in the selection.
            for(int i=0; i<m_listSelect.Count; ++i)
            {
                if ((byte)m_listSelect[i] == _nIndex) { item.setSelect(true); }
            }
        }
    }

    private void cbItemSelect(int _nIndex)
    {
        // The row index is turned back into the type through byte, the reverse of setItemData.
        EquipmentScreen.SearchType eSearch = (EquipmentScreen.SearchType)((byte)_nIndex);

        // End stands for not found; if the clicked type is in the list it is removed, otherwise it
        // is added, so each click toggles membership.
        EquipmentScreen.SearchType tempSearch = EquipmentScreen.SearchType.End;
        for (int i = 0; i < m_listSelect.Count; ++i) { if (m_listSelect[i] == eSearch) { tempSearch = m_listSelect[i]; } }

        if (eSearch == tempSearch) { m_listSelect.Remove(eSearch); }
        else { m_listSelect.Add(eSearch); }
    }

    void EventClose(GameObject _go)
    {
        ClosePopup();
    }

    void EventOk(GameObject _go)
    {
        if (m_Action != null) m_Action.Invoke(m_listSelect);
        ClosePopup();
    }
}
