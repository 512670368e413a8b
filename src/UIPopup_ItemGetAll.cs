/*
 * Shows a scrolling list of obtained items or units in a popup, built from whichever source list a
 * caller has. Each Set overload records the GetItemType and copies its source into m_listData, or
 * keeps present data in m_listPresentData. setScreen then sizes the recycle scroll view, which
 * calls cbItemUpdate for each visible row; cbItemUpdate picks the list and the table lookup by
 * that type. SetMagicStoneFund separately shows message boxes about dark matter and facilities.
 * Both buttons close through EventClose, which first runs any gacha callbacks, and OnExit empties
 * the lists and tears down the scroll view.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPopup_ItemGetAll : UIPopup
{
    [SerializeField]
    private UILabel m_labelTitle;
    [SerializeField]
    private UILabel m_labelSubTitle;
    [SerializeField]
    private UIRecycleScrollView m_scrollView;
    [SerializeField]
    private UIButton m_btnClose;
    [SerializeField]
    private UIButton m_btnOk;
    [SerializeField]
    private UILabel m_labelOk;

    /// <summary>
    /// cbItemUpdate uses this to choose which list a row reads. Present reads m_listPresentData and
    /// every other handled type reads m_listData, so the type passed to Set must match the overload
    /// used.
    /// </summary>
    private GetItemType m_eType;
    private List<GetItemData> m_listPresentData;
    private List<UseItem> m_listData;

    bool isVipPopup = false;
    long prevCoin = 0;
    int prevVip = 0;

    // 暗黒物質増加　フラグ
    bool isDarkMatter = false;
    // 暗黒物質増加　数
    int darkMatterCount = 0;
    bool isMining = false;

    /// <summary>
    /// Only the gacha overload assigns m_cAction and m_cActionClose; the other overloads leave
    /// whatever values these already hold.
    /// </summary>
    private System.Action m_cAction;
    private System.Action m_cActionClose;    // 閉じるだけじゃ戻らない時があるから

    private void Awake()
    {
        m_btnClose.SetEventOnClick(EventClose);
        m_btnOk.SetEventOnClick(EventClose);

        GlobalUtils.SetUISound(gameObject);
        m_btnClose.SoundCancel();
    }

    /// <summary>
    /// Clears the lists in place rather than replacing them. When the UseItem overload was used,
    /// m_listData is the caller's own list, so that list is emptied too.
    /// </summary>
    public override void OnExit()
    {
        if (m_scrollView != null)
            m_scrollView.Destory();

        if (m_listPresentData != null)
            m_listPresentData.Clear();

        if (m_listData != null)
            m_listData.Clear();
    }

    // プレゼント
    public void Set(GetItemType _eType, List<GetItemData> _listPresent = null)
    {
        m_eType = _eType;
        m_listPresentData = _listPresent ?? new List<GetItemData>();

        // A null list is shown as an empty list.
        setScreen(m_listPresentData.Count);
    }

    // 特別配布ボックス
    public void Set(GetItemType _eType, List<master_special_shop_itemRow> _listRow)
    {
        m_eType = _eType;

        m_listData = new List<UseItem>();

        // Copies only id and count from each shop row into a fresh UseItem, so the popup never
        // holds the table rows themselves.
        for (int i = 0; i < _listRow.Count; i++)
        {
            UseItem cData = new UseItem();
            cData.item_id = _listRow[i].item_id;
            cData.item_count = _listRow[i].item_count;
            m_listData.Add(cData);
        }

        setScreen(m_listData.Count);
    }

    // 購入 スキル増加
    // ボックス
    public void Set(GetItemType _eType, List<UseItem> _listData)
    {
        m_eType = _eType;

        // Keeps the caller's list itself rather than a copy; setScreen fixes the row count from
        // its length at this point.
        m_listData = _listData;

        setScreen(m_listData.Count);
    }

    // 自分の情報
    public void Set(GetItemType _eType, List<AddItem> _listData)
    {
        m_eType = _eType;

        m_listData = new List<UseItem>();

        for (int i = 0; i < _listData.Count; i++)
        {
            UseItem cData = new UseItem();
            cData.item_id = _listData[i].item_id;
            cData.item_count = _listData[i].item_count;
            m_listData.Add(cData);
        }

        setScreen(m_listData.Count);
    }

    // 購入
    public void Set(GetItemType _eType, List<PurchaseList> _purchaseListData)
    {
        m_eType = _eType;

        m_listData = new List<UseItem>();
        // Flattens every get_item entry of every purchase into one list, in purchase order; for
        // example, two purchases with 2 and 3 items give 5 rows.
        for (int j = 0; j < _purchaseListData.Count; j++)
        {
            for (int i = 0; i < _purchaseListData[j].get_item.Count; i++)
            {
                UseItem cData = new UseItem();
                cData.item_id = _purchaseListData[j].get_item[i].item_id;
                cData.item_count = _purchaseListData[j].get_item[i].item_count;
                m_listData.Add(cData);
            }
        }

        setScreen(m_listData.Count);
    }

    // ガチャ
    public void Set(GetItemType _eType, List<GachaItem> _listItem, List<GachaUnit> _listUnit, System.Action _cb, System.Action _cbClose = null)
    {
        m_eType = _eType;
        m_cAction = _cb;
        m_cActionClose = _cbClose;
        m_listData = new List<UseItem>();

        // Items are added first, then units. Item rows set item_id, while unit rows set id with a
        // count of 1 and leave item_id unset, which is how cbItemUpdate tells them apart.
        for (int i = 0; i < _listItem.Count; i++)
        {
            UseItem cData = new UseItem();
            cData.item_id = _listItem[i].item_id;
            cData.item_count = _listItem[i].count;
            m_listData.Add(cData);
        }
        for (int i = 0; i < _listUnit.Count; i++)
        {
            UseItem cData = new UseItem();
            cData.id = _listUnit[i].unit_id;
            cData.item_count = 1;
            m_listData.Add(cData);
        }

        setScreen(m_listData.Count);
    }

    /// <summary>
    /// Title, subtitle and button text are the same for every type; only the row count varies. The
    /// scroll view is rebuilt with cbItemUpdate as its row filler and gets a panel depth one above
    /// the popup's m_depth, so the list draws above the popup's own panel.
    /// </summary>
    private void setScreen(int _nCount)
    {
        m_labelTitle.text = SystemString.Get("word_get_item");
        m_labelSubTitle.text = SystemString.Get("msg_get_item");
        m_labelOk.text = SystemString.Get("word_ok");

        m_scrollView.Init("UI/Prefab/Scr_ItemGetAllItem", _nCount, cbItemUpdate, true);
        m_scrollView.InitPosition(false);
        m_scrollView.panel.depth = m_depth + 1;
    }

    /// <summary>
    /// 取得アイテム内容を表示／更新
    /// </summary>
    /// <param name="_go"></param>
    /// <param name="_nIndex"></param>
    private void cbItemUpdate(GameObject _go, int _nIndex)
    {
        // Rows without a UIScr_ItemGetAllItem component are left untouched.
        var scrItem = _go.GetComponent<UIScr_ItemGetAllItem>();
        if (scrItem != null)
        {
            // Box, Special and Buy render identically from the item table. A type with no case
            // here leaves the row as it was.
            switch (m_eType)
            {
                case GetItemType.Present:
                    scrItem.Set(m_listPresentData[_nIndex], _nIndex);
                    break;
                case GetItemType.Box:
                    {
                        master_itemRow item = Singleton<TableManager>.Instance.itemList.GetRow(m_listData[_nIndex].item_id);
                        scrItem.Set(item.name, m_listData[_nIndex].item_count, _nIndex);
                    }
                    break;
                case GetItemType.Special:
                    {
                        master_itemRow item = Singleton<TableManager>.Instance.itemList.GetRow(m_listData[_nIndex].item_id);
                        scrItem.Set(item.name, m_listData[_nIndex].item_count, _nIndex);
                    }
                    break;

                // ガチャ
                case GetItemType.Gacha:
                    {
                        // Item rows are tested first; a row with both item_id and id at zero gets
                        // no text.
                        if (m_listData[_nIndex].item_id != 0)
                        {
                            master_itemRow item = Singleton<TableManager>.Instance.itemList.GetRow(m_listData[_nIndex].item_id);
                            scrItem.Set(item.name, m_listData[_nIndex].item_count, _nIndex);
                        }
                        else if (m_listData[_nIndex].id != 0)
                        {
                            // Units are labeled with name_ja from the unit table, while items use
                            // name from the item table.
                            master_unitRow unit = Singleton<TableManager>.Instance.unitList.GetRow(m_listData[_nIndex].id);
                            scrItem.Set(unit.name_ja, m_listData[_nIndex].item_count, _nIndex);
                        }
                    }
                    break;

                // 購入
                case GetItemType.Buy:
                    {
                        master_itemRow item = Singleton<TableManager>.Instance.itemList.GetRow(m_listData[_nIndex].item_id);
                        scrItem.Set(item.name, m_listData[_nIndex].item_count, _nIndex);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Only sets the VIP flag and stores the two values; nothing on screen changes here.
    /// </summary>
    public void SetVip(int nPrevVip, long nPrevCoin)
    {
        isVipPopup = true;

        prevCoin = nPrevCoin;
        prevVip = nPrevVip;
    }

    // 暗黒物質buyパックの暗黒物質と追加設備
    public void SetMagicStoneFund(int dark_matter_count, List<PlayerFacility> facilityList)
    {
        // Builds two comma-joined name lists from facilityList. Facilities with create set go to
        // the available list, others with update set go to the reset list, and entries whose
        // valid_term is null or empty are skipped. isMining becomes true whenever facilityList has
        // any entries.
        string miningString = string.Empty;
        string miningResetString = string.Empty;
        darkMatterCount = dark_matter_count;

        if (facilityList != null && facilityList.Count > 0)
        {
            string facilityAvailableString = string.Empty;
            string facilityResetString = string.Empty;
            for (int i=0; i<facilityList.Count; i++)
            {
                if (facilityList[i].valid_term == null || facilityList[i].valid_term.Length == 0)
                    continue;

                master_facilityRow row = Singleton<TableManager>.Instance.facilityList.GetRow(facilityList[i].facility_id);
                // create is checked before update, so an entry with both flags lands only in the
                // available list.
                if (facilityList[i].create)
                {
                    // The separator goes in before each name after the first; for example, names A
                    // then B give "A , B".
                    if (facilityAvailableString.Length > 0)
                        facilityAvailableString += " , ";

                    if (row != null)
                        facilityAvailableString += row.name;
                }
                // updateはfalseならcreateになってるっぽいので、互換性を明確にするため先にcreateの判定をしました
                else if (facilityList[i].update)
                {
                    if (facilityResetString.Length > 0)
                        facilityResetString += " , ";

                    if (row != null)
                        facilityResetString += row.name;
                }
            }

            miningString = facilityAvailableString;
            miningResetString = facilityResetString;            

            isMining = true;
        }
        else
        {
            isMining = false;
        }

        // When there is dark matter to report, its box is shown first and the mining text is built
        // inside that box's callback. Without dark matter, the mining box is shown directly. The
        // mining text is built the same way in both paths.
        if (darkMatterCount > 0)
        {
            isDarkMatter = true;

            darkMatterCount = dark_matter_count;
            MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SB.FormatStr(SystemString.Get("label_get_darkmatter"), darkMatterCount),
                ()=> {
                if (isMining)
                {
                    string labelstr = string.Empty;
                    if (miningString.Length > 0)
                    {
                        // An item for collecting '(発掘可能になりました)%s'.', is released.
                        labelstr = SB.FormatStr(SystemString.Get("label_available_mining"), miningString);
                    }
                    // When only reset names exist, labelstr starts with the newline because the
                    // available text stayed empty. With both lists present, the two messages sit
                    // on separate lines.
                    if (miningResetString.Length > 0)
                    {
                        labelstr += "\n";
                        // The collection time of '(発掘時間が更新されました)%s' was reset.
                        labelstr += SB.FormatStr(SystemString.Get("label_reset_mining"), miningResetString);
                    }

                    MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(labelstr);
                }
            }, true);
        }
        else
        {
            isDarkMatter = false;

            if (isMining)
            {
                string labelstr = string.Empty;
                if (miningString.Length > 0)
                {
                    // An item for collecting '(発掘可能になりました)%s'.', is released.
                    labelstr = SB.FormatStr(SystemString.Get("label_available_mining"), miningString);
                }
                if (miningResetString.Length > 0)
                {
                    labelstr += "\n";
                    // The collection time of '(発掘時間が更新されました)%s' was reset.
                    labelstr += SB.FormatStr(SystemString.Get("label_reset_mining"), miningResetString);
                }

                MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(labelstr);
            }

        }
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    /// <param name="_go"></param>
    private void EventClose(GameObject _go)
    {
        // Runs m_cAction and then m_cActionClose before closing, so both callbacks fire from
        // either button. ClosePopup is called with false here, unlike in the other popups' close
        // handlers.
        if (m_cAction != null)
            m_cAction();
        if (m_cActionClose != null)
            m_cActionClose();
        ClosePopup(false);
    }
}
