/*
 * Shows a server-selection popup. Set copies the server list from GameSettingManager, builds a
 * page menu and lays out pooled item widgets in two columns under m_goItemRoot. Menu index 0 shows
 * the recommended servers, then the servers listed in the player's login data; any other index
 * shows a slice of up to ten servers from the full list. Picking a menu entry stores its index and
 * rebuilds the items through RefreshScreen, which first returns all earlier items to UIPool.
 * Picking an item checks the account-creation lock, passes the server and the item's state to the
 * caller's callback, and closes the popup. Set must run before RefreshScreen, because Set creates
 * the lists that RefreshScreen reads.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class UIPopup_TitleServerList : UIPopup
{
    [SerializeField] UIRecycleScrollView m_scrollView_Menu;
    [SerializeField] UIScrollView m_scrollView_Item;
    [SerializeField] UIButton m_btnClose;
    [SerializeField] GameObject m_goItemRoot;
    [SerializeField] GameObject[] m_goRecommTitle;
    List<ServerListData> m_listRecommData;
    List<ServerListData> m_listAllData;
    /// <summary>
    /// Pooled item widgets currently on screen; setRelease hands them back to the pool.
    /// </summary>
    List<GameObject> m_listItem;
    /// <summary>
    /// 0 selects the recommended view; other values are first-item numbers from the menu.
    /// </summary>
    int m_nMenuIdx;
    Action<ServerListData, int> m_Action;

    private void Awake()
    {
        m_btnClose.SetEventOnClick(EventClose);

        GlobalUtils.SetUISound(gameObject);
        m_btnClose.SoundCancel();
    }

    public override void OnEnter()
    {
    }

    public override void OnExit()
    {
        // Both lists are cleared and then rebuilt by the next Set, so no server data carries over
        // between openings.
        if (m_listAllData != null)
            m_listAllData.Clear();
        if (m_listRecommData != null)
            m_listRecommData.Clear();
        setRelease();
    }

    void setRelease()
    {
        if (m_listItem != null)
        {
            for (int i = 0; i < m_listItem.Count; i++)
            {
                // Returned under the same prefab key that RefreshScreen uses to fetch items, so
                // the pool can hand them out again.
                MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Scr_TitleServerListItem", m_listItem[i], false);
            }
            m_listItem.Clear();
        }
    }

    public void Set(Action<ServerListData, int> _Action)
    {
        m_Action = _Action;
        m_listAllData = new List<ServerListData>();
        m_listRecommData = new List<ServerListData>();
        m_listItem = new List<GameObject>();
        m_nMenuIdx = 0;

        // Counts every server into pages, starting a new page at every tenth; e.g.
        // 25 servers give nMaxPage 3.
        int nIndex = 0;
        int m_nMaxPage = 1;
        foreach (var item in MonoSingleton<GameSettingManager>.Instance.serverList)
        {
            m_listAllData.Add(item.Value);

            // A server is recommended only if it is flagged and still allows new accounts.
            if (item.Value.is_recommended != 0 && item.Value.is_account_creating_lock == 0)
                m_listRecommData.Add(item.Value);

            nIndex++;
            if (nIndex == 10)
            {
                m_nMaxPage++;
                nIndex = 0;
            }
        }

        // Makes one entry per page plus one for the recommended view at index 0. For example, 25
        // servers give 4 entries, numbered 0, 1, 11 and 21 by cbMenuUpdate.
        m_scrollView_Menu.Init("UI/Prefab/Scr_TitleServerListMenu", m_nMaxPage + 1, cbMenuUpdate, true);
        m_scrollView_Menu.InitPosition(false);
        // Both scroll panels draw one depth above the popup, so they render on top of it.
        m_scrollView_Menu.panel.depth = m_depth + 1;
        m_scrollView_Item.panel.depth = m_depth + 1;
        RefreshScreen();
    }

    public void RefreshScreen()
    {
        // Without this, each rebuild would stack new items on top of the old ones.
        setRelease();

        int nMaxLine = 0;
        int nWidthCount = 0;
        float posInterval_Y = 45f;
        float posWidth = 480f;
        float posItem_Y = 110f;
        Vector3 vecLocalPos = Vector3.zero;

        if (m_nMenuIdx == 0)
        {
            // The first title is re-parented to the item root and placed at its origin. Items
            // start one title height (45) below it.
            m_goRecommTitle[0].transform.parent = m_goItemRoot.transform;
            m_goRecommTitle[0].transform.localPosition = Vector3.zero;
            m_goRecommTitle[0].SetActive(true);
            vecLocalPos.y = -posInterval_Y;

            nWidthCount = 0;
            nMaxLine = 1;
            if (m_listRecommData.Count > 0)
            {
                for (int i = 0; i < m_listRecommData.Count; i++)
                {
                    // Items fill two columns 480 apart. After every second item, a new row starts
                    // 110 lower.
                    if (nWidthCount == 2)
                    {
                        nWidthCount = 0;
                        vecLocalPos.y -= posItem_Y;
                        nMaxLine += 1;
                    }

                    GameObject goRecommItem = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Scr_TitleServerListItem", m_goItemRoot.transform);
                    m_listItem.Add(goRecommItem);

                    vecLocalPos.x = posWidth * nWidthCount;
                    goRecommItem.transform.localPosition = vecLocalPos;
                    nWidthCount += 1;

                    UIScr_TitleServerListItem cItem = goRecommItem.GetComponent<UIScr_TitleServerListItem>();
                    cItem.Set(m_listRecommData[i], getJoinServerCheck(m_listRecommData[i].id), cbItemSelect);
                }
            }
            else
            {
                // If there are no servers at all, the popup stops after the first title. The
                // second title and the player's own servers are not shown.
                if (m_listAllData.Count == 0)
                {
                    return;
                }

                GameObject goRecommItem = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Scr_TitleServerListItem", m_goItemRoot.transform);
                m_listItem.Add(goRecommItem);

                vecLocalPos.x = posWidth * nWidthCount;
                goRecommItem.transform.localPosition = vecLocalPos;

                // With nothing recommended, picks the "single"-type server with the earliest
                // started_at. Because the test is >=, a tie goes to the later entry. If no server
                // is of type "single", the first server in the list is shown.
                DateTime nowTime = DateTime.Parse(m_listAllData[0].started_at);
                ServerListData itemData = m_listAllData[0];
                for (int i = 0; i < m_listAllData.Count; i++)
                {
                    if (!m_listAllData[i].type.Contains("single"))
                        continue;
                    DateTime itemTime = DateTime.Parse(m_listAllData[i].started_at);

                    int nCompare = DateTime.Compare(nowTime, itemTime);
                    if (nCompare >= 0)
                    {
                        nowTime = itemTime;
                        itemData = m_listAllData[i];
                    }
                }

                UIScr_TitleServerListItem cItem = goRecommItem.GetComponent<UIScr_TitleServerListItem>();
                cItem.Set(itemData, getJoinServerCheck(itemData.id), cbItemSelect);
            }

            // The second title goes one row below the last recommended row, and a new column count
            // starts under it.
            vecLocalPos.x = 0;
            vecLocalPos.y -= posItem_Y;
            nWidthCount = 0;

            m_goRecommTitle[1].transform.parent = m_goItemRoot.transform;
            m_goRecommTitle[1].transform.localPosition = vecLocalPos;
            m_goRecommTitle[1].SetActive(true);

            vecLocalPos.y -= posInterval_Y;

            // Expects a comma-separated list of integer ids; empty entries are skipped and a
            // non-numeric entry makes int.Parse throw.
            string[] strData = MonoSingleton<AccountManager>.Instance.LoginData.player_server_id_list.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            List<int> listData = new List<int>();
            for (int i = 0; i < strData.Length; i++)
            {
                int nServerID = int.Parse(strData[i]);
                listData.Add(nServerID);
            }
            // Sorting shows the player's servers in ascending id order. Ids with no match in the
            // full list are skipped.
            listData.Sort();

            for (int i = 0; i < listData.Count; ++i)
            {
                ServerListData data = m_listAllData.Find(x => x.id == listData[i]);

                if (data == null)
                    continue;

                if (nWidthCount == 2)
                {
                    nWidthCount = 0;
                    vecLocalPos.y -= posItem_Y;
                    nMaxLine += 1;
                }

                GameObject goRecommItem = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Scr_TitleServerListItem", m_goItemRoot.transform);
                m_listItem.Add(goRecommItem);

                vecLocalPos.x = posWidth * nWidthCount;
                goRecommItem.transform.localPosition = vecLocalPos;
                nWidthCount += 1;

                UIScr_TitleServerListItem cItem = goRecommItem.GetComponent<UIScr_TitleServerListItem>();
                cItem.Set(data, getJoinServerCheck(listData[i]), cbItemSelect);
            }
        }
        else
        {
            //메뉴 추가에 따른 list item
            m_goRecommTitle[0].SetActive(false);
            m_goRecommTitle[1].SetActive(false);
            // Shows items nMinIndex through nMaxIndex-1, at most ten. For example, m_nMenuIdx 11
            // shows list positions 10 to 19.
            int nMinIndex = (m_nMenuIdx - 1);
            int nMaxIndex = (m_nMenuIdx + 10) - 1;
            for (int i = 0; i < m_listAllData.Count; i++)
            {
                if (i < nMinIndex)
                    continue;
                else if (i == nMaxIndex)
                    break;

                if (nWidthCount == 2)
                {
                    nWidthCount = 0;
                    vecLocalPos.y -= posItem_Y;
                    nMaxLine += 1;
                }

                GameObject goRecommItem = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Scr_TitleServerListItem", m_goItemRoot.transform);
                m_listItem.Add(goRecommItem);

                vecLocalPos.x = posWidth * nWidthCount;
                goRecommItem.transform.localPosition = vecLocalPos;
                nWidthCount += 1;

                UIScr_TitleServerListItem cItem = goRecommItem.GetComponent<UIScr_TitleServerListItem>();
                cItem.Set(m_listAllData[i], getJoinServerCheck(m_listAllData[i].id), cbItemSelect);
            }
        }
    }

    /// <summary>
    /// Returns the join_count of the player's ServerManage entry with this id, or 0 if there is
    /// none.
    /// </summary>
    int getJoinServerCheck(int _nServerID)
    {
        int nCheck = 0;
        ServerManage data = MonoSingleton<AccountManager>.Instance.ServerData.Find(x => x.id == _nServerID);
        if (data != null)
            nCheck = data.join_count;


        return nCheck;
    }

    void cbMenuUpdate(GameObject _go, int _nIndex)
    {
        UIScr_TitleServerListMenu menu = _go.GetComponent<UIScr_TitleServerListMenu>();
        if (menu != null)
        {
            int nItemIndex = _nIndex;
            // Indexes 0 and 1 pass through unchanged. From 2 on, each entry starts ten servers
            // later: 2 gives 11 and 3 gives 21.
            if (_nIndex >= 2)
                nItemIndex = (_nIndex * 10) - 9;
            menu.Set(nItemIndex, cbMenuSelect);
            // Passes the current selection so the menu entry can show its selected state.
            menu.setSelect(m_nMenuIdx);
        }
    }

    void cbMenuSelect(int _nIndex)
    {
        m_nMenuIdx = _nIndex;
        RefreshScreen();
    }

    void cbItemSelect(ServerListData _cData, int _nState)
    {
        Debug.Log("서버 선택 : " + _cData.id + " : " + _cData.name);

        LocalServerData serverdata = MonoSingleton<AccountManager>.Instance.GetLocalServerData(_cData.id);
        // Blocks only servers that lock account creation and have no local data for this player. A
        // server already known locally can still be joined.
        if (serverdata == null && _cData.is_account_creating_lock == 1)
        {
            MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox("接続不可", "アカウントの作成が不可能なサーバーです。");
            return;
        }


        // The popup closes even when no callback was given.
        if(m_Action != null)
        m_Action(_cData, _nState);
        ClosePopup(false);
    }

    void EventClose(GameObject _go)
    {
        ClosePopup(false);
    }
}
