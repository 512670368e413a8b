/*
 * Popup for choosing which item to take out of a box. Set resets any earlier selection, gathers
 * every item_box row that belongs to the opened item, and fills a recycling scroll view with those
 * contents. Tapping an icon highlights it, stores its index and switches the info panel from a
 * prompt to that item's name, description, quantity and icon. Exchange sends the box index, the
 * quantity and the chosen index, then closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPopup_ItemExchange : UIPopup
{
    #region SERIALIZED_VALUE
    [SerializeField]
    UILabel     m_labelTitle        = null;
    [SerializeField]
    UILabel     m_labelName         = null;
    [SerializeField]
    UILabel     m_labelCntTitle     = null;
    [SerializeField]
    UILabel     m_labelCnt          = null;
    [SerializeField]
    UILabel     m_labelDescTitle    = null;
    [SerializeField]
    UILabel     m_labelDesc         = null;
    [SerializeField]
    UILabel     m_labelLockInfo     = null;
    [SerializeField]
    UIButton    m_btnClose          = null;
    [SerializeField]
    UIButton    m_btnCancel         = null;
    [SerializeField]
    UILabel     m_labelCancel       = null;
    [SerializeField]
    UIButton    m_btnExchange       = null;
    [SerializeField]
    UILabel     m_labelExchange     = null;
    [SerializeField]
    UIRecycleScrollView m_scrollView        = null;
    [SerializeField]
    GameObject[] m_goSelectType             = null;
    [SerializeField]
    GameObject[] m_goExchange               = null;
    [SerializeField]
    GameObject  m_goInfoIconRoot        = null;
    #endregion

    #region PRIVATE_VALUE
    ItemBase    m_cBasicItem            = null;
    ItemIcon    m_scrSelectIcon         = null;
    /// <summary>
    /// Item index of the chosen content; -1 means nothing is chosen, which puts setInfoDisplay in
    /// its prompt state and blocks EventExchange.
    /// </summary>
    int         m_nSelectItemIdx        = -1;
    GameObject  m_goInfoIcon            = null;

    /// <summary>
    /// Item indices the box can give, in table enumeration order; each scroll row index maps
    /// directly into this list.
    /// </summary>
    List<int>   m_listItemIdx           = new List<int>();
    /// <summary>
    /// Quantity supplied by the caller; it is shown on every listed icon and sent with the exchange
    /// request.
    /// </summary>
    int         m_nSelectCount          = 0;
    #endregion

    #region UNITY_FUNCTIONS
    void Awake()
    {
        NGUIExtensions.SetEventOnClick(m_btnClose, EventClose);
        NGUIExtensions.SetEventOnClick(m_btnCancel, EventClose);
        NGUIExtensions.SetEventOnClick(m_btnExchange, EventExchange);
        GlobalUtils.SetUISound(gameObject);
        NGUIExtensions.SoundCancel(m_btnCancel);
        NGUIExtensions.SoundCancel(m_btnClose);
    }
    #endregion

    public void Set(ItemBase _cSelectItem, int _nSelectCount)
    {
        // Clears the previous selection and returns the old info icon to the pool, so reopening
        // the popup with another box starts from the prompt state.
        m_scrSelectIcon     = null;
        m_nSelectItemIdx    = -1;
        m_listItemIdx.Clear();

        if (m_scrollView    != null)        m_scrollView.Destory();
        if( m_goInfoIcon !=null )
        {
            MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_ItemIcon", m_goInfoIcon);
            m_goInfoIcon = null;
        }

        m_cBasicItem        = _cSelectItem;
        m_nSelectCount      = _nSelectCount;

        m_labelTitle.text = SystemString.Get("msg_select_item_exchange");
        m_labelCntTitle.text = SB.Str(SystemString.Get("word_quantity"), " :");
        m_labelDescTitle.text = SystemString.Get("word_product_info");
        m_labelCancel.text = SystemString.Get("word_cancel");
        m_labelExchange.text = SystemString.Get("word_exchange");

        setInfoDisplay();

        foreach (var kvp in Singleton<TableManager>.Instance.item_boxList.Data)
        {
            // Example: if the opened item's index is 50 and two rows have box_item_id 50 with
            // item_id 101 and 102, both 101 and 102 are listed.
            if (_cSelectItem.ItemIndex == kvp.Value.box_item_id)
                m_listItemIdx.Add(kvp.Value.item_id);
        }

        m_scrollView.Init("UI/Prefab/Ico_ItemIcon", m_listItemIdx.Count, cbItemUpdate, true);
        m_scrollView.InitPosition(false);
        // Puts the list's panel one depth above the popup so the icons draw over it.
        m_scrollView.panel.depth = m_depth + 1;
    }

    void setInfoDisplay()
    {
        // Index 0 of each object pair is the unselected layout and index 1 the selected layout, so
        // both arrays need at least two entries.
        if( m_nSelectItemIdx < 0 )
        {
            m_goSelectType[0].SetActive(true);
            m_goSelectType[1].SetActive(false);

            m_goExchange[0].SetActive(true);
            m_goExchange[1].SetActive(false);

            m_labelLockInfo.text = SB.FormatStr(SystemString.Get("msg_item_select"));
        }
        else
        {
            m_goSelectType[0].SetActive(false);
            m_goSelectType[1].SetActive(true);

            m_goExchange[0].SetActive(false);
            m_goExchange[1].SetActive(true);

            master_itemRow _cItem = Singleton<TableManager>.Instance.itemList.GetRow(m_nSelectItemIdx);
            if (_cItem != null)
            {
                m_labelName.text = _cItem.name;
                m_labelDesc.text = _cItem.description;
            }

            m_labelCnt.text = m_nSelectCount.ToString();

            if (m_goInfoIcon != null)
            {
                // The previous info icon is destroyed here rather than returned to the pool, and a
                // fresh pooled icon takes its place.
                DestroyImmediate(m_goInfoIcon);
                m_goInfoIcon = null;
            }

            m_goInfoIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_ItemIcon", m_goInfoIconRoot);
            ItemIcon _scrIcon = m_goInfoIcon.GetComponent<ItemIcon>();
            _scrIcon.SetDisplay(m_nSelectItemIdx, null);
            _scrIcon.SetSize(0.9f);
        }
    }

    /// <summary>
    /// Called by the scroll view whenever a recycled row is shown for list entry _nIndex.
    /// </summary>
    void cbItemUpdate(GameObject _go, int _nIndex)
    {
        ItemIcon _scrIcon = _go.GetComponent<ItemIcon>();
        if (_scrIcon != null)
        {
            _scrIcon.SetDisplay(m_listItemIdx[_nIndex], cbItemSelect);
            _scrIcon.SetSize(0.8f);
            // Recycled icons are highlighted only when they show the selected item.
            bool _bSelected = m_listItemIdx[_nIndex] == m_nSelectItemIdx;
            _scrIcon.setStatusEnable(ItemIcon.StatusType.Selected, _bSelected);
            // Keeps m_scrSelectIcon pointing at whichever recycled icon currently shows the
            // selection, and drops it when that icon is reused for another entry, so cbItemSelect
            // never unhighlights the wrong row.
            if (_bSelected)
                m_scrSelectIcon = _scrIcon;
            else if (_scrIcon == m_scrSelectIcon)
                m_scrSelectIcon = null;

            _scrIcon.SetCount(m_nSelectCount, false);
        }
    }

    void cbItemSelect(ItemIcon _scrIcon)
    {
        // Tapping the icon that is already selected does nothing.
        if (_scrIcon == m_scrSelectIcon)
            return;

        _scrIcon.setStatusEnable(ItemIcon.StatusType.Selected, true);
        if (m_scrSelectIcon != null)
            m_scrSelectIcon.setStatusEnable(ItemIcon.StatusType.Selected, false);

        m_scrSelectIcon = _scrIcon;
        // The index comes from the tapped icon, which cbItemUpdate set from m_listItemIdx.
        m_nSelectItemIdx = _scrIcon.ItemIndex;
        setInfoDisplay();
    }

    void EventExchange(GameObject _go)
    {
        if (m_nSelectItemIdx < 0)
            return;

        if (m_nSelectCount == 0)
            return;

        // Sends the box's index, the quantity and the chosen index, then closes at once while
        // TransparentLoading runs the request.
        TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coPlayerUseItemBox(m_cBasicItem.ItemIndex, m_nSelectCount, m_nSelectItemIdx));
        ClosePopup();
    }

    void EventClose(GameObject _go)
    {
        ClosePopup();
    }
}
