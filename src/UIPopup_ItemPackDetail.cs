/*
 * Shows the contents of one special shop pack as a scroll of item icons, with a detail area for
 * whichever icon is selected. Set collects the pack's rows from the special shop item table and
 * builds the scroll. cbItemUpdate fills the icons, and cbItemSelect moves the highlight and calls
 * setInfoDisplay. setInfoDisplay swaps between a prompt and the selected item's name, count,
 * description and a pooled icon. m_scrSelectIcon holds the selected icon and is cleared when that
 * icon is recycled.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPopup_ItemPackDetail : UIPopup
{
    [SerializeField]
    private UILabel m_labelTitle;
    [SerializeField]
    private UILabel m_labelName;
    [SerializeField]
    private UILabel m_labelCntTitle;
    [SerializeField]
    private UILabel m_labelCnt;
    [SerializeField]
    private UILabel m_labelDescTitle;
    [SerializeField]
    private UILabel m_labelDesc;
    [SerializeField]
    private UILabel m_labelLockInfo;

    [SerializeField]
    private UIButton m_btnClose;
    [SerializeField]
    private UIButton m_btnOk;

    [SerializeField]
    private UIRecycleScrollView m_scrollView;

    /// <summary>
    /// Index 0 is the nothing-selected prompt and index 1 is the detail view, so setInfoDisplay
    /// needs both entries.
    /// </summary>
    [SerializeField]
    private GameObject[] m_goSelectType;
    [SerializeField]
    private GameObject m_goInfoIconRoot;

    private ItemIcon m_scrSelectIcon;
    private GameObject m_goInfoIcon;

    /// <summary>
    /// Set only appends to this list; OnExit is what empties it between uses.
    /// </summary>
    private List<master_special_shop_itemRow> m_listItem = new List<master_special_shop_itemRow>();

    private void Awake()
    {
        m_btnClose.SetEventOnClick(EventClose);
        m_btnOk.SetEventOnClick(EventClose);
    }

    public override void OnExit()
    {
        if (m_scrollView != null)
            m_scrollView.Destory();

        if (m_goInfoIcon != null)
            MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_ItemIcon", m_goInfoIcon);
        m_goInfoIcon = null;

        m_scrSelectIcon = null;
        m_listItem.Clear();
    }

    public void Set(master_special_shop_item_packRow _cPackData)
    {
        m_scrSelectIcon = null;

        m_labelTitle.text = _cPackData.name;
        m_labelCntTitle.text = SB.Str(SystemString.Get("word_quantity"), " :");
        m_labelDescTitle.text = SystemString.Get("word_product_info");

        // Scans every row of the table and keeps those whose pack id matches this pack.
        foreach (KeyValuePair<int, master_special_shop_itemRow> kvp in Singleton<TableManager>.Instance.special_shop_itemList.Data)
        {
            if (kvp.Value.special_shop_item_pack_id == _cPackData.id)
                m_listItem.Add(kvp.Value);
        }

        setInfoDisplay();

        m_scrollView.Init("UI/Prefab/Ico_ItemIcon", m_listItem.Count, cbItemUpdate, true);
        m_scrollView.InitPosition(false);
        m_scrollView.panel.depth = m_depth + 1;
    }

    private void setInfoDisplay()
    {
        // The old detail icon goes back to the pool first, so each call leaves at most one detail
        // icon alive.
        if (m_goInfoIcon != null)
            MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_ItemIcon", m_goInfoIcon);
        m_goInfoIcon = null;

        if (m_scrSelectIcon == null)
        {
            m_goSelectType[0].SetActive(true);
            m_goSelectType[1].SetActive(false);
            m_labelLockInfo.text = SB.FormatStr(SystemString.Get("msg_item_select"));
        }
        else
        {
            m_goSelectType[0].SetActive(false);
            m_goSelectType[1].SetActive(true);

            master_itemRow item = Singleton<TableManager>.Instance.itemList.GetRow(m_scrSelectIcon.ItemIndex);

            m_labelName.text = item.name;
            // The count shown is the one stored on the selected list icon, which cbItemUpdate sets
            // from item_count.
            m_labelCnt.text = m_scrSelectIcon.getCount().ToString();
            m_labelDesc.text = item.description;
            m_goInfoIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_ItemIcon", m_goInfoIconRoot);
            {
                var scrIcon = m_goInfoIcon.GetComponent<ItemIcon>();
                scrIcon.SetDisplay(m_scrSelectIcon.ItemIndex);
                scrIcon.SetSize(0.9f);
            }
        }
    }

    /// <summary>
    /// 取得アイテム内容を表示／更新
    /// </summary>
    /// <param name="_go"></param>
    /// <param name="_nIndex"></param>
    private void cbItemUpdate(GameObject _go, int _nIndex)
    {
        var scrIcon = _go.GetComponent<ItemIcon>();
        if (scrIcon != null)
        {
            scrIcon.SetDisplay(m_listItem[_nIndex].item_id, cbItemSelect);
            scrIcon.SetSize(0.85f);
            // Recycled icons may carry an old highlight, so it is cleared here. This also gives up
            // the selection once the selected item's row is reused.
            scrIcon.setStatusEnable(ItemIcon.StatusType.Selected, false);
            if (scrIcon == m_scrSelectIcon)
                m_scrSelectIcon = null;
            scrIcon.SetCount(m_listItem[_nIndex].item_count);
        }
    }

    private void cbItemSelect(ItemIcon _scrIcon)
    {
        // Tapping the already selected icon does nothing, so tapping cannot deselect.
        if (_scrIcon == m_scrSelectIcon)
            return;

        // The new icon is highlighted before the old one is cleared, and then the details are
        // redrawn.
        _scrIcon.setStatusEnable(ItemIcon.StatusType.Selected, true);

        if (m_scrSelectIcon != null)
            m_scrSelectIcon.setStatusEnable(ItemIcon.StatusType.Selected, false);

        m_scrSelectIcon = _scrIcon;

        setInfoDisplay();
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    /// <param name="_go"></param>
    private void EventClose(GameObject _go)
    {
        ClosePopup();
    }
}
