/*
 * Shows the offer rates for one gacha as a tabbed, scrollable grid, with tabs for units, soul
 * fragments, items and equipment. Set loads the GachaResult for an id, splits and sorts its
 * entries into four lists, selects the Unit tab and calls setMenu, which stores the tab and runs
 * RefreshScreen. RefreshScreen returns the previous cells to UIPool through setRelease, then
 * places pooled title and item prefabs for the current tab only. Tab clicks come back in through
 * EventMenu and setMenu and reuse the lists Set filled. OnExit releases the cells and empties the
 * lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPopup_GachaProbability : UIPopup
{
    public enum MenuType : byte
    {
        Unit = 0,
        Soul,
        Item,
        Equip,
    }

    [SerializeField]
    private UIButton          m_btnClose;
    [SerializeField]
    private UILabel           m_labelTitle;

    [SerializeField]
    private UIToggle[]      m_toggleMenu;
    [SerializeField]
    private UILabel[]           m_labelMenu;

    [SerializeField]
    private UIScrollView      m_scrollView;
    [SerializeField]
    private GameObject          m_goItemRoot;

    /// <summary>
    /// Current tab. setMenu casts a toggle index to it, so the enum values must match the order of
    /// m_toggleMenu and m_labelMenu.
    /// </summary>
    private MenuType     m_eMenu     = MenuType.Unit;

    /// <summary>
    /// Source data for the four tabs, filled by Set and emptied only in OnExit; RefreshScreen reads
    /// whichever list the current tab needs.
    /// </summary>
    private List<GachaItem>     m_listItemData  = new List<GachaItem>();
    private List<GachaItem>     m_listSoultData = new List<GachaItem>();
    private List<GachaUnit>     m_listUnitData  = new List<GachaUnit>();
    private List<GachaEquipment> m_listEquip = new List<GachaEquipment>();

    /// <summary>
    /// Pooled views currently placed under m_goItemRoot; setRelease gives them back to UIPool and
    /// empties these lists.
    /// </summary>
    private List<UIScr_GachaProbabilityItemTitle> m_listTitle = new List<UIScr_GachaProbabilityItemTitle>();
    private List<UIScr_GachaProbabilityItem>      m_listItem  = new List<UIScr_GachaProbabilityItem>();

    private int m_nGachaId;

    /// <summary>
    /// Hooks every tab toggle to EventMenu, which finds the tab by comparing the clicked GameObject
    /// with each toggle.
    /// </summary>
    private void Awake()
    {
        for ( int i = 0; i < m_toggleMenu.Length ; i++ )
            m_toggleMenu[i].SetEventOnClick(EventMenu);

        m_btnClose.SetEventOnClick(EventClose);
        GlobalUtils.SetUISound(gameObject);

        m_btnClose.SoundCancel();
    }

    /// <summary>
    /// Releases the pooled cells, then clears the data lists so that the next Set starts from empty
    /// lists.
    /// </summary>
    public override void  OnExit()
    {
        setRelease();
        m_listUnitData .Clear();
        m_listSoultData.Clear();
        m_listItemData .Clear();
        m_listEquip .Clear();
    }

    /// <summary>
    /// Item cells get their own setRelease before going back to the pool, while titles are returned
    /// as they are. Clearing both lists afterwards stops a second call from returning the same
    /// objects again.
    /// </summary>
    void setRelease()
    {
        for( int i =0; i < m_listTitle.Count ;i++ )
        {
            MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Scr_GachaProbabilityItemTitle", m_listTitle[i].gameObject, false);
        }

        for( int i =0; i < m_listItem.Count ;i++ )
        {
            m_listItem[i].setRelease();
            MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Scr_GachaProbabilityItem", m_listItem[i].gameObject, false);
        }

        m_listTitle.Clear();
        m_listItem.Clear();
    }


    /// <summary>
    /// When no GachaResult exists for the id, it logs the id and closes without touching the lists.
    /// The lists are filled with AddRange and Add, so they hold only this gacha's data if OnExit
    /// has cleared them since the previous Set.
    /// </summary>
    public void  Set(int _nGachaId)
    {
        GachaResult gachaResult = MonoSingleton<GachaDataProcess>.Instance.getData(_nGachaId);
        if (gachaResult == null)
        {
            Debug.Log("GachaResult 데이터 없음 : " + _nGachaId);
            ClosePopup(false);
            return;
        }

        string strTitle = SystemString.Get("word_offer_ratio");
        // Picks the title from the menu value that ScreenManager carries. With no value, or a
        // GachaMenu not listed here, the generic ratio title stays.
        if(MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend != null )
        {
            switch((GachaMenu)(int)MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend)
            {
                case GachaMenu.gold:   strTitle = SystemString.Get("word_gacha_gold_ratio");       break;
                case GachaMenu.cash:   strTitle = SystemString.Get("word_gacha_cash_ratio");       break;
                case GachaMenu.auction:strTitle = SystemString.Get("word_gacha_auction_ratio");    break;
                case GachaMenu.pickup: strTitle = SystemString.Get("word_gacha_pickup_ratio");     break;
            }
        }
        m_labelTitle.text = strTitle;
        // Indexes 0 to 3 follow MenuType order, so m_labelMenu needs at least four labels.
        m_labelMenu[0].text = SystemString.Get("word_unit");
        m_labelMenu[1].text = SystemString.Get("word_soul_fragment");
        m_labelMenu[2].text = SystemString.Get("word_item");
        m_labelMenu[3].text = SystemString.Get("stat_equipment_value");

        m_nGachaId = _nGachaId;

        m_listUnitData.AddRange(gachaResult.unit);

        // Higher grade first, then lower unit_id. RefreshScreen starts a new title group at each
        // grade change, so equal grades must sit next to each other.
        m_listUnitData.Sort((GachaUnit x, GachaUnit y) =>
        {
            int result = 0;

            result = y.grade.CompareTo(x.grade);
            if (result != 0)
                return result;

            result = x.unit_id.CompareTo(y.unit_id);
            return result;
        });

        // Each item goes to the soul list when its table row's category matches soul_fragment, and
        // to the item list otherwise. An item whose id has no table row goes into neither list.
        for( int i =0; i < gachaResult.item.Count ;i++ )
        {
            var itemRow = Singleton<TableManager>.Instance.itemList.GetRow(gachaResult.item[i].item_id);

            if( itemRow == null )
                    continue;

            if (itemRow.category == Item_Category.soul_fragment.ToString())
            {
                m_listSoultData.Add(gachaResult.item[i]);
            }
            else
            {
                m_listItemData.Add(gachaResult.item[i]);
            }
        }
        m_listSoultData.Sort((GachaItem x, GachaItem y) =>
        {
            return x.item_id.CompareTo(y.item_id);
        });

        m_listItemData.Sort((GachaItem x, GachaItem y) =>
        {
            return x.item_id.CompareTo(y.item_id);
        });

        m_listEquip.AddRange(gachaResult.equipment);

        // Copies the rarity from the equipment table onto each entry so the sort and the grouping
        // in RefreshScreen can use it. Entries without a table row keep the rarity they came with.
        for(int i = 0; i < m_listEquip.Count; i++)
        {
            var equipmentRow = Singleton<TableManager>.Instance.equipmentList.GetRow(m_listEquip[i].equipment_id);
            if (equipmentRow == null)
                continue;

            m_listEquip[i].rarity = equipmentRow.rarity;
        }

        // Higher rarity first, then lower equipment_id, so equal rarities sit together for
        // grouping.
        m_listEquip.Sort((GachaEquipment x, GachaEquipment y) =>
        {
            int result = 0;

            result = y.rarity.CompareTo(x.rarity);
            if (result != 0)
                return result;

            return x.equipment_id.CompareTo(y.equipment_id);
        });

        // Clears every toggle before switching the Unit one on, so a reopened popup never shows an
        // earlier tab as selected.
        m_eMenu = MenuType.Unit;
        for ( int i =0; i < m_toggleMenu.Length ;i++ )
            m_toggleMenu[i].value =false;

        m_toggleMenu[(int)m_eMenu].value = true;
        setMenu((int)m_eMenu);
    }

    /// <summary>
    /// Rebuilds the grid for m_eMenu from scratch. The scroll panel is set one depth above this
    /// popup's panel so the cells draw over it.
    /// </summary>
    public void RefreshScreen()
    {
        setRelease();

        UIPanel Panel = gameObject.GetComponent<UIPanel>();
        if (Panel != null)
        {
            m_scrollView.panel.depth = Panel.depth +1;
        }

        // Layout: five cells per row, columns 235 apart, and each wrapped row 200 lower. Each
        // later title group sits 270 lower per earlier title, plus fH, the total height wrapped so
        // far. Example with six grade-5 units and then one grade-4 unit: the first title is at y
        // 0, five cells sit at x 0 to 940, the sixth wraps to y -200 and makes fH 200, and the
        // grade-4 title lands at -270 - 200 = -470.
        int nMax =         5;
        float   fY  = -270f;
        float   fW  =  235f;
        float   fH = 0.0f;
        float   fReset = 200f;
        int nCount = 0;
        int nTitleCount = 0;                        // 타이틀 카운트 체크
        Vector3         pos = Vector3.zero;
        int nRarity = 0;

        switch (m_eMenu)
        {
            case MenuType.Unit:
                {                    
                    for (int i = 0; i < m_listUnitData.Count; i++)
                    {
                        // nRarity starts at 0, so the first unit opens a title group. Each later
                        // grade change opens another title at x 40, resets the column count and
                        // advances nTitleCount.
                        if (nRarity != m_listUnitData[i].grade)
                        {
                            pos.x = 40f;
                            pos.y = fY * nTitleCount - fH;
                            nRarity = m_listUnitData[i].grade;

                            GameObject goTitle1 = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Scr_GachaProbabilityItemTitle", m_goItemRoot.transform);
                            goTitle1.transform.localPosition = pos;
                            UIScr_GachaProbabilityItemTitle item = goTitle1.GetComponent<UIScr_GachaProbabilityItemTitle>();
                            item.Set(MenuType.Unit, nRarity);
                            m_listTitle.Add(item);

                            nCount = 0;
                            nTitleCount++;
                            pos.x = 0;
                        }

                        GameObject go = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Scr_GachaProbabilityItem", m_goItemRoot.transform);
                        UIScr_GachaProbabilityItem Item = go.GetComponent<UIScr_GachaProbabilityItem>();

                        // Wrapping lowers pos.y and adds the same amount to fH, so later titles
                        // are placed below every wrapped row and not just below the earlier
                        // titles.
                        if (nCount >= nMax)
                        {
                            nCount = 0;

                            pos.y = pos.y - fReset;
                            fH += fReset;
                        }
                        pos.x = fW * nCount;

                        go.transform.localPosition = pos;
                        Item.Set(MenuType.Unit, m_listUnitData[i], m_nGachaId);
                        m_listItem.Add(Item);

                        nCount++;
                    }
                }
                break;
            case MenuType.Soul:
                {
                    // The Soul and Item tabs have a single title, so fY and nTitleCount are not
                    // used. An empty list returns before anything is created.
                    if (m_listSoultData.Count == 0)
                        return;

                    pos.x = 40f;
                    GameObject goTitle = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Scr_GachaProbabilityItemTitle", m_goItemRoot.transform);
                    goTitle.transform.localPosition = pos;
                    UIScr_GachaProbabilityItemTitle SoulTitle = goTitle.GetComponent<UIScr_GachaProbabilityItemTitle>();
                    SoulTitle.Set(MenuType.Soul, 0);
                    m_listTitle.Add(SoulTitle);

                    pos.x = 0;
                    for (int i = 0; i < m_listSoultData.Count; i++)
                    {
                        // Entries with item_id 0 get no cell and don't advance the column count.
                        if (m_listSoultData[i].item_id == 0)
                            continue;

                        GameObject goScr = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Scr_GachaProbabilityItem", m_goItemRoot.transform);
                        UIScr_GachaProbabilityItem gachaProbability = goScr.GetComponent<UIScr_GachaProbabilityItem>();

                        if (nCount >= nMax)
                        {
                            nCount = 0;

                            pos.y = pos.y - fReset;
                            fH += fReset;
                        }

                        pos.x = fW * nCount;

                        goScr.transform.localPosition = pos;
                        gachaProbability.Set(MenuType.Soul, m_listSoultData[i], m_nGachaId);
                        m_listItem.Add(gachaProbability);

                        nCount++;
                    }
                }
                break;
            case MenuType.Item:
                {
                    if (m_listItemData.Count == 0)
                        return;

                    pos.x = 40f;
                    GameObject goTitle = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Scr_GachaProbabilityItemTitle", m_goItemRoot.transform);
                    goTitle.transform.localPosition = pos;
                    UIScr_GachaProbabilityItemTitle gachaTitle = goTitle.GetComponent<UIScr_GachaProbabilityItemTitle>();
                    gachaTitle.Set(MenuType.Item, 0);
                    m_listTitle.Add(gachaTitle);

                    pos.x = 0;
                    for (int i = 0; i < m_listItemData.Count; i++)
                    {
                        if (m_listItemData[i].item_id == 0)
                            continue;

                        GameObject goScr = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Scr_GachaProbabilityItem", m_goItemRoot.transform);
                        UIScr_GachaProbabilityItem gachaProbability = goScr.GetComponent<UIScr_GachaProbabilityItem>();

                        if (nCount >= nMax)
                        {
                            nCount = 0;

                            pos.y = pos.y - fReset;
                            fH += fReset;
                        }

                        pos.x = fW * nCount;

                        goScr.transform.localPosition = pos;
                        gachaProbability.Set(MenuType.Item, m_listItemData[i], m_nGachaId);
                        m_listItem.Add(gachaProbability);

                        nCount++;
                    }
                }
                break;
            case MenuType.Equip:
                {
                    for (int i = 0; i < m_listEquip.Count; i++)
                    {
                        if (m_listEquip[i].equipment_id == 0)
                            continue;

                        // Grouped by rarity in the same way units are grouped by grade, but the
                        // title is given 0 instead of the rarity value.
                        if (nRarity != m_listEquip[i].rarity)
                        {
                            pos.x = 40f;
                            pos.y = fY * nTitleCount - fH;
                            nRarity = m_listEquip[i].rarity;

                            GameObject goTitle1 = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Scr_GachaProbabilityItemTitle", m_goItemRoot.transform);
                            goTitle1.transform.localPosition = pos;
                            UIScr_GachaProbabilityItemTitle item = goTitle1.GetComponent<UIScr_GachaProbabilityItemTitle>();
                            item.Set(MenuType.Equip, 0);
                            m_listTitle.Add(item);

                            nCount = 0;
                            nTitleCount++;
                            pos.x = 0;
                        }

                        GameObject go = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Scr_GachaProbabilityItem", m_goItemRoot.transform);
                        UIScr_GachaProbabilityItem Item = go.GetComponent<UIScr_GachaProbabilityItem>();

                        if (nCount >= nMax)
                        {
                            nCount = 0;

                            // Equipment rows step 230 rather than 200, and fH grows by the same
                            // amount so the title offsets stay in step.
                            pos.y = pos.y - (fReset + 30f);
                            fH += (fReset + 30f);
                        }
                        pos.x = fW * nCount;

                        go.transform.localPosition = pos;
                        Item.Set(MenuType.Equip, m_listEquip[i], m_nGachaId);
                        m_listItem.Add(Item);

                        nCount++;
                    }
                }
                break;
        }
        m_scrollView.ResetPosition();
    }

    void setMenu(int _nIndex)
    {
        m_eMenu = (MenuType)_nIndex;
        RefreshScreen();
    }

    #region Events

    /// <summary>
    /// The position of the clicked toggle in m_toggleMenu becomes the tab index; a GameObject that
    /// matches no toggle changes nothing.
    /// </summary>
    void EventMenu( GameObject _go)
    {
        for ( int i = 0; i < m_toggleMenu.Length ; i++)
        {
            if ( m_toggleMenu[i].gameObject == _go )
            {
                setMenu(i);
                break;
            }
        }
    }

    void EventClose( GameObject _go)
    {
        ClosePopup(false);
    }

    #endregion
}
